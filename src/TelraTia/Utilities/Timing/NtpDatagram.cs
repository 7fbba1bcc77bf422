/*
 * Holds a 48-byte NTP packet and reads or writes its fields in place. Byte 0 packs the leap
 * indicator in its top two bits, the version in bits 3 to 5 and the mode in its low three bits.
 * Bytes 1 to 3 are single-byte fields. The four 8-byte timestamps start at offsets 16, 24, 32 and
 * 40, and each is read through ToTimestamp as milliseconds.
 */
using System;
using System.Net.Sockets;

using UnityEngine;

namespace TelraTia.Utilities.Timing
{
    /// <summary>
    /// ntp datagram.
    /// https://tools.ietf.org/html/rfc5905
    /// </summary>
    public struct NtpDatagram
    {
        #region Enums
        public enum eLeapIndicator
        {
            NO_WARNING, // 00
            PLUS_ONE_SECOND, // 01
            MINUS_ONE_SECOND, // 10
            RESERVED // 11
        }

        /// <summary>
        /// Members take ordinals 0 to 7 in order, so each value cast to byte is the three-bit code
        /// shown in its comment.
        /// </summary>
        public enum eMode
        {
            // 000 is reserved
            RESERVED, // 000 (reserved)
            SYMMETRIC_ACTIVE, // 001
            SYMMETRIC_PASSIVE, // 010
            CLIENT, // 011
            SERVER, // 100
            BROADCAST, // 101
            NTP_CONTROL_MESSAGE, // 110
            RESERVED_FOR_PRIVATE_USE // 111
        }

        public enum eVersion
        {
            UNSPECIFIED, // 000 is ignored by the server
            V1, // 001
            V2, // 010
            V3, // 011
            V4 // 100
        }
        #endregion

        #region Member Variables
        readonly byte[] m_Bytes;
        #endregion

        #region Constructors
        /// <summary>
        /// Starts from all-zero bytes, so only byte 0 is set. CLIENT with V4 and NO_WARNING gives
        /// 4&lt;&lt;3 | 3 = 0x23, and CLIENT with V3 gives 0x1B.
        /// </summary>
        public NtpDatagram(NtpDatagram.eMode mode, NtpDatagram.eVersion version = NtpDatagram.eVersion.V4, NtpDatagram.eLeapIndicator leapIndicator = NtpDatagram.eLeapIndicator.NO_WARNING)
        {
            m_Bytes = new byte[48];
            LeapIndicator = leapIndicator;
            Mode = mode;
            Version = version;
        }
        public NtpDatagram(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException();
            }
            if (bytes.Length != 48)
            {
                throw new ArgumentException();
            }

            // The caller's array is kept, not copied, so the setters write into it and every copy
            // of this struct shares it.
            m_Bytes = bytes;
        }
        #endregion

        #region Properties and Extra Fields
        public NtpDatagram.eMode Mode
        {
            get { return (eMode)(m_Bytes[0] & 0x07); }
            // Clears the low three bits and ORs in the mode, which leaves the version and leap
            // bits unchanged.
            set { m_Bytes[0] = (byte)((m_Bytes[0] & 0xF8) | (byte)value); }
        }

        public NtpDatagram.eVersion Version
        {
            get { return (eVersion)((m_Bytes[0] & 0x38) >> 3); }
            set { m_Bytes[0] = (byte)((m_Bytes[0] & 0xC7) | ((byte)value << 3)); }
        }

        public NtpDatagram.eLeapIndicator LeapIndicator
        {
            get { return (eLeapIndicator)((m_Bytes[0] & 0xC0) >> 6); }
            set { m_Bytes[0] = (byte)((m_Bytes[0] & 0x3F) | ((byte)value << 6)); }
        }

        public int Stratum
        {
            get { return (int)m_Bytes[1]; }
            set { m_Bytes[1] = (byte)value; }
        }

        public int Poll
        {
            get { return (int)m_Bytes[2]; }
            set { m_Bytes[2] = (byte)value; }
        }

        public int Precision
        {
            get { return (int)m_Bytes[3]; }
            set { m_Bytes[3] = (byte)value; }
        }

        /// <summary>
        /// These three words are read with BitConverter in the platform's byte order, whereas the
        /// timestamps are assembled most-significant byte first.
        /// </summary>
        public uint RootDelay
        {
            get { return BitConverter.ToUInt32(m_Bytes, 4); }
        }

        public uint RootDispersion
        {
            get { return BitConverter.ToUInt32(m_Bytes, 8); }
        }

        public uint ReferenceID
        {
            get { return BitConverter.ToUInt32(m_Bytes, 12); }
        }

        public ulong ReferenceTimestamp
        {
            get { return ToTimestamp(m_Bytes, 16); }
        }

        public ulong OriginTimestamp
        {
            get { return ToTimestamp(m_Bytes, 24); }
        }

        public ulong ReceiveTimestamp
        {
            get { return ToTimestamp(m_Bytes, 32); }
        }

        public ulong TransmitTimestamp
        {
            get { return ToTimestamp(m_Bytes, 40); }
        }

        public byte[] Bytes
        {
            get { return m_Bytes; }
        }
        #endregion

        #region Methods
        private static ulong ToTimestamp(byte[] data, int offset)
        {
            var timestamp = 0UL;
            if (data == null)
            {
                throw new ArgumentNullException();
            }
            if (offset < 0 || offset >= data.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            UInt64 milliseconds = 0;
            UInt64 seconds = 0;

            // Bytes offset to offset+3 form the big-endian seconds word, and the next four form
            // the fraction word, in units of 2^-32 second.
            for (int i = 0; i < 4; i++)
            {
                UInt32 shifter = (UInt32)(24 - 8 * i);
                seconds = seconds | ((UInt64)data[offset + i] << (int)shifter);
                milliseconds = milliseconds | ((UInt64)data[offset + i + 4] << (int)shifter);
            }

            // Seconds are scaled to milliseconds and the fraction adds fraction*1000/2^32. For
            // example, seconds 2 with fraction 0x80000000 gives 2000 + 500 = 2500.
            timestamp = (ulong)(seconds * 1000 + (milliseconds * 1000) / 4294967296L);
            return timestamp;
        }
        #endregion
    }
}
