/*
 * A tray layout that reports the sundae enum as its sequence type.
 */
using System;

namespace Landano.CYLAVEL.MicroGames
{
    public class MakeASundaeTrayLayout : MemoryNoSequenceTrayLayout
    {
        private static readonly Type m_SequenceType = MemoryNoSequenceHelper.MakeASundaeType;
        public override Type SequenceType { get { return m_SequenceType; } }
    }
}
