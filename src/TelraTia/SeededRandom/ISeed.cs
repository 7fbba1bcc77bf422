namespace TelraTia.SeededRandom
{
    public interface ISeed
    {
        /// <summary>
        /// Receives a Random instance to seed.
        /// </summary>
        void SeedRandom(Random random);
        int GetSeedOffset();
    }
}
