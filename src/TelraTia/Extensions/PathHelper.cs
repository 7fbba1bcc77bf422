using System.IO;

namespace TelraTia.Extensions
{
	/// <summary>
	/// File path helpers.
	/// </summary>
	public static class PathHelper
	{
		#region Public Methods
		/// <summary>
		/// The path made of the given parts, in order.
		/// </summary>
		/// <param name="paths">The parts of the path</param>
		public static string Combine(params string[] paths)
		{
			return Path.Combine(paths);
		}
		#endregion
	}
}
