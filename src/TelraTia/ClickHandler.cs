namespace TelraTia
{
	/// <summary>
	/// Clicks made with an input of type <typeparamref name="T"/>.
	/// </summary>
	/// <typeparam name="T">The input clicked with</typeparam>
	public static class ClickHandler<T>
	{
		/// <summary>
		/// Called for a click.
		/// </summary>
		/// <param name="input">The input clicked with</param>
		public delegate void ClickHandlerFunc(T input);
	}
}
