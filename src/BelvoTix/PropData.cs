namespace BelvoTix
{
    /// <summary>
    /// A pickup that a broken crate can leave (Data/PropData.json), with the tip shown on pick-up.
    /// </summary>
    public class PropData
    {
        public int ID;
        public string Prefabs;
        public string Description;
    }
}
