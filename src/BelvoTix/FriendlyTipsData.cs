namespace BelvoTix
{
    /// <summary>
    /// A tip shown while the Loading scene waits.
    /// </summary>
    public class FriendlyTipsData
    {
        public int ID;
        public string Description;
    }
}
