/*
 * Result view with title, rune icon and name references. CloseButton hides it and reactivates the
 * needPanel object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class CompositeRuneResultPanel : MonoBehaviour
    {
       public Text txtTitle;
        public Image runeImage;
        public GameObject needPanel;
        public Text runeTitle;
        public void CloseButton()
        {
            this.gameObject.SetActive(false);
            needPanel.gameObject.SetActive(true);
        }


    }
}
