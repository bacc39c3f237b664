/*
 * Runs the purchase panel for extra storage slots. Opening it builds six tier buttons, each
 * enabled only when the in-app purchase manager is ready and enough slots remain below the
 * maximum. A buy handler blocks input with a wait cover and asks IAP_Manager to purchase; the
 * result methods drop the cover and show one of three response texts. Closing tells the storage
 * panel to refresh and take input again.
 */
using UnityEngine;
using UnityEngine.UI;


using UnityEngine.Purchasing;

namespace SyvoNo.Triglav {
public class UIStorageExpansionPanelController : MonoBehaviour {
	private static UIStorageExpansionPanelController _instance;

	public const int slotSellMin = 5;

	public Button buttonAdd5;
	public Button buttonAdd10;
	public Button buttonAdd20;
	public Button buttonAdd30;
	public Button buttonAdd50;
	public Button buttonAdd100;

	public Text price5;
	public Text price10;
	public Text price20;
	public Text price30;
	public Text price50;
	public Text price100;

	public CanvasGroup responseDialog;

	public Text responceText_complete;
	public Text responceText_cancel;
	public Text responceText_failed;

	public CanvasGroup offlineCover;

	/// <summary>
	/// Open state is the CanvasGroup's interactable flag, so anything else that changes that flag
	/// also changes what isOpen reports.
	/// </summary>
	public bool isOpen {
		get {
			var cg = GetComponent<CanvasGroup>();
			return cg.interactable;
		}
		set {
			var cg = GetComponent<CanvasGroup>();
			cg.setEnableCanvasGroup(value);
		}
	}

	public static UIStorageExpansionPanelController instance {
		get {
			return _instance;
		}
	}

	private void Awake() {
		_instance = this;
	}

	public void doOpen() {
		responseDialog.setEnableCanvasGroup (false);

		createButtons ();

		isOpen = true;
	}

	public void doClose() {
		responseDialog.setEnableCanvasGroup (false);

		// Lets the storage panel refresh its slot count and accept input again.
		UIStoragePanelController.instance.onSlotExpansionPanelEnd();
		offlineCover.setEnableCanvasGroup (false);

		isOpen = false;
	}

	private void createButtons() {

		//オフラインIAPの読み込みスレッドが動いていないならボタン生成到達時にリトライ（但しOFFLINE時は有効にならない）
		bool isActive = IAP_Manager.instance.initialized && !IAP_Manager.instance.initFaild;

		//現在設定可能数の残り取得
		int slotCount = Universe.getStorageSlotCount ();
		// Slots still purchasable: with a maximum of 100 and 75 owned, 25 remain, which leaves the
		// 5, 10 and 20 tiers available and disables the rest.
		int slotsLeft = Universe.storageSlotCountMax - slotCount;

		//スロットが足りない時はアクティブにならないように
		if (price5 != null) {
			// Tiers whose price label is unassigned are skipped, buttons included; a tier that no
			// longer fits keeps its previous price text.
			if (slotsLeft >= 5) {
				buttonAdd5.interactable = isActive;
				price5.text = IAP_Manager.instance.getLocalizedPriceString ("storage_slot05");
			} else {
				buttonAdd5.interactable = false;
			}
		}

		if (price10 != null) {
			if (slotsLeft >= 10) {
				buttonAdd10.interactable = isActive;
				price10.text = IAP_Manager.instance.getLocalizedPriceString ("storage_slot10");
			} else {
				buttonAdd10.interactable = false;
			}
		}

		if (price20 != null) {
			if (slotsLeft >= 20) {
				buttonAdd20.interactable = isActive;
				price20.text = IAP_Manager.instance.getLocalizedPriceString ("storage_slot20");
			} else {
				buttonAdd20.interactable = false;
			}
		}

		if (price30 != null) {
			if (slotsLeft >= 30) {
				buttonAdd30.interactable = isActive;
				price30.text = IAP_Manager.instance.getLocalizedPriceString ("storage_slot30");
			} else {
				buttonAdd30.interactable = false;
			}
		}

		if (price50 != null) {
			if (slotsLeft >= 50) {
				buttonAdd50.interactable = isActive;
				price50.text = IAP_Manager.instance.getLocalizedPriceString ("storage_slot50");
			} else {
				buttonAdd50.interactable = false;
			}
		}

		if (price100 != null) {
			if (slotsLeft >= 100) {
				buttonAdd100.interactable = isActive;
				price100.text = IAP_Manager.instance.getLocalizedPriceString ("storage_slot100");
			} else {
				buttonAdd100.interactable = false;
			}
		}

		//初期化失敗時はOFFLINEカバーとリトライ表示
		if (!isActive) {
			// When purchasing is not ready, the offline cover is shown and initialization is
			// retried, and the tier buttons above were left disabled.
			offlineCover.setEnableCanvasGroup (true);

			IAP_Manager.instance.retryInitializePurchasing ();
		}
	}

	public bool checkCanAddStorageSlot(int addSlotCount) {
		int slotCount = Universe.getStorageSlotCount ();
		// With a maximum of 100: 95 owned plus 5 gives 100 and passes, while 95 plus 10 gives 105
		// and fails.
		int nextSlotCount = slotCount + addSlotCount;

		//処理チェック（過剰課金防止）
		return nextSlotCount <= Universe.storageSlotCountMax;
	}

	//スロット拡張などの課金プロセスを確認し、正常に処理終了しなかった場合に応答する
	public void cancelPurchaseByError() {
		// Drops the wait cover and shows the generic failure text.
		setUIWaitCover (false);

		//FailResponceは共通使用
		responseDisp(false, PurchaseFailureReason.Unknown);
	}

	public void onBuySlotAdd5() {
		setUIWaitCover (true);

		// In debug bypass mode only the wait cover is raised and no purchase is requested; the
		// other tier handlers follow the same pattern.
		if (!IAP_Manager.debugBypassMode) {
			IAP_Manager.instance.doStorageAddSlotPurchase (5);
		}
	}

	public void onBuySlotAdd10() {

		setUIWaitCover (true);

		if (!IAP_Manager.debugBypassMode) {
			IAP_Manager.instance.doStorageAddSlotPurchase (10);
		}
	}

	public void onBuySlotAdd20() {

		setUIWaitCover (true);

		if (!IAP_Manager.debugBypassMode) {
			IAP_Manager.instance.doStorageAddSlotPurchase (20);
		}
	}

	public void onBuySlotAdd30() {

		setUIWaitCover (true);

		if (!IAP_Manager.debugBypassMode) {
			IAP_Manager.instance.doStorageAddSlotPurchase (30);
		}
	}

	public void onBuySlotAdd50() {

		setUIWaitCover (true);

		if (!IAP_Manager.debugBypassMode) {
			IAP_Manager.instance.doStorageAddSlotPurchase (50);
		}
	}

	public void onBuySlotAdd100() {

		setUIWaitCover (true);

		if (!IAP_Manager.debugBypassMode) {
			IAP_Manager.instance.doStorageAddSlotPurchase (100);
		}
	}

	public bool onStorageAddSlotPurchased(int addSlotCount) {
		// The cover is dropped and the dialog shown whether or not Universe accepted the slots;
		// the result also goes back to the caller.
		bool isSucceeded = Universe.doStorageAddSlot (addSlotCount);

		setUIWaitCover (false);

		responseDisp(isSucceeded, PurchaseFailureReason.Unknown);

		return isSucceeded;
	}

	//ここに来るのは失敗か、キャンセルされたときだけ
	public void onStorageAddSlotPurchaseFaild(PurchaseFailureReason failureReason) {
		// Shows the cancel text for UserCancelled and the failure text for any other reason.
		setUIWaitCover (false);
		responseDisp(false, failureReason);
	}

	private void responseDisp(bool isComplete, PurchaseFailureReason failureReason) {
		// All three texts are hidden first so exactly one shows, even after an earlier result.
		responceText_complete.gameObject.SetActive (false);
		responceText_cancel.gameObject.SetActive (false);
		responceText_failed.gameObject.SetActive (false);

		if (isComplete) {
			responceText_complete.gameObject.SetActive (true);
		} else {
			if (failureReason == PurchaseFailureReason.UserCancelled) {
				responceText_cancel.gameObject.SetActive (true);
			} else {
				responceText_failed.gameObject.SetActive (true);
			}
		}

		responseDialog.setEnableCanvasGroup (true);
	}

	private bool setUIWaitCover(bool isEnable) {
		// The interaction blocker is set in every case; the return value only reports whether a
		// wait cover controller exists.
		UIRoot.setInteractionBlocker (isEnable);

		if (UIWaitCoverController.instance != null) {
			UIWaitCoverController.instance.isOpen = isEnable;
			return true;
		} else {
			return false;
		}
	}
}

}
