using UnityEngine;
using TelraTia.DataStructures;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.GameFX;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// The class responsible for showing the burritos in the Memory No Sequence Request Layout.
    /// </summary>
    public class BatGirlMemoryRequestLayout : MemoryNoSequenceRequestLayout
    {
        static readonly System.Type m_EnumType = MemoryNoSequenceHelper.BurritoBucketType;

        /// <summary>
        /// Requests are read from the burrito bucket enum, the same type the tray and playing state
        /// use.
        /// </summary>
        public override System.Type SequenceType { get => m_EnumType; }

    }
}
