using System;
using System.Linq;
using TelraTia.AgeGates;
using TelraTia.AgeGates.UI;
using TelraTia.BelnoTra;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// An age gate's scene as its view object holds it (the gate, its view, its keypad of number keys, OK and clear,
	/// and its labels: the question and the answer typed), and the player's taps on its keypad.
	/// </summary>
	public class AgeGateScene
	{
		private static readonly string[] NUMBER_WORDS = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
		private const string SEQUENCE_PROMPT = "Tap the numbers: ";

		private GameObject m_Root;
		private BUIButton[] m_NumberKeys;
		private BUIButton m_OkKey;

		public BUIText Prompt { get; private set; }
		public BUIText Input { get; private set; }

		/// <summary>
		/// Makes the view object, named after its scene.
		/// </summary>
		public static AgeGateScene Create(string sceneName)
		{
			AgeGateScene gate = new AgeGateScene();
			GameObject root = gate.m_Root = new GameObject(sceneName);
			root.SetActive(false);
			AgeGateViewUI viewUI = root.AddComponent<AgeGateViewUI>();

			GameObject keypad = Child(root, "Keypad");
			gate.m_NumberKeys = Enumerable.Range(0, 10).Select(digit => Key(keypad, digit.ToString())).ToArray();
			gate.m_OkKey = Key(keypad, "OK");
			keypad.AddComponent<AgeGateKeypad>()
				.Set("m_NumberButtons", gate.m_NumberKeys)
				.Set("m_OkButton", gate.m_OkKey)
				.Set("m_ResetInputButton", Key(keypad, "Clear"));

			GameObject labels = Child(root, "Labels");
			gate.Prompt = Child(labels, "Prompt").AddComponent<BUIText>();
			gate.Input = Child(labels, "Input").AddComponent<BUIText>();
			labels.AddComponent<AgeGateLabels>()
				.Set("m_ChallengePromptText", gate.Prompt)
				.Set("m_UserInputText", gate.Input);

			root.AddComponent<AgeGate>().Set("m_AgeGateViewUI", viewUI);
			root.AddComponent<AgeGateView>();
			root.SetActive(true);
			return gate;
		}

		/// <summary>
		/// Types the digits and presses OK.
		/// </summary>
		public void Answer(string digits)
		{
			TapDigits(digits);
			Tap(m_OkKey);
		}

		/// <summary>
		/// Answers the question asked (numbers to tap in order, or a multiplication) rightly, or wrongly.
		/// </summary>
		public void AnswerQuestion(bool rightly)
		{
			string prompt = Prompt.Value;
			if(prompt.StartsWith(SEQUENCE_PROMPT))
			{
				int[] sequence = prompt.Substring(SEQUENCE_PROMPT.Length).Split(", ").Select(word => Array.IndexOf(NUMBER_WORDS, word)).ToArray();
				TapDigits(string.Concat(sequence.Select(digit => rightly ? digit : (digit + 1) % 10)));
				return;
			}
			int[] factors = prompt.Where(char.IsDigit).Select(digit => digit - '0').ToArray();
			Answer((factors[0] * factors[1] + (rightly ? 0 : 1)).ToString());
		}

		/// <summary>
		/// Answers each question asked, rightly or wrongly, until the gate has closed (at most five).
		/// </summary>
		public void AnswerUntilClosed(bool rightly)
		{
			for(int attempt = 0; attempt < 5 && m_Root != null; ++attempt)
			{
				AnswerQuestion(rightly);
				UnityHost.Step(90);
			}
		}

		private void TapDigits(string digits)
		{
			foreach(char digit in digits)
			{
				Tap(m_NumberKeys[digit - '0']);
			}
		}

		private static void Tap(BUIButton key)
		{
			UnityHost.UIPointerDown(key.gameObject, Vector2.zero);
			UnityHost.Step();
			UnityHost.UIPointerUp(key.gameObject, Vector2.zero);
			UnityHost.Step();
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
