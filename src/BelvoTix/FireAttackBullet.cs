/*
 * Applies the parent tank's ability to each Tank- or Enemy-tagged unit that stays inside this
 * trigger volume.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class FireAttackBullet :MonoBehaviour
    {
        [NonSerialized]
        public Tank parentTank;

        public int abilityCategoryID = 13;
        /// <summary>
        /// Unity calls this on every physics step a collider stays inside, so the ability runs
        /// repeatedly, and only on the client that owns parentTank.
        /// </summary>
        void OnTriggerStay(Collider collider)
        {
            print("fire trigger!!");
            if (collider.tag == "Tank" || collider.tag == "Enemy")
            {
                if (parentTank != null && parentTank.rangerView != null && parentTank.rangerView.isMine)
                {
                    // The Unit must sit on the collider's own GameObject; parents are not
                    // searched.
                    Unit unit = collider.GetComponent<Unit>();
                    if (unit != null)
                    {
                        Ability ability = parentTank.GetAbilityByCategory(abilityCategoryID);
                        if (ability != null)
                        {
                            ability.execute(new object[] { unit });
                        }
                    }
                }
            }
        }
    }
}
