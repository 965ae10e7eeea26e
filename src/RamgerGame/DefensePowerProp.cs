/*
 * An empty MonoBehaviour with no members; attaching it changes nothing.
 */
using UnityEngine;

namespace RamgerGame
{
    public class DefensePowerProp : MonoBehaviour
    {

    }
}
