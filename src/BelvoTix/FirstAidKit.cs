/*
 * Heals the caster once by Params[0], converted to int, with no timer or buff involved.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class FirstAidKit : Ability
    {
        public FirstAidKit()
        {
            
        }

        public override void execute()
        {
            int value = Convert.ToInt32(Params[0]);
            ReleaseUnit.AddLife(value);
        }
    }
}
