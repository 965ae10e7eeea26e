/*
 * Base for stock pickups: a plain MonoBehaviour whose ID keys AddRoyaleProp.
 */
using UnityEngine;

namespace BelvoTix
{
    public class RoyaleProp : MonoBehaviour
    {
        public int ID;
    }
}
