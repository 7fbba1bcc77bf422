using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TelraTia.Utilities.Timing;

namespace Game.Tests
{
	/// <summary>
	/// A small NTP server on 127.0.0.1 for the tests: it answers each client request with <see cref="Time"/> as its
	/// transmit timestamp, or stays silent while that is null. While it runs, the NTP_SERVER and NTP_PORT settings
	/// point the game's NTP client at it.
	/// </summary>
	public sealed class NtpResponder : IDisposable
	{
		#region Vars
		private readonly UdpClient m_Socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		private int m_Requests;
		#endregion

		public NtpResponder(DateTime? time)
		{
			Time = time;
			Environment.SetEnvironmentVariable("NTP_SERVER", "127.0.0.1");
			Environment.SetEnvironmentVariable("NTP_PORT", ((IPEndPoint)m_Socket.Client.LocalEndPoint).Port.ToString());
			new Thread(Serve) { IsBackground = true }.Start();
		}

		#region Public properties
		/// <summary>
		/// The time the server answers with (UTC); null: it doesn't answer.
		/// </summary>
		public DateTime? Time { get; set; }

		/// <summary>
		/// The client requests received so far.
		/// </summary>
		public int Requests
		{
			get { return Volatile.Read(ref m_Requests); }
		}
		#endregion

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("NTP_SERVER", null);
			Environment.SetEnvironmentVariable("NTP_PORT", null);
			m_Socket.Close();
		}

		/// <summary>
		/// Stops serving, the settings still pointing at its port: the client's requests are refused.
		/// </summary>
		public void Refuse()
		{
			m_Socket.Close();
		}

		#region Private Methods
		private void Serve()
		{
			try
			{
				while(true)
				{
					IPEndPoint client = null;
					byte[] request = m_Socket.Receive(ref client);
					if(request.Length != 48 || new NtpDatagram(request).Mode != NtpDatagram.eMode.CLIENT)
					{
						continue;
					}
					Interlocked.Increment(ref m_Requests);
					DateTime? time = Time;
					if(time != null)
					{
						m_Socket.Send(Answer(time.Value), 48, client);
					}
				}
			}
			catch(ObjectDisposedException)
			{
			}
			catch(SocketException)
			{
			}
		}

		/// <summary>
		/// A server-mode datagram whose transmit timestamp (bytes 40-47: seconds since 1900, then the fraction in
		/// 1/2^32 units, big-endian) holds the time.
		/// </summary>
		private static byte[] Answer(DateTime time)
		{
			byte[] answer = new NtpDatagram(NtpDatagram.eMode.SERVER, NtpDatagram.eVersion.V3).Bytes;
			TimeSpan sinceEpoch = time - new DateTime(1900, 1, 1);
			ulong seconds = (ulong)sinceEpoch.Ticks / TimeSpan.TicksPerSecond;
			ulong fraction = ((ulong)sinceEpoch.Ticks % TimeSpan.TicksPerSecond << 32) / TimeSpan.TicksPerSecond;
			for(int i = 0; i < 4; i++)
			{
				answer[40 + i] = (byte)(seconds >> (24 - 8 * i));
				answer[44 + i] = (byte)(fraction >> (24 - 8 * i));
			}
			return answer;
		}
		#endregion
	}
}
