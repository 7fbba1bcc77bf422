/*
 * Tests the game event dispatcher, whose handlers are registered by event type in a static
 * registry that every test shares. Each test removes its handlers before asserting, so a failed
 * check does not leave a handler behind to receive another test's events.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.GameEvents;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Game events, handed by the dispatcher to the handlers of their type.
	/// </summary>
	public class GameEventTests
	{
		/// <summary>
		/// An event of another type, as the audio events are.
		/// </summary>
		private class OtherEvent : BaseGameEvent
		{
		}

		/// <summary>
		/// xUnit makes a new instance for each test, so this list starts empty every time.
		/// </summary>
		private readonly List<string> m_Received = new List<string>();

		private void Handle(BaseGameEvent gameEvent)
		{
			m_Received.Add(gameEvent.Key);
		}

		[Fact]
		public void EventReachesItsHandlersAndNoLongerAfterRemoval()
		{
			GameEventDispatcher.AddEventHandler<BaseGameEvent>(Handle);
			GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = "TRANSITION_OUT_BEGIN_EVENT" });
			GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(Handle);
			GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = "ON_TRANSITION_DONE_EVENT" });

			Assert.Equal(new[] { "TRANSITION_OUT_BEGIN_EVENT" }, m_Received);
		}

		[Fact]
		public void EventReachesOnlyTheHandlersOfItsType()
		{
			List<string> other = new List<string>();
			System.Action<OtherEvent> handleOther = e => other.Add(e.Key);
			GameEventDispatcher.AddEventHandler<BaseGameEvent>(Handle);
			GameEventDispatcher.AddEventHandler(handleOther);

			// OtherEvent derives from BaseGameEvent, yet the BaseGameEvent handler must not
			// receive it.
			GameEventDispatcher.DispatchEvent(new OtherEvent { Key = "SFX" });

			GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(Handle);
			GameEventDispatcher.RemoveEventHandler(handleOther);
			Assert.Empty(m_Received);
			Assert.Equal(new[] { "SFX" }, other);
		}

		[Fact]
		public void HandlerMayRemoveItselfWhileHandling()
		{
			System.Action<BaseGameEvent> once = null;
			// The variable is declared first so that the lambda can name itself when it removes
			// itself.
			once = e => { m_Received.Add("once " + e.Key); GameEventDispatcher.RemoveEventHandler(once); };
			GameEventDispatcher.AddEventHandler(once);
			GameEventDispatcher.AddEventHandler<BaseGameEvent>(Handle);

			GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = "A" });
			GameEventDispatcher.DispatchEvent(new BaseGameEvent { Key = "B" });

			GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(Handle);
			// "once" handles only A and removes itself during that dispatch without making Handle
			// miss A.
			Assert.Equal(new[] { "once A", "A", "B" }, m_Received);
		}
	}
}
