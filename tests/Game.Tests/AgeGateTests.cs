using System;
using System.Collections.Generic;
using System.Linq;
using Landano.Advertisements;
using TelraTia.AgeGates;
using TelraTia.AgeGates.Initialization;
using TelraTia.AgeGates.UI;
using TelraTia.BelnoTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The age gate as the game asks for it (AgeGateBuilder.ShowAgeGate): the flow opens the gate's scene, whose objects
	/// the test makes as the scene holds them, and the player answers on its keypad.
	/// </summary>
	public class AgeGateTests : GameTest
	{
		private static FlowManager Flow => SingletonComponent<FlowManager>.Instance;

		private readonly List<string> m_Results = new List<string>();
		private BUIButton[] m_NumberKeys;
		private BUIButton m_OkKey;
		private BUIText m_Prompt;
		private BUIText m_Input;

		public AgeGateTests()
		{
			// A new session: the age gates' configuration is loaded again at the start, the ads' on first use.
			FreshStatics(typeof(AgeGateInitializer));
			AdvertisementHelper.ResetAll();
			AddViewScenes("NativeMoviePlayer", "Store");
			SceneContents["AgeGate"] = scene => CreateGate();
		}

		[Fact]
		public void WrongAnswerGetsAnotherQuestionThenTheGateFails()
		{
			StartGame();
			ShowAgeGate(AgeGate.eChallengeType.MULTIPLICATION);
			string firstQuestion = m_Prompt.Value;

			Answer("1");
			Assert.Equal("Please try again.", m_Input.Value);
			UnityHost.Step(70);
			Assert.Matches("^What is [2-9] x [2-9]\\?$", m_Prompt.Value);
			Assert.Empty(m_Results);
			Answer("1");
			UnityHost.Step(70);

			Assert.Matches("^What is [2-9] x [2-9]\\?$", firstQuestion);
			Assert.Equal(new[] { "Failed", "Closed FAILED" }, m_Results);
			Assert.Equal("NATIVE_MOVIE_PLAYER", Flow.CurrentView.Key);
		}

		[Fact]
		public void RightAnswerPassesAndTheFlowActionRuns()
		{
			StartGame();
			AgeGateBuilder builder = ShowAgeGate(AgeGate.eChallengeType.DEFAULT);
			builder.Succeeded += () => Flow.TriggerAction("GO_TO_STORE");
			string[] words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

			Assert.StartsWith("Tap the numbers: ", m_Prompt.Value);
			foreach(string word in m_Prompt.Value.Substring("Tap the numbers: ".Length).Split(", "))
			{
				Tap(m_NumberKeys[Array.IndexOf(words, word)]);
			}
			UnityHost.Step(90);

			Assert.Equal(new[] { "Succeeded", "Closed SUCCESS" }, m_Results);
			Assert.Equal("STORE", Flow.CurrentView.Key);
		}

		[Theory]
		[InlineData(25, "Succeeded")]
		[InlineData(19, "Failed")]
		[InlineData(2, "")]
		public void BirthYearPassesFromTheConfiguredAdulthoodAndAnImpossibleAgeIsAskedAgain(int age, string result)
		{
			Serve("AdvertisementHelper", "{\"AdulthoodAge\":21}");
			Serve("AgeGate", "{\"ChallengeType\":\"BIRTH_YEAR\",\"MinimumAge\":4}");
			StartGame();
			ShowAgeGate(AgeGate.eChallengeType.DEFAULT);
			Serve("AdvertisementHelper", null);
			Serve("AgeGate", null);

			Assert.Equal("Enter your year of birth", m_Prompt.Value);
			Answer((DateTime.Now.Year - age).ToString());
			UnityHost.Step(70);

			Assert.Equal(result, m_Results.FirstOrDefault() ?? string.Empty);
			Assert.Equal(result == string.Empty ? "AGE_GATE" : "NATIVE_MOVIE_PLAYER", Flow.CurrentView.Key);
		}

		/// <summary>
		/// Opens an age gate as the game's buttons do, and records what it tells.
		/// </summary>
		private AgeGateBuilder ShowAgeGate(AgeGate.eChallengeType challengeType)
		{
			AgeGateBuilder builder = new AgeGateBuilder { ChallengeType = challengeType };
			builder.Succeeded += () => m_Results.Add("Succeeded");
			builder.Failed += () => m_Results.Add("Failed");
			builder.Closed += result => m_Results.Add("Closed " + result);
			builder.ShowAgeGate();
			UnityHost.Step(10);
			Assert.Equal("AGE_GATE", Flow.CurrentView.Key);
			return builder;
		}

		/// <summary>
		/// Types the digits and presses OK.
		/// </summary>
		private void Answer(string digits)
		{
			foreach(char digit in digits)
			{
				Tap(m_NumberKeys[digit - '0']);
			}
			Tap(m_OkKey);
		}

		private static void Tap(BUIButton key)
		{
			UnityHost.UIPointerDown(key.gameObject, Vector2.zero);
			UnityHost.Step();
			UnityHost.UIPointerUp(key.gameObject, Vector2.zero);
			UnityHost.Step();
		}

		/// <summary>
		/// What the gate's scene holds: the view object, with the gate, its view, its keypad (number keys, OK and clear)
		/// and its labels (the question and the answer typed).
		/// </summary>
		private void CreateGate()
		{
			GameObject root = new GameObject("AgeGate");
			root.SetActive(false);
			AgeGateViewUI viewUI = root.AddComponent<AgeGateViewUI>();

			GameObject keypad = Child(root, "Keypad");
			m_NumberKeys = Enumerable.Range(0, 10).Select(digit => Key(keypad, digit.ToString())).ToArray();
			m_OkKey = Key(keypad, "OK");
			keypad.AddComponent<AgeGateKeypad>()
				.Set("m_NumberButtons", m_NumberKeys)
				.Set("m_OkButton", m_OkKey)
				.Set("m_ResetInputButton", Key(keypad, "Clear"));

			GameObject labels = Child(root, "Labels");
			m_Prompt = Child(labels, "Prompt").AddComponent<BUIText>();
			m_Input = Child(labels, "Input").AddComponent<BUIText>();
			labels.AddComponent<AgeGateLabels>()
				.Set("m_ChallengePromptText", m_Prompt)
				.Set("m_UserInputText", m_Input);

			root.AddComponent<AgeGate>().Set("m_AgeGateViewUI", viewUI);
			root.AddComponent<AgeGateView>();
			root.SetActive(true);
		}

		private static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		private static BUIButton Key(GameObject keypad, string name)
		{
			GameObject key = Child(keypad, name);
			key.AddComponent<SoundButtonEffect>();
			return key.AddComponent<BUIButton>();
		}
	}
}
