using System.Collections.Generic;

namespace Landano.Advertisements.Services
{
	/// <summary>
	/// The ad requests waiting their turn, first come first served: one runs at a time.
	/// </summary>
	public static class AdRequestQueue
	{
		#region Vars
		private static Queue<AdRequest> m_Requests = new Queue<AdRequest>();
		#endregion

		#region Public Methods
		/// <summary>
		/// Puts a request at the end of the queue.
		/// </summary>
		public static void Add(AdRequest request)
		{
			m_Requests.Enqueue(request);
		}

		/// <summary>
		/// Takes the first request of the queue, or null when it is empty.
		/// </summary>
		public static AdRequest Get()
		{
			return m_Requests.Count > 0 ? m_Requests.Dequeue() : null;
		}
		#endregion
	}
}
