/*
 * Reads the micro games' tuning tables from the ConfigLoader, then loads single configurations to
 * show how they fall back. An unknown key takes built-in values and difficulties are clamped. A
 * missing file yields defaults, and a configuration that cannot refresh updates once. A remote one
 * caches the file it was served. Serve and ForgetRemoteFile set what the server holds for
 * ValidatedTime and clear its cached copy, so each test starts with neither.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Configurations;
using Landano.CYLAVEL.MicroGames;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;
using TelraTia.Utilities;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tuning tables of the micro games and the remote configurations.
	/// </summary>
	public class ConfigurationTests : GameTest
	{
		/// <summary>
		/// A memory configuration whose file is missing.
		/// </summary>
		private class UnfiledMemoryNoSequenceConfig : MemoryNoSequenceConfig
		{
			/// <summary>
			/// Pointing at a name that has no file makes Load fall back to defaults and log it.
			/// </summary>
			public override string Filename => "NoSuchFile";
		}

		public ConfigurationTests()
		{
			// Clears both the served file and any device copy a prior test may have cached.
			ForgetRemoteFile();
		}

		[Fact]
		public void TuningTablesAnswerPerKeyAndDifficulty()
		{
			ConfigLoader loader = Singleton<ConfigLoader>.Instance;

			Assert.Equal(50, loader.TapMashConfig.GetNumTaps(3, "RaceSuperman"));
			Assert.Equal(1125f, ConfigLoader.Instance.TapToJumpConfig.GetSpeed(3, "BatGirlWalkOnRoof"));
			Assert.Equal(360f, loader.HoldToFlyConfig["EscapeTheVent"].ForwardSpeed[2]);
			Assert.Equal(1.5f, loader.ProtectConfig["HeartAttack"].ProjectileDuration[0]);
			Assert.Equal(1.5f, loader.MemoryNoSequenceConfiguration["MakeASundae"].TimeToLearn[4]);
			Assert.Equal(3, loader.ArrowSwipeConfiguration.GetDifficultyForMicroGame("StepsUp").NumberOfArrows[1]);
			Assert.Equal(3, loader.PuzzleConfiguration.GetDifficultyForPuzzle("TidyBunny").PartsMissing[3]);
		}

		[Fact]
		public void UnknownKeyTakesTheBuiltInTableAndDifficultyIsClamped()
		{
			TapMashConfig tapMash = Singleton<ConfigLoader>.Instance.TapMashConfig;

			// 99 is clamped to the last difficulty and -1 to the first, while the unknown key
			// answers from the built-in table.
			Assert.Equal(90, tapMash.GetNumTaps(99, "NoSuchGame"));
			Assert.Equal(10f, tapMash.GetStateDuration(-1, "NoSuchGame"));
		}

		[Fact]
		public void MemoryConfigurationWithoutFileAnswersEveryKeyWithItsDefaults()
		{
			MemoryNoSequenceConfig config = DynamicConfiguration.Create<UnfiledMemoryNoSequenceConfig>();
			config.Load();

			Assert.Equal(4f, config["BurritoBucket"].TimeToLearn[0]);
			Assert.Equal(2f, config["MakeASundae"].TimeToEnter[6]);
			Assert.Contains(Log, line => line.Contains("No Config Found"));
		}

		[Fact]
		public void ConfigurationThatCannotRefreshLoadsOnce()
		{
			TapMashConfig config = DynamicConfiguration.Create<TapMashConfig>();
			int updates = 0;
			config.Updated += updated => updates++;

			config.Load();
			config.Load();

			// Two loads, one update: this configuration does not load again after its first load.
			Assert.Equal(1, updates);
		}

		[Fact]
		public void RemoteConfigurationRaisesUpdatedWithTheValuesItLoaded()
		{
			// ErrorMargin is written as an object of parts, here one hour, and read back as a
			// TimeSpan.
			Serve("ValidatedTime", "{\"ErrorMargin\":{\"Hours\":1},\"RefreshInterval\":60}");
			ValidatedTimeConfiguration config = DynamicConfiguration.Create<ValidatedTimeConfiguration>();
			List<string> raised = new List<string>();
			config.Updated += updated => raised.Add("Updated " + ((ValidatedTimeConfiguration)updated).RefreshInterval);
			config.ServerResponseReceived += answered => raised.Add("ServerResponseReceived");

			config.Load();
			// Load caches the served file, so it is cleared again for the next test.
			ForgetRemoteFile();

			// Updated is raised before ServerResponseReceived.
			Assert.Equal(new[] { "Updated 60", "ServerResponseReceived" }, raised);
			Assert.Equal(TimeSpan.FromHours(1), config.ErrorMargin);
		}

		[Fact]
		public void RemoteFileIsCachedForWhenTheServerSendsNone()
		{
			Serve("ValidatedTime", "{\"RefreshInterval\":60}");
			DynamicConfiguration.Create<ValidatedTimeConfiguration>().Load();
			// From here the server holds nothing, but the first load has left its copy in the
			// cache.
			Serve("ValidatedTime", null);

			ValidatedTimeConfiguration cached = DynamicConfiguration.Create<ValidatedTimeConfiguration>();
			cached.Load();
			ForgetRemoteFile();
			ValidatedTimeConfiguration unserved = DynamicConfiguration.Create<ValidatedTimeConfiguration>();
			unserved.Load();

			Assert.Equal(60, cached.RefreshInterval);
			// With the cache deleted too, the built-in 300 and six hours apply.
			Assert.Equal(300, unserved.RefreshInterval);
			Assert.Equal(TimeSpan.FromHours(6), unserved.ErrorMargin);
		}

		[Fact]
		public void JsonWrittenFromADictionaryReadsBack()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
			File.WriteAllText(path, new Dictionary<string, string> { { "AppNames", "a,b" } }.toJson());
			JSONFile jsonFile = UnityEngine.ScriptableObject.CreateInstance<JSONFile>();
			jsonFile.Initialize(path);
			// The file is deleted right after Initialize yet still reads back, so its content is
			// read there.
			File.Delete(path);

			Assert.Equal("a,b", jsonFile.GetStringValue("AppNames", string.Empty));
			Assert.Equal(3, "{\"Days\":3}".hashtableFromJson().GetValue("Days", 0));
			// Empty text and text trailing the object are both invalid JSON.
			Assert.False(string.Empty.isValidJson());
			Assert.False("{\"a\":1} x".isValidJson());
		}

		/// <summary>
		/// Neither the stand-in nor the device's cache holds a ValidatedTime file.
		/// </summary>
		private static void ForgetRemoteFile()
		{
			Serve("ValidatedTime", null);
			// Deletes the device's cached ValidatedTime file, the one a served load writes.
			File.Delete(JSONFile.DefaultPathWithKey("ValidatedTime", true));
		}
	}
}
