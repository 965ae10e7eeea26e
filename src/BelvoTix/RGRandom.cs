using System;

namespace BelvoTix
{
    /// <summary>
    /// Makes ids for guest names ("游客" + NewId()): eight digits, from a generator seeded anew for
    /// each instance so that two devices do not make the same sequence.
    /// </summary>
    public class RGRandom
    {
        private readonly Random random = new Random(Guid.NewGuid().GetHashCode());

        public string NewId()
        {
            return random.Next(10000000, 100000000).ToString();
        }
    }
}
