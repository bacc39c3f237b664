using UnityEngine;
using UnityEngine.Purchasing;


namespace SyvoNo.Triglav
{
	/// <summary>
	/// The game's store front over Unity IAP. It registers the storage slot packs at Start and hands
	/// every purchase result to the storage expansion panel.
	/// </summary>
	public class IAP_Manager : MonoBehaviour, IStoreListener
	{
		const string storageSlotProductPrefix = "storage_slot";
		static readonly int[] storageSlotPacks = { 5, 10, 20, 30, 50, 100 };

		/// <summary>
		/// Read by the expansion panel, which skips the store while it is set; nothing here ever
		/// grants slots without a purchase.
		/// </summary>
		public static bool debugBypassMode = false;

		/// <summary>
		/// True once the store has answered the initialisation, whether it succeeded or not.
		/// </summary>
		public bool initialized;
		/// <summary>
		/// True when that answer was a failure.
		/// </summary>
		public bool initFaild;

		IStoreController storeController;

		static IAP_Manager _instance;
		public static IAP_Manager instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void Start()
		{
			initializePurchasing();
		}

		void initializePurchasing()
		{
			initialized = false;
			initFaild = false;

			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			foreach( int n in storageSlotPacks ) {
				builder.AddProduct(storageSlotProductId(n), ProductType.Consumable);
			}
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Starts again only an initialisation that ended in failure; one still waiting for the
		/// store keeps going.
		/// </summary>
		public void retryInitializePurchasing()
		{
			if( initialized && initFaild ) {
				initializePurchasing();
			}
		}

		/// <summary>
		/// The store's price text, or an empty string while the store is not ready.
		/// </summary>
		public string getLocalizedPriceString(string productId)
		{
			if( storeController == null ) {
				return "";
			}
			return storeController.products.WithID(productId).metadata.localizedPriceString;
		}

		/// <summary>
		/// Buys the pack of addSlotCount slots. The panel has raised its wait cover, so a purchase
		/// that cannot start is answered with cancelPurchaseByError.
		/// </summary>
		public void doStorageAddSlotPurchase(int addSlotCount)
		{
			UIStorageExpansionPanelController panel = UIStorageExpansionPanelController.instance;
			if( storeController == null || !panel.checkCanAddStorageSlot(addSlotCount) ) {
				panel.cancelPurchaseByError();
				return;
			}
			storeController.InitiatePurchase(storageSlotProductId(addSlotCount));
		}

		static string storageSlotProductId(int addSlotCount)
		{
			return storageSlotProductPrefix + addSlotCount.ToString("00");
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			storeController = controller;
			initialized = true;
			initFaild = false;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			initialized = true;
			initFaild = true;
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			// "storage_slot05" gives 5.
			string productId = e.purchasedProduct.definition.id;
			int addSlotCount = int.Parse(productId.Substring(storageSlotProductPrefix.Length));
			UIStorageExpansionPanelController.instance.onStorageAddSlotPurchased(addSlotCount);
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			UIStorageExpansionPanelController.instance.onStorageAddSlotPurchaseFaild(failureReason);
		}
	}
}
