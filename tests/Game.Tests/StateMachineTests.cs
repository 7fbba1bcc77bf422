using System.Collections.Generic;
using System.Reflection;
using Landano.CYLAVEL.MainMenu;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The state machine: a context runs one state at a time, ending it for the next. The game's own contexts and states
	/// need the main menu's and the micro games' missing parts, so these run the base classes with recording states.
	/// </summary>
	public class StateMachineTests : GameTest
	{
		/// <summary>
		/// A state that records what the context asked of it, and names a next state.
		/// </summary>
		public class RecordingState : State
		{
			public readonly List<string> Calls = new List<string>();
			public string NextStateId;

			public Context AssignedContext => m_CurrentContext;

			public override void OnBegin() { base.OnBegin(); Calls.Add("Begin"); }
			public override void OnEnd() { base.OnEnd(); Calls.Add("End"); }
			public override void UpdateState() { base.UpdateState(); Calls.Add("Update"); }
			public override string GetNextStateId() { Calls.Add("Next"); return NextStateId; }
		}

		private Context m_Context;
		private RecordingState m_First;
		private RecordingState m_Second;

		public StateMachineTests()
		{
			// The scene's part: a context object holding its states, made active once its fields are set.
			GameObject gameObject = new GameObject("Context");
			gameObject.SetActive(false);
			m_First = gameObject.AddComponent<RecordingState>();
			m_First.StateId = eMainMenuStateId.MAINMENU_CHARTBOOSTS_STATE;
			m_Second = gameObject.AddComponent<RecordingState>();
			m_Second.StateId = eMainMenuStateId.MAINMENU_RATE_THIS_APP_STATE;
			m_Context = gameObject.AddComponent<Context>();
			typeof(Context).GetField("m_States", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(m_Context, new List<State> { m_First, m_Second });
			gameObject.SetActive(true);
		}

		[Fact]
		public void SwitchingStateEndsTheOldAndBeginsTheNew()
		{
			m_Context.SetCurrentState(eMainMenuStateId.MAINMENU_CHARTBOOSTS_STATE);
			m_Context.SetCurrentState(eMainMenuStateId.MAINMENU_RATE_THIS_APP_STATE);

			Assert.Same(m_Context, m_First.AssignedContext);
			Assert.Equal(new[] { "Begin", "End" }, m_First.Calls);
			Assert.Equal(new[] { "Begin" }, m_Second.Calls);
			Assert.Same(m_Second, m_Context.CurrentState);
		}

		[Fact]
		public void DoneStateMovesOnToItsNextStateThenTellsItIsDone()
		{
			List<string> order = new List<string>();
			m_First.NextStateId = eMainMenuStateId.MAINMENU_RATE_THIS_APP_STATE;
			m_First.OnStateDone = () => order.Add("Done, current " + m_Context.CurrentState.StateId);
			m_Context.SetCurrentState(eMainMenuStateId.MAINMENU_CHARTBOOSTS_STATE);
			UnityHost.Step();
			Assert.Same(m_First, m_Context.CurrentState);

			m_First.IsDone = true;
			UnityHost.Step();

			Assert.Equal(new[] { "Begin", "Update", "Update", "Next", "End" }, m_First.Calls);
			Assert.Equal(new[] { "Begin" }, m_Second.Calls);
			Assert.Equal(new[] { "Done, current MAINMENU_RATE_THIS_APP_STATE" }, order);
		}

		[Fact]
		public void DoneStateWithNoNextStateLeavesNoneRunning()
		{
			m_Context.SetCurrentState(eMainMenuStateId.MAINMENU_CHARTBOOSTS_STATE);
			m_First.IsDone = true;
			UnityHost.Step(3);

			Assert.Null(m_Context.CurrentState);
			Assert.Equal(new[] { "Begin", "Update", "Next", "End" }, m_First.Calls);
		}

		[Fact]
		public void BeginningAgainClearsDoneAndCallsTheBeginCallback()
		{
			List<State> begun = new List<State>();
			m_First.m_OnStateBegin += begun.Add;
			m_First.IsDone = true;

			m_Context.SetCurrentState(eMainMenuStateId.MAINMENU_CHARTBOOSTS_STATE);

			Assert.False(m_First.IsDone);
			Assert.Equal(new State[] { m_First }, begun);
		}

		[Fact]
		public void StateIdsConvertToAndFromTheirNames()
		{
			string id = eMainMenuStateId.MAINMENU_CRATE_STATE;
			eMainMenuStateId back = "MAINMENU_CRATE_STATE";
			eMainMenuStateId unknown = "NO_SUCH_STATE";

			Assert.Equal("MAINMENU_CRATE_STATE", id);
			Assert.Equal("MAINMENU_CRATE_STATE", eMainMenuStateId.MAINMENU_CRATE_STATE.ToString());
			Assert.Same(eMainMenuStateId.MAINMENU_CRATE_STATE, back);
			Assert.Null(unknown);
		}
	}
}
