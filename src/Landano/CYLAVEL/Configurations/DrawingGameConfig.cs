using System;
using System.Collections.Generic;

namespace Landano.CYLAVEL.Configurations
{
	/// <summary>
	/// Tuning of the drawing micro games, loaded from the JSON file "DrawingGameConfig", one entry a micro game key: by
	/// difficulty, the play time, the part of the canvas to cover and the size of the brush.
	/// </summary>
	public class DrawingGameConfig : ABTestableConfiguration
	{
		#region Constants
		private const string FILENAME = "DrawingGameConfig";
		#endregion

		#region Nested types
		/// <summary>
		/// The entries of the file.
		/// </summary>
		[Serializable]
		public class DrawingGameConfigCollection
		{
			public List<DrawingGameConfigData> Configs;
		}

		/// <summary>
		/// One micro game's tuning; each list holds one value a difficulty.
		/// </summary>
		[Serializable]
		public class DrawingGameConfigData
		{
			public string ID;
			/// <summary>
			/// Seconds of play.
			/// </summary>
			public List<float> StateDuration;
			/// <summary>
			/// The covered part of the canvas, 0 to 1, that wins.
			/// </summary>
			public List<float> PercentageToClean;
			/// <summary>
			/// The factor the brush is scaled by.
			/// </summary>
			public List<float> SizeOfBrush;
		}
		#endregion

		#region Vars
		private DrawingGameConfigCollection m_ActiveConfigs;
		#endregion

		#region Public properties
		public override string Filename
		{
			get { return FILENAME; }
		}

		/// <summary>
		/// The entry of the micro game key, or null when the file has none.
		/// </summary>
		public DrawingGameConfigData this[string key]
		{
			get { return m_ActiveConfigs.Configs.Find(config => config.ID == key); }
		}
		#endregion

		#region Protected properties
		protected override bool CanRefresh
		{
			get { return true; }
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Reads the entries; without a file the entries loaded before are kept.
		/// </summary>
		protected override void LoadFromJsonFile(TelraTia.JsonUtilities.JSONFile jsonFile)
		{
			if(jsonFile != null)
			{
				m_ActiveConfigs = UnityEngine.JsonUtility.FromJson<DrawingGameConfigCollection>(jsonFile.ToJson(false));
			}
		}
		#endregion
	}
}
