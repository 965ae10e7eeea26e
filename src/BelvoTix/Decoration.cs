using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// On a decoration model attached to a preview tank: which decoration it is.
    /// </summary>
    public class Decoration : MonoBehaviour
    {
        public int decorationID;
    }
}
