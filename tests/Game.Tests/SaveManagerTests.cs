/*
 * Exercises save data through SaveManager.Instance: plain values read back after a restart, keys
 * registered with AddEncryptedKey kept in a signed file instead of PlayerPrefs and recovered from
 * its backup when that file is altered or unreadable, cloud keys reconciled with a second
 * CloudStorage, values queued with SaveThreadSafe applied on later frames, and the reset paths.
 * Most tests save through the live instance, call Restart, and read through the manager it
 * returns. Encrypted and cloud keys are registered again on that manager before their values are
 * loaded.
 */
using System.IO;
using CloudSave;
using SwrveUnity;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.CloudStorage;
using TelraTia.SaveManagerModule.FileStorage.Android;
using TelraTia.Settings.Configurations;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Save data through SaveManager.Instance, as the game's parts call it, and the settings' reset.
	/// </summary>
	public class SaveManagerTests : GameTest
	{
		/// <summary>
		/// The signed file's path under the Android internal files folder; the tamper test compares
		/// it with the .ssfbackup file beside it.
		/// </summary>
		private static string SignedFilePath => Path.Combine(AndroidFileStorage.InternalFilesPath, "SaveManager", "appSaveFile.ssf");

		[Fact]
		public void ValuesSurviveARestart()
		{
			// One value each of bool, int, float and string, each read back with a default of the
			// same type, so a lost key would show up as that default.
			SaveManager.Instance.Save("TUTORIAL_DONE", true);
			SaveManager.Instance.Save("STARS", 12);
			SaveManager.Instance.Save("VOLUME", 0.75f);
			SaveManager.Instance.Save("LAST_COSTUME", "Cape");

			SaveManager saveManager = Restart();

			Assert.True(saveManager.Load("TUTORIAL_DONE", false));
			Assert.Equal(12, saveManager.Load("STARS", 0));
			Assert.Equal(0.75f, saveManager.Load("VOLUME", 0f));
			Assert.Equal("Cape", saveManager.Load("LAST_COSTUME", string.Empty));
		}

		[Fact]
		public void EncryptedKeyGoesToTheSignedFileAndNotToPlayerPrefs()
		{
			// GEMS is saved as a plain value before its key is registered, and COINS only after.
			// The test covers both orders, and the second assertion below checks that the plain
			// GEMS value left PlayerPrefs.
			SaveManager.Instance.Save("GEMS", 5);
			SaveManager.Instance.AddEncryptedKey("GEMS");
			SaveManager.Instance.AddEncryptedKey("COINS");
			SaveManager.Instance.Save("COINS", 42);

			SaveManager saveManager = Restart();
			// The restarted manager gets its encrypted keys again before any of them is loaded.
			saveManager.AddEncryptedKey("GEMS");
			saveManager.AddEncryptedKey("COINS");

			Assert.False(PlayerPrefs.HasKey("COINS"));
			Assert.False(PlayerPrefs.HasKey("GEMS"), "a plain value moves to the file when its key becomes encrypted");
			// The file holds the value as plain text with the key in quotes, which is the text the
			// tamper test edits.
			Assert.Contains("\"COINS\":42", File.ReadAllText(SignedFilePath));
			Assert.Equal(42, saveManager.Load("COINS", 0));
			Assert.Equal(5, saveManager.Load("GEMS", 0));
		}

		/// <summary>
		/// Each case edits the saved file's text, and the first case changes the stored number. In
		/// both cases the restarted manager still loads 42, and the signed file ends up equal to
		/// its backup.
		/// </summary>
		[Theory]
		[InlineData("\"COINS\":42", "\"COINS\":9999")]
		[InlineData("=\n", "\n")]
		public void SignedFileChangedOutsideTheGameIsNotTrustedAndTheBackupIsRestored(string original, string changed)
		{
			SaveManager.Instance.AddEncryptedKey("COINS");
			SaveManager.Instance.Save("COINS", 42);
			// The parameterless Save writes the signed file, so the edit below has a file to work
			// on.
			SaveManager.Instance.Save();
			File.WriteAllText(SignedFilePath, File.ReadAllText(SignedFilePath).Replace(original, changed));

			SaveManager saveManager = Restart();
			saveManager.AddEncryptedKey("COINS");

			Assert.Equal(42, saveManager.Load("COINS", 0));
			Assert.Equal(File.ReadAllText(Path.ChangeExtension(SignedFilePath, ".ssfbackup")), File.ReadAllText(SignedFilePath));
		}

		[Fact]
		public void EncryptedKeyStaysOutOfPlayerPrefsWhenNoSignedFileCanBeRead()
		{
			// A file with no signature is placed where the signed file goes before the manager
			// first touches it.
			Directory.CreateDirectory(Path.GetDirectoryName(SignedFilePath));
			File.WriteAllText(SignedFilePath, "not a signed file");
			SaveManager.Instance.AddEncryptedKey("COINS");
			SaveManager.Instance.Save("COINS", 42);
			// Cleared so that the assertion below sees only the analytics events sent during the
			// restart.
			SwrveSDK.Sent.Clear();

			SaveManager saveManager = Restart();
			saveManager.AddEncryptedKey("COINS");

			Assert.False(PlayerPrefs.HasKey("COINS"));
			Assert.Equal(42, saveManager.Load("COINS", 0));
			Assert.Contains("NamedEvent(DEBUG, {TAG=SignedSaveFile, DATA=No valid signature in " + SignedFilePath + ", TYPE=InvalidSignatureException})", SwrveSDK.Sent);
		}

		[Fact]
		public void CloudKeyIsPushedAndANewerCloudValueWinsOnLoad()
		{
			// The application pause pushes the cloud key's value, which is why a second
			// CloudStorage can read 3 afterwards.
			SaveManager.Instance.AddCloudKey("STARS", false);
			SaveManager.Instance.Save("STARS", 3);
			UnityHost.SendApplicationPause(true);

			CloudStorage otherDevice = new CloudStorage();
			otherDevice.Init();
			Assert.Equal(3, otherDevice.Load("STARS", 0));
			otherDevice.Save("STARS", 7);
			otherDevice.Sync();

			SaveManager saveManager = Restart();
			saveManager.AddCloudKey("STARS", false);

			// The newer cloud value 7 replaces the local 3 and is also written back to
			// PlayerPrefs.
			Assert.Equal(7, saveManager.Load("STARS", 0));
			Assert.Equal(7, PlayerPrefs.GetInt("STARS"));
		}

		[Fact]
		public void ASaveManagerMadeOnceTheFirstIsGoneStillReadsTheSignedFile()
		{
			SaveManager.Instance.AddEncryptedKey("COINS");
			SaveManager.Instance.Save("COINS", 42);
			SaveManager.Instance.Save();

			// Same process: the first load is done, and the one made next loads the file again.
			Object.Destroy(SaveManager.Instance.gameObject);
			// One step lets the destroy finish, so the next SaveManager.Instance access gets a new
			// manager, which must read the signed file again.
			UnityHost.Step();
			SaveManager.Instance.AddEncryptedKey("COINS");
			Assert.Equal(42, SaveManager.Instance.Load("COINS", 0));
		}

		[Fact]
		public void ValuesQueuedWithSaveThreadSafeLandOnLaterFrames()
		{
			// Queued values are not visible at once; one lands per step, SECONDS after the first
			// step and SERVER_TIME after the second.
			SaveManager.Instance.SaveThreadSafe("SECONDS", 30);
			SaveManager.Instance.SaveThreadSafe("SERVER_TIME", "2020-01-01");

			Assert.False(SaveManager.Instance.ContainsKey("SECONDS"));
			UnityHost.Step();
			Assert.Equal(30, SaveManager.Instance.Load("SECONDS", 0));
			Assert.False(SaveManager.Instance.ContainsKey("SERVER_TIME"));
			UnityHost.Step();
			Assert.Equal("2020-01-01", SaveManager.Instance.Load("SERVER_TIME", string.Empty));
		}

		[Fact]
		public void ResetAndClearPlayerPrefsClearThePlainValues()
		{
			SaveManager.Instance.AddEncryptedKey("COINS");
			SaveManager.Instance.Save("COINS", 42);
			SaveManager.Instance.Save();
			SaveManager.Instance.Save("STARS", 12);

			// Reset clears plain values such as STARS but keeps COINS, which was already written
			// to the signed file by Save(). ClearPlayerPrefs below removes STARS so completely
			// that ContainsKey returns false.
			SaveManager.Instance.Reset();

			Assert.Equal(0, SaveManager.Instance.Load("STARS", 0));
			Assert.Equal(42, SaveManager.Instance.Load("COINS", 0));

			SaveManager.Instance.Save("STARS", 12);
			SaveManager.Instance.ClearPlayerPrefs();

			Assert.False(SaveManager.Instance.ContainsKey("STARS"));
		}

		[Fact]
		public void ResetAllSettingsAsksForConfirmationAndOnlyAConfirmedDialogClears()
		{
			// The Dialog scene creates a DialogView, so the confirmation prompt has a view to
			// show.
			AddViewScenes("NativeMoviePlayer");
			SceneContents["Dialog"] = scene => new GameObject("Dialog").AddComponent<DialogView>();
			StartGame();
			SaveManager.Instance.IsMusicOn = false;
			SaveManager.Instance.Save("STARS", 12);
			// ResetHandler is given SaveManager.Instance.Reset as its action, and that action runs
			// only on confirm. After cancel, STARS stays 12 and music stays off; after confirm,
			// STARS reads 0 and music is on.
			ResetHandler resetHandler = new ResetHandler(SaveManager.Instance.Reset);
			FlowManager flow = SingletonComponent<FlowManager>.Instance;

			resetHandler.ShowConfirmationPrompt();
			UnityHost.Step(10);
			Assert.Equal("DIALOG", flow.CurrentView.Key);
			((DialogView)flow.CurrentView).OnCancelButtonPressed();
			UnityHost.Step(10);

			Assert.Equal("NATIVE_MOVIE_PLAYER", flow.CurrentView.Key);
			Assert.Equal(12, SaveManager.Instance.Load("STARS", 0));
			Assert.False(SaveManager.Instance.IsMusicOn);

			resetHandler.ShowConfirmationPrompt();
			UnityHost.Step(10);
			((DialogView)flow.CurrentView).OnConfirmButtonPressed();
			UnityHost.Step(10);

			Assert.Equal("NATIVE_MOVIE_PLAYER", flow.CurrentView.Key);
			Assert.Equal(0, SaveManager.Instance.Load("STARS", 0));
			Assert.True(SaveManager.Instance.IsMusicOn);
		}
	}
}
