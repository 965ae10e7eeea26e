using UnityEngine;

namespace BelvoTix
{
	/// <summary>
	/// Brief interstitial that hides itself and shows the get panel after half a second.
	/// </summary>
	public class SuppliesLoadingPanel : MonoBehaviour
	{
		public GameObject getPanel;

		// Use this for initialization
		void Start ()
		{
	
		}
		
		// Update is called once per frame
		void Update ()
		{
	
		}

		void OnEnable ()
		{
			base.Invoke("ShowGetPanel",0.5f);
		}

		private void ShowGetPanel ()
		{
			this.gameObject.SetActive (false);
			getPanel.GetComponent<UIPanelBase> ().Show (true);
		}
	}
}
