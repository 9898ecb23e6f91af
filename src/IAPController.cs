/*
 * Connects the menu to in-app purchasing for one non-consumable product, promo_bundle. Start
 * initialises the store only when no controller is kept yet. The controller and extension provider
 * arrive in OnInitialized and stay in static fields that BuyProduct and RestorePurchases use.
 * Results come back through the IStoreListener callbacks: a processed bundle unlocks characters
 * and saves, and a failed purchase shows a pop-up.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPController : MonoBehaviour, IStoreListener {

	static IStoreController storeController;
	static IExtensionProvider storeExtensions;

	void Start()
	{
		// The store is initialised once and kept across reloads of the menu.
		if (storeController == null)
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
			builder.AddProduct ("promo_bundle", ProductType.NonConsumable);
			UnityPurchasing.Initialize (this, builder);
		}
	}

	public void BuyProduct(string productId)
	{
		// Throws a NullReferenceException if called before OnInitialized has stored the
		// controller.
		storeController.InitiatePurchase (productId);
	}

	public void RestorePurchases()
	{
		storeExtensions.GetExtension<IAppleExtensions> ().RestoreTransactions ((bool result) => {
			Debug.Log (string.Format ("Restore purchases finished: {0}", result));
		});
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		storeExtensions = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log (string.Format ("Store initialisation failed: {0}", error));
	}

	/// <summary>
	/// Any product id other than promo_bundle is still reported Complete with nothing changed. The
	/// unlocks depend on the NextCharacter slots live at that moment, which only the main menu
	/// builds.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (args.purchasedProduct.definition.id == "promo_bundle")
		{
			// The bundle unlocks the three characters that the bundle panel's slots show.
			foreach (NextCharacter slot in FindObjectsOfType<NextCharacter>())
			{
				PersistentData.instance.unlockedCharacters [slot.charNumber] = true;
			}
			PersistentData.instance.bundlePurchased = true;
			PersistentData.instance.SaveGameData (PersistentData.instance.difficulty);
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		PopUpManager.instance.NewPopUp ("Purchase Failed", string.Format ("The purchase could not be completed: {0}", failureReason));
	}
}
