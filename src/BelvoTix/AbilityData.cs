using System.Collections.Generic;

namespace BelvoTix
{
    /// <summary>
    /// One level of an ability category (Data/AbilityData.json): the values its Ability reads as
    /// Params, its cooldown in seconds and the text shown for that level.
    /// </summary>
    public class AbilityData
    {
        public int ID;
        public int AbilityCategoryID;
        public int Level;
        public List<float> Params;
        public float CoolingTime;
        public string Description;
    }
}
