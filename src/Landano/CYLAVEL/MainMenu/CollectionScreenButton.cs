namespace Landano.CYLAVEL.MainMenu
{
	using Landano.CYLAVEL.ComicBookSystem;

	/// <summary>
	/// View component on the button that is rendered in the main menu for the collection panel.
	/// </summary>
	public class CollectionScreenButton : ViewComponent
	{
		#region Private Inspector

		/// <summary>
		/// Text showing the number of unlocked comic books.
		/// </summary>
		[UnityEngine.SerializeField]
		private BoundedText m_OwnedComicBookCountText = null;

		/// <summary>
		/// Text showing the total number of comic books.
		/// </summary>
		[UnityEngine.SerializeField]
		private BoundedText m_TotalComicBookCountText = null;

		#endregion

		#region Unity Methods

		/// <summary>
		/// Initializes the button.
		/// </summary>
		private void Awake()
		{
			RefreshVisuals();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Refreshes the visual state of the button.
		/// </summary>
		public void RefreshVisuals()
		{
			// The owned count and the total count are refreshed together, so the two numbers shown
			// always come from the same moment.
			m_OwnedComicBookCountText.UpdateText(ComicBookDataManager.Instance.NumberOfUnlockedComicBooks.ToString());
			m_TotalComicBookCountText.UpdateText(ComicBookDataManager.Instance.MicroGameCount.ToString());
		}

		#endregion

		#region Overridden Methods

		/// <summary>
		/// Refreshes the visuals when the view is loaded.
		/// </summary>
		/// <param name="parameters">View loading parameters.</param>
		public override void OnViewLoaded(System.Collections.Generic.Dictionary<string, object> parameters)
		{
			// This refreshes before the base class runs, so the counts are current by the time the
			// view finishes loading.
			RefreshVisuals();

			base.OnViewLoaded(parameters);
		}

		/// <summary>
		/// Refreshes the visual state again when new things are causing focus.
		/// </summary>
		public override void OnFocusGain()
		{
			// This refreshes again on focus, since comic books may have been unlocked while
			// another view had focus.
			RefreshVisuals();

			base.OnFocusGain();
		}

		#endregion
	}
}
