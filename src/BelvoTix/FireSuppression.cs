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
            // Params[0] is the number of extra shells that follow each main-gun shot and Params[1]
            // the buff duration.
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
