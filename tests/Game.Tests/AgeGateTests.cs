using System;
using System.Collections.Generic;
using System.Linq;
using Landano.Advertisements;
using TelraTia.AgeGates;
using TelraTia.AgeGates.Initialization;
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
		private AgeGateScene m_Gate;

		public AgeGateTests()
		{
			// A new session: the age gates' configuration is loaded again at the start, the ads' on first use.
			FreshStatics(typeof(AgeGateInitializer));
			AdvertisementHelper.ResetAll();
			AddViewScenes("NativeMoviePlayer", "Store");
			SceneContents["AgeGate"] = scene => m_Gate = AgeGateScene.Create("AgeGate");
		}

		[Fact]
		public void WrongAnswerGetsAnotherQuestionThenTheGateFails()
		{
			StartGame();
			ShowAgeGate(AgeGate.eChallengeType.MULTIPLICATION);
			string firstQuestion = m_Gate.Prompt.Value;

			m_Gate.Answer("1");
			Assert.Equal("Please try again.", m_Gate.Input.Value);
			UnityHost.Step(70);
			Assert.Matches("^What is [2-9] x [2-9]\\?$", m_Gate.Prompt.Value);
			Assert.Empty(m_Results);
			m_Gate.Answer("1");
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

			Assert.StartsWith("Tap the numbers: ", m_Gate.Prompt.Value);
			m_Gate.AnswerQuestion(true);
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

			Assert.Equal("Enter your year of birth", m_Gate.Prompt.Value);
			m_Gate.Answer((DateTime.Now.Year - age).ToString());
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
	}
}
