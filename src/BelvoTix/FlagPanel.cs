/*
 * Fills the flag picker in Start with one FlagImage per sprite found under
 * Resources/Graphics/Flags, and sets the close button's label from GameData text "15".
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class FlagPanel : MonoBehaviour
    {
        public GameObject flagImagePrefabs;
        public GameObject content;
        public Button btnClose;
        // Use this for initialization
        void Start()
        {

            var sprites = Resources.LoadAll<Sprite>("Graphics/Flags");
            foreach (var s in sprites)
            {
                GameObject go = GameObject.Instantiate(flagImagePrefabs, content.transform);
                FlagImage flagImage = go.GetComponent<FlagImage>();
                flagImage.flagImage.sprite = s;
                // Each item needs this reference so its click handler can hide the picker.
                flagImage.flagPanel = this.gameObject;
            }

            btnClose.transform.Find("Text").GetComponent<Text>().text = GameData.getText("15");
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
