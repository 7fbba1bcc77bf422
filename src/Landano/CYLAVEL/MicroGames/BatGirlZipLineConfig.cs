namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Extends AimAndShootConfig with the file name of the BatGirlZipLine config.
    /// </summary>
    public class BatGirlZipLineConfig : AimAndShootConfig
    {
        const string FILENAME = "BatGirlZipLineConfig";

        public override string Filename { get => FILENAME; }
    }
}
