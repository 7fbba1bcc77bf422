// Part of the stand-in for the Unity engine (Networking module): HTTP requests, sent for real through HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	/// <summary>
	/// An HTTP request, sent for real through HttpClient. It runs while the frames go on; the operation that
	/// <see cref="SendWebRequest"/> gives finishes at the end of the next frame step, which waits for the answer if it
	/// has not come yet. The environment variable UNITY_WEB_REQUEST_SERVER, set to a base address (such as
	/// http://127.0.0.1:8080/), sends every request to that server, with its own path and query, instead of the host it
	/// names: the tests point the game's requests at a stand-in on this machine that way.
	/// </summary>
	public class UnityWebRequest
	{
		#region Fields

		private const string k_ServerVariable = "UNITY_WEB_REQUEST_SERVER";
		private static readonly HttpClient s_Client = new HttpClient();

		private readonly string m_Url;
		private readonly DownloadHandler m_DownloadHandler = new DownloadHandler();
		private bool m_IsNetworkError;
		private string m_Error;

		#endregion

		#region Construction

		private UnityWebRequest(string url)
		{
			m_Url = url;
		}

		/// <summary>A GET request of the address, its answer kept in <see cref="downloadHandler"/>.</summary>
		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri);
		}

		#endregion

		#region Properties

		/// <summary>The body of the answer.</summary>
		public DownloadHandler downloadHandler
		{
			get { return m_DownloadHandler; }
		}

		/// <summary>Whether the request failed to reach the server or to get its answer.</summary>
		public bool isNetworkError
		{
			get { return m_IsNetworkError; }
		}

		/// <summary>What went wrong: the network's failure, or the HTTP status of an error answer; null otherwise.</summary>
		public string error
		{
			get { return m_Error; }
		}

		#endregion

		#region Methods

		/// <summary>Sends the request; the operation finishes once the answer (or the failure) is in.</summary>
		public AsyncOperation SendWebRequest()
		{
			Task<HttpResponseMessage> sending;
			try
			{
				sending = s_Client.GetAsync(Target());
			}
			catch (Exception exception)
			{
				sending = Task.FromException<HttpResponseMessage>(exception);
			}
			AsyncOperation operation = new AsyncOperation(() => Finish(sending));
			EngineLoop.QueueOperation(operation);
			return operation;
		}

		/// <summary>The address the request goes to: the one it names, or the server the environment sets.</summary>
		private Uri Target()
		{
			Uri named = new Uri(m_Url);
			string server = Environment.GetEnvironmentVariable(k_ServerVariable);
			return string.IsNullOrEmpty(server) ? named : new Uri(new Uri(server), named.PathAndQuery);
		}

		/// <summary>Waits for the answer and keeps its body, or the failure.</summary>
		private void Finish(Task<HttpResponseMessage> sending)
		{
			try
			{
				HttpResponseMessage response = sending.GetAwaiter().GetResult();
				m_DownloadHandler.SetData(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
				if (!response.IsSuccessStatusCode)
				{
					m_Error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception exception)
			{
				m_IsNetworkError = true;
				m_Error = "Cannot connect to destination host: " + exception.Message;
			}
		}

		#endregion
	}
}
