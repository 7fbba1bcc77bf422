using System.Collections.Generic;
using System.Reflection;
using Landano.Advertisements;
using Landano.CYLAVEL;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.MicroGames;
using TelraTia.AgeGates.Initialization;
using TelraTia.StoreFront;
using TelraTia.StoreFront.Configurations;
using TelraTia.UnityIAP;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The store front as the player meets it: a character's buy button in the store view and the info button, each
	/// behind the age gate, over the store stand-in, which answers unpaid unless the test pays.
	/// </summary>
	public class StoreTests : GameTest
	{
		private const string BUMBLEBEE_PRODUCT = "com.studio.game.bumblebee";

		private static FlowManager Flow => SingletonComponent<FlowManager>.Instance;
		private static CharacterPackManager Characters => Singleton<CharacterPackManager>.Instance;

		/// <summary>
		/// The store's answers to the purchases started.
		/// </summary>
		private readonly List<string> m_StoreAnswers = new List<string>();
		private AgeGateScene m_Gate;
		private UIButton m_BuyButton;
		private GameObject m_Checkmark;

		public StoreTests()
		{
			// A new session on a new install: nothing paid, the store and the characters not started.
			FreshStatics(typeof(FakeStore));
			FreshStatics(typeof(Store));
			FreshStatics(typeof(Singleton<CharacterPackManager>));
			FreshStatics(typeof(AgeGateInitializer));
			AdvertisementHelper.ResetAll();
			// As its [RuntimeInitializeOnLoadMethod] does at the start.
			typeof(StoreFrontConfiguration).GetMethod("OnApplicationLaunch", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			AddViewScenes("NativeMoviePlayer", "InfoMenu");
			SceneContents["AgeGate"] = scene => m_Gate = AgeGateScene.Create("AgeGate");
			UnityHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Store.PurchaseSucceeded += product => m_StoreAnswers.Add("Paid " + product.ProductID);
			Store.PurchaseFailed += (product, reason) => m_StoreAnswers.Add(reason + " " + product.ProductID);
		}

		[Fact]
		public void BuyButtonBehindTheGateStartsAPurchaseTheStoreAnswersUnpaidAndNothingUnlocks()
		{
			StartGame();
			CreateBumblebeePack();

			TapThroughTheGate(true);

			Assert.Equal(new[] { "PaymentDeclined " + BUMBLEBEE_PRODUCT }, m_StoreAnswers);
			Assert.False(Characters.IsCharacterUnlocked(eCharacterName.BUMBLEBEE));
			Assert.True(m_BuyButton.gameObject.activeSelf);
			Assert.False(m_Checkmark.activeSelf);
		}

		[Fact]
		public void PaidPurchaseUnlocksTheCharacter()
		{
			StartGame();
			CreateBumblebeePack();
			Assert.False(Characters.IsCharacterUnlocked(eCharacterName.BUMBLEBEE));
			FakeStore.Pay(BUMBLEBEE_PRODUCT);

			TapThroughTheGate(true);

			Assert.Equal(new[] { "Paid " + BUMBLEBEE_PRODUCT }, m_StoreAnswers);
			Assert.True(Characters.IsCharacterUnlocked(eCharacterName.BUMBLEBEE));
			Assert.Equal(new[] { eCharacterName.BUMBLEBEE }, Characters.NewlyUnlockedCharacters);
			Assert.False(Characters.IsCharacterUnlocked(eCharacterName.ZATANNA));
			Assert.False(m_BuyButton.gameObject.activeSelf);
			Assert.True(m_Checkmark.activeSelf);
		}

		[Fact]
		public void FailedGateStartsNoPurchaseEvenOfAPaidPack()
		{
			StartGame();
			CreateBumblebeePack();
			FakeStore.Pay(BUMBLEBEE_PRODUCT);

			TapThroughTheGate(false);

			Assert.Empty(m_StoreAnswers);
			Assert.False(Characters.IsCharacterUnlocked(eCharacterName.BUMBLEBEE));
			Assert.True(m_BuyButton.gameObject.activeSelf);
		}

		[Fact]
		public void PurchasesPaidBeforeAreRestoredAtTheStart()
		{
			FakeStore.Pay(BUMBLEBEE_PRODUCT);
			StartGame();
			CreateBumblebeePack();
			UnityHost.Step();

			Assert.True(Characters.IsCharacterUnlocked(eCharacterName.BUMBLEBEE));
			Assert.Empty(Characters.NewlyUnlockedCharacters);
			Assert.Equal(2, SingletonComponent<ComicBookDataManager>.Instance.GetUnlockedComicBookCountForCharacter(eCharacterName.BUMBLEBEE));
			Assert.True(Characters.IsCharacterUnlocked(eCharacterName.WONDER_WOMAN));
			Assert.False(Characters.IsCharacterUnlocked(eCharacterName.SUPER_GIRL));
			Assert.True(m_Checkmark.activeSelf);
		}

		[Theory]
		[InlineData(true, "INFO_MENU")]
		[InlineData(false, "NATIVE_MOVIE_PLAYER")]
		public void InfoButtonGoesToTheParentsMenuBehindTheGate(bool answersRightly, string view)
		{
			StartGame();
			CreateCameras();
			UIButton infoButton = Button(new GameObject("InfoButton"), typeof(InfoMenuButton)).Set("m_ActionKey", "GO_TO_INFO_MENU");
			infoButton.gameObject.SetActive(true);
			UnityHost.Step();

			TapThroughTheGate(answersRightly);

			Assert.Equal(view, Flow.CurrentView.Key);
		}

		/// <summary>
		/// Taps the button at the screen's centre, and answers the age gate it asks.
		/// </summary>
		private void TapThroughTheGate(bool answersRightly)
		{
			TapScreen(960f, 540f);
			UnityHost.Step(10);
			Assert.Equal("AGE_GATE", Flow.CurrentView.Key);
			m_Gate.AnswerUntilClosed(answersRightly);
		}

		/// <summary>
		/// What the store view holds of Bumblebee's pack: its controller, and its buy button with the button proper (at
		/// the screen's centre), the price tag and the checkmark.
		/// </summary>
		private void CreateBumblebeePack()
		{
			CreateCameras();
			GameObject pack = new GameObject("BumblebeePack");
			pack.SetActive(false);
			CYLAVELStorePackController controller = pack.AddComponent<CYLAVELStorePackController>().Set("m_ProductID", BUMBLEBEE_PRODUCT);
			m_BuyButton = Button(Child(pack, "Button"), typeof(UIButton));
			m_Checkmark = Child(pack, "Checkmark");
			pack.AddComponent<StoreBuyButton>()
				.Set("m_PackController", controller)
				.Set("m_Button", m_BuyButton)
				.Set("m_PriceTag", Child(pack, "PriceTag"))
				.Set("m_Checkmark", m_Checkmark);
			pack.SetActive(true);
			UnityHost.Step();
		}

		private static UIButton Button(GameObject gameObject, System.Type type)
		{
			gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
			return (UIButton)gameObject.AddComponent(type);
		}

		private static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}
	}
}
