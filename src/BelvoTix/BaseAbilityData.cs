namespace BelvoTix
{
    /// <summary>
    /// A base stat upgrade offered on level-up (Data/BaseAbilityData.json); Tank.AbilityHandle
    /// applies Value to the stat of its ID (1 life ... 14 experience speed).
    /// </summary>
    public class BaseAbilityData
    {
        public int ID;
        public string Title;
        /// <summary>Resources path of the icon.</summary>
        public string Image;
        public float Value;
    }
}
