/*
 * UI references for one ingredient row. CompositeRuneNeedPanel sets its icon, name, required count
 * and owned count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class CompositeRuneNeedItem : MonoBehaviour
    {
        public Image image;
        public Text txtDes;
        public Text txtCount;
        public Text txtLast;
    }
}
