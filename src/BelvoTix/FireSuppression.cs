using System;
using UnityEngine;

namespace BelvoTix
{
    public class FireSuppression : Ability
    {
        public FireSuppression()
        {
            
        }

        public override void execute()
        {
            // Params[0] is the number of barrage waves and Params[1] the buff duration; the waves
            // run at their own 0.5 s pace.
            int count = Convert.ToInt32(Params[0]);
            float range = Convert.ToSingle(Params[1]);
            FireSuppressionBuff fireSuppressionBuff  = new FireSuppressionBuff();
            fireSuppressionBuff.EndTime = Time.time + range;
            fireSuppressionBuff.count = count;
            fireSuppressionBuff.ExecuteCategory = ExecuteCategory.单次;
            fireSuppressionBuff.Ability = this;
            ReleaseUnit.addBuff(fireSuppressionBuff);
        }
    }
}
