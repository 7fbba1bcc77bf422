/*
 * Extends the store controller's purchase callbacks: after the base handling, both a purchase and
 * a restore re-set character status from purchases with true, and a purchase also flags the main
 * menu when characters were newly unlocked.
 */
using System.Collections.Generic;
using Landano.CYLAVEL;

namespace Landano.CYLAVEL
{
	public class CYLAVELStorePackController : TelraTia.StoreFront.StorePackController
	{
		protected override void OnPurchasesSucceeded(string productID)
		{
			base.OnPurchasesSucceeded(productID);
			Singleton<CharacterPackManager>.Instance.SetCharacterStatusFromPurchases(true);
			// The |= only ever raises the flag, so a later purchase that unlocks nothing leaves it
			// set.
			MainMenu.CharacterUnlockingController.PurchaseWhileSceneActive |= Singleton<CharacterPackManager>.Instance.NewlyUnlockedCharacters.Count > 0;
		}

		protected override void OnRestorePurchasesSucceeded(List<string> restoredProducts)
		{
			base.OnRestorePurchasesSucceeded(restoredProducts);
			Singleton<CharacterPackManager>.Instance.SetCharacterStatusFromPurchases(true);
		}
	}
}
