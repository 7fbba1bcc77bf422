/*
 * A request layout that reports the sundae enum as its sequence type.
 */
using System;

namespace Landano.CYLAVEL.MicroGames
{
    public class MakeASundaeRequestLayout : MemoryNoSequenceRequestLayout
    {
        private static readonly Type m_EnumType = MemoryNoSequenceHelper.MakeASundaeType;
        public override Type SequenceType { get { return m_EnumType; } }
    }
}
