using System;
using UnityEngine;

namespace BelvoTix
{
    public class Shield : Ability
    {
        public Shield()
        {
            
        }

        public override void execute()
        {
            // Params[0] is the shield length in seconds; meanwhile ShieldBuff makes every shell
            // miss.
            float range = Convert.ToSingle(Params[0]);
            ShieldBuff shieldBuff  = new ShieldBuff();
            shieldBuff.EndTime = Time.time + range;
            shieldBuff.ExecuteCategory = ExecuteCategory.单次;
            shieldBuff.Ability = this;
            ReleaseUnit.addBuff(shieldBuff);
        }
    }
}
