/*
 * Binds one placed-item sprite to each sundae enum value. It converts each enum name to an asset
 * name and fills the "Sundae_{0}" format with it.
 */
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MicroGames
{
    public class MakeASundaeGamePlayingState : MemoryNoSequencePlayingState
    {
        protected string m_PlacedSpriteName = "Sundae_{0}";

        protected override string PlacedSpriteNameFormat { get { return m_PlacedSpriteName; } }

        public override void SetupVisuals(AssetVisual visuals)
        {
            string[] enumNames = System.Enum.GetNames(MemoryNoSequenceHelper.MakeASundaeType);
            // The array is allocated only once, sized to the enum, but its entries are looked up
            // again on every call.
            if (m_PlacedItems == null)
                m_PlacedItems = new LandanoSprite[enumNames.Length];

            for (int i = 0; i < m_PlacedItems.Length; i++)
            {
                string nameToAsset = TelraTia.Extensions.EnumExtensions.EnumToAssetName(enumNames[i]);

                m_PlacedItems[i] = visuals.GetAsset<LandanoSprite>(string.Format(PlacedSpriteNameFormat, nameToAsset));
            }
        }
    }
}
