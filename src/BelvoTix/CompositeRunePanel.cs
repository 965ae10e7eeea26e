/*
 * Holds a buy-item prefab and a content container for a rune list. Start does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class CompositeRunePanel : MonoBehaviour
    {
        public GameObject compositeRuneBuyItemPrefab;
        public GameObject content;

        void Start()
        {

        }
    }
}
