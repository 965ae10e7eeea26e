/*
 * Networked prop base: adds an integer ID, which subclasses pass to buffs as PropID.
 */
using ObteZo;
using UnityEngine;

namespace BelvoTix
{

    public class Prop : RangerMonoBehaviour
    {
        public int ID;
    }
}
