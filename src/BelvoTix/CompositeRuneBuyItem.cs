/*
 * UI references for one craftable rune entry. CompositeRuneRunePanel fills its texts and sprite
 * and wires its button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class CompositeRuneBuyItem : MonoBehaviour
    {
        public Text txtTitle;
        public Image runeImage;
        public Text txtDes;
        public Button compositeButton;
    }
}
