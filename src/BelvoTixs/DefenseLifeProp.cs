/*
 * An empty MonoBehaviour with no members, so as a component it adds no behaviour.
 */
using UnityEngine;

namespace BelvoTixs
{
    public class DefenseLifeProp : MonoBehaviour
    {

    }
}
