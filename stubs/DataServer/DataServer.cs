// Stand-in for the game's data server: a small HTTP server on this machine (127.0.0.1, a free port) serving the apps
// it holds. "GET /v1/apps" lists their names (a JSON array); "GET /v1/configs/<app>" gives the app's configurations (a
// JSON object) with the country of the client that asks under "CountryCode", looked up by the client's address in the
// server's table of countries; an app it does not hold is "404 Not Found". It records the path and query of each
// request, in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace DataServerStandIn
{
	/// <summary>
	/// The data server, listening from its creation until it is disposed.
	/// </summary>
	public class DataServer : IDisposable
	{
		#region Constants
		private const string APPS_PATH = "/v1/apps";
		private const string CONFIGS_PATH = "/v1/configs/";
		private const string COUNTRY_CODE_KEY = "CountryCode";
		#endregion

		#region Vars
		private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
		private readonly Dictionary<string, string> m_Apps = new Dictionary<string, string>();
		private readonly Dictionary<string, string> m_Countries = new Dictionary<string, string>();
		private readonly List<string> m_Requests = new List<string>();
		#endregion

		#region Construction
		/// <summary>
		/// Starts listening on 127.0.0.1, on a free port.
		/// </summary>
		public DataServer()
		{
			m_Listener.Start();
			Task.Run(AcceptClients);
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The server's address, such as "http://127.0.0.1:40123/".
		/// </summary>
		public string Url
		{
			get { return "http://127.0.0.1:" + ((IPEndPoint)m_Listener.LocalEndpoint).Port + "/"; }
		}

		/// <summary>
		/// The apps held: each name with its configurations, a JSON object.
		/// </summary>
		public Dictionary<string, string> Apps
		{
			get { return m_Apps; }
		}

		/// <summary>
		/// The country (two letters) of each client address, such as "127.0.0.1".
		/// </summary>
		public Dictionary<string, string> Countries
		{
			get { return m_Countries; }
		}

		/// <summary>
		/// The path and query of each request received, in order.
		/// </summary>
		public string[] Requests
		{
			get
			{
				lock (m_Requests)
				{
					return m_Requests.ToArray();
				}
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Stops listening.
		/// </summary>
		public void Dispose()
		{
			m_Listener.Stop();
		}
		#endregion

		#region Private Methods
		private async Task AcceptClients()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await m_Listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		/// <summary>
		/// Reads one request and writes its answer, then closes the connection.
		/// </summary>
		private void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
				while (!string.IsNullOrEmpty(reader.ReadLine()))
				{
				}
				string target = requestLine.Length > 1 ? requestLine[1] : string.Empty;
				lock (m_Requests)
				{
					m_Requests.Add(target);
				}
				string address = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
				int status;
				string body = Answer(requestLine[0], target.Split('?')[0], address, out status);
				byte[] content = Encoding.UTF8.GetBytes(body);
				string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: application/json\r\nContent-Length: " +
					content.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				stream.Write(content, 0, content.Length);
			}
		}

		/// <summary>
		/// The body of the answer to a request, and its status.
		/// </summary>
		private string Answer(string method, string path, string clientAddress, out int status)
		{
			status = 200;
			if (method == "GET" && path == APPS_PATH)
			{
				return JsonSerializer.Serialize(new List<string>(m_Apps.Keys));
			}
			string configurations;
			if (method == "GET" && path.StartsWith(CONFIGS_PATH, StringComparison.Ordinal) &&
				m_Apps.TryGetValue(Uri.UnescapeDataString(path.Substring(CONFIGS_PATH.Length)), out configurations))
			{
				JsonObject answer = JsonNode.Parse(configurations).AsObject();
				string country;
				if (m_Countries.TryGetValue(clientAddress, out country))
				{
					answer[COUNTRY_CODE_KEY] = country;
				}
				return answer.ToJsonString();
			}
			status = 404;
			return "{}";
		}
		#endregion
	}
}
