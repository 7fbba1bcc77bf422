/*
 * Configures the shared memory-game controller for the sundae game. It supplies the food enum as
 * the sequence type, four items to show and the "MakeASundae" ID that the context uses to pick the
 * difficulty entry. SetLayout fills the request layout with the items to remember and the tray
 * with the available items. Each item added to the result also plays a sauce, fruit or nuts sound.
 */
using System;
using System.Collections.Generic;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;
using static Landano.CYLAVEL.MicroGames.MakeASundaeController;

namespace Landano.CYLAVEL.MicroGames
{
    public class MakeASundaeController : MemoryNoSequenceController
    {
        public enum eFoodOptions
        {
            CARAMEL,
            CHERRIES,
            CHOCOLATE,
            PEANUTS,
            PINEAPPLE,
            SMARTIES,
            SPRINKLES,
            STRAWBERRY
        }

        private const int NUMBER_OF_ITEMS_TO_SHOW = 4;

        private readonly System.Type SEQUENCE_TYPE = typeof(eFoodOptions);

        private const string CONFIG_ID_NAME = "MakeASundae";

        public override string ConfigDataID { get { return CONFIG_ID_NAME; } }
        protected override Type SequenceType { get { return SEQUENCE_TYPE; } }
        protected override int NumberOfItemsToShow { get { return NUMBER_OF_ITEMS_TO_SHOW; } }

        private const string SAUCE_EVENT = "SAUCE_EVENT";
        private const string FRUIT_EVENT = "FRUIT_EVENT";
        private const string NUTS_EVENT = "NUTS_EVENT";
        /// <summary>
        /// Each enum value has an entry, so any valid food item maps to a sound; an item value
        /// outside the enum throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, string> FOOD_AUDIO_EVENTS = new Dictionary<int, string>{
            {(int)eFoodOptions.CARAMEL, SAUCE_EVENT},
            {(int)eFoodOptions.CHERRIES, FRUIT_EVENT},
            {(int)eFoodOptions.CHOCOLATE, SAUCE_EVENT},
            {(int)eFoodOptions.PEANUTS, NUTS_EVENT},
            {(int)eFoodOptions.PINEAPPLE, FRUIT_EVENT},
            {(int)eFoodOptions.SMARTIES, NUTS_EVENT},
            {(int)eFoodOptions.SPRINKLES, NUTS_EVENT},
            {(int)eFoodOptions.STRAWBERRY, FRUIT_EVENT},
         };

        protected override void SetLayout(AssetVisual visuals)
        {
            m_RequestLayout.Set(m_ItemsToRemember, visuals);
            m_TrayLayout.Set(m_AvailableItems, visuals);
            // The indicators are cleared after both layouts are filled, so a new request starts
            // with none marked.
            m_RequestLayout.ResetSuccessIndicators();
        }

        protected override void AddItemToResult(int item, int buttonID)
        {
            base.AddItemToResult(item, buttonID);

            GameEvents.GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = FOOD_AUDIO_EVENTS[item] });
        }
    }
}
