using BelvoTix;
using UnityEngine;
using UnityEngine.UI;

public class RankStarAnimationEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Called from an animation event. Hides the panel's animation image, then advances its rank,
    /// and does nothing if no such panel exists.
    /// </summary>
    public void EndAnimation()
    {
        RoyaleGameEndRankPanel panel = FindObjectOfType<RoyaleGameEndRankPanel>();
        if (panel != null)
        {
            panel.animationImage.gameObject.SetActive(false);
            panel.ChangeRank();
        }
    }
}
