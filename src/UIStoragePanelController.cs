/*
 * Shows the contents of a storage container opened by a StorageController and moves items between
 * it and the inventory. Opening loads the saved item list, sorts it and clones a hidden row
 * template once per item. _itemList and _uiItemList are kept in the same order so that a row can
 * be found by item index. Every change is saved through Gatekeeper. While the panel is open,
 * FixedUpdate animates the slot counter's color when free space is low, and the expansion panel
 * can turn off this panel's input for a time.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;


namespace SyvoNo.Triglav {
public class UIStoragePanelController : MonoBehaviour {
	
	private bool _isOpen = false;

	public Sprite open;
	public Sprite close;
	public AudioClip openSE;
	public AudioClip closeSE;

	public GameObject itemTemplate;

	public Text countText;
	public Gradient slotCountColorEffect;
	/// <summary>
	/// Free slots below this count start the counter color animation; the default of 1 means only a
	/// full storage animates.
	/// </summary>
	public int slotCountEffectStartUnderEmptySlotCount = 1;
	public float slotCountColorEffectSpeed = 1;

	public Button addSlotButton;
	private StorageController owner = null;

	private Color countTextDefaultColor;

	private int slotCount = Universe.storageSlotCountInit;
	private float countColorEffect1AnimateTime = 0;

	private List<StorageDataSet> _itemList = new List<StorageDataSet>();
	private List<GameObject> _uiItemList = new List<GameObject>();

	private static UIStoragePanelController _instance;

	public bool isOpen {
		get {
			return _isOpen;
		}
	}

	public static UIStoragePanelController instance {
		get {
			return _instance;
		}
	}

	private void Awake() {
		_instance = this;

		init ();
	}

	private void FixedUpdate() {
		updateCountEffect ();
	}

	private void init() {
		_itemList = new List<StorageDataSet> ();
		itemTemplate.SetActive (false);

		countTextDefaultColor = countText.color;
	}

	public void doOpen(StorageController owner) {
		this.owner = owner;

		// The owner must be stored before doAVEffect, which uses it for the sound and the sprite.
		doAVEffect (true);

		loadItems ();
		createStorageItems ();

		visiblePanel (true);
	}

	public void doClose() {
		//念のため、スロット拡張が走ってたら閉じる
		if (UIStorageExpansionPanelController.instance.isOpen) {
			UIStorageExpansionPanelController.instance.isOpen = false;
		}

		PlayerController.instance.unselectTarget ();

		allRemoveUIItems ();
		_itemList.Clear ();

		// Runs before owner is cleared so that the close sound and sprite reach the container.
		doAVEffect (false);
		owner = null;

		visiblePanel (false);
	}

	private void allRemoveUIItems() {
		// Destroys every sibling of the template under its parent but keeps the template itself,
		// because later rows are cloned from it.
		foreach (Transform t in itemTemplate.transform.parent) {
			if (t != itemTemplate.transform)
				Destroy (t.gameObject);
		}

		this._uiItemList.Clear ();
	}

	private void doAVEffect(bool isOpen) {
		playSE (isOpen);
		setImage (isOpen);
	}

	private void setImage(bool isOpen) {
		if (owner != null) {
			SpriteRenderer sr = owner.GetComponent<SpriteRenderer> ();
			sr.sprite = !isOpen ? close : open;
		}
	}

	private void playSE(bool isOpen) {
		if (owner != null) {
			AudioClip playClip = !isOpen ? closeSE : openSE;
			if (playClip != null) {
				StartCoroutine (CommonHelper.audioSEPlayOneShot (playClip, owner.transform));
			}
		}
	}

	public bool isFull {
		get {
			// Full once the item count reaches the current slot count.
			return this._itemList.Count >= Universe.getStorageSlotCount ();
		}
	}

	public void visiblePanel(bool isVisible) {
		var cg = GetComponent<CanvasGroup> ();
		cg.setEnableCanvasGroup (isVisible);

		_isOpen = isVisible;
	}

	public void enableInteractablePanel(bool isInteractable) {
		//falseの場合は枠も見えなくする
		if (!isInteractable) {
			var cg = GetComponent<CanvasGroup> ();
			cg.interactable = isInteractable;
		} else {
			visiblePanel (isInteractable);
		}
	}

	private void updateSlotCount() {
		slotCount = Universe.getStorageSlotCount ();
		
		// Shows items over slots, such as 12/30; the add-slot button appears only while at least
		// slotSellMin (5) slots remain below the maximum, so 96 of 100 hides it.
		countText.text = this._itemList.Count + "/" + slotCount;

		//残り番号が拡張番号以下の場合はボタンを消す
		if (Universe.storageSlotCountMax - slotCount >= UIStorageExpansionPanelController.slotSellMin) {
			addSlotButton.gameObject.SetActive (true);
		} else {
			addSlotButton.gameObject.SetActive (false);
		}
	}

	private void onUpdateStorage() {
		Gatekeeper.saveStorageItems (this._itemList);
	}

	private void loadItems() {
		Gatekeeper.loadStorageItems (_itemList);
		// Sorting sets the row order, and recreateStorageItems applies it again after additions.
		_itemList.Sort ();
	}

	private void createStorageItems() {
		//ステータス値はクラスによって可能となっている都合上、ステータスは現在のクラスで固定
		Universe.PlayerClass playerClass = PlayerController.instance.playerClass;

		foreach (StorageDataSet itemSet in _itemList) {
			// A null row is still added for an ID missing from ItemLiblary, so row indexes stay
			// equal to item indexes.
			GameObject uiItemInstance = createStorageItem (itemSet, playerClass);
			_uiItemList.Add (uiItemInstance);
		}

		updateSlotCount ();
	}

	private GameObject createStorageItem(StorageDataSet itemSet, Universe.PlayerClass pcClass) {
		GameObject itemInstance = null;

		string itemId = itemSet.itemID;
		if (ItemLiblary.instance.items.ContainsKey (itemId)) {
			itemInstance = GameObject.Instantiate<GameObject> (itemTemplate, itemTemplate.transform.parent, false);

			ItemStatsDataSetClassSet item = ItemLiblary.instance.items [itemId];

			ItemStatsDataSet itemStats = item.getItemStats (pcClass);
			setItemDispDatas (itemInstance, itemStats);

			addButtonListener (itemId, itemInstance);

			itemInstance.SetActive (true);
		}

		return itemInstance;
	}

	private void recreateStorageItems() {
		allRemoveUIItems ();

		_itemList.Sort ();

		createStorageItems ();
	}

	private void addButtonListener(string itemID, GameObject inst) {
		Button bt = inst.GetComponent<Button> ();
		// The lambda captures this row's item ID, so a tap opens that item's info.
		bt.onClick.AddListener (() => {
			onTouchItem (itemID);
		});
	}

	private void setItemDispDatas(GameObject item, ItemStatsDataSet itemStats) {
		setItemIcon (item, itemStats.iconName);
		setItemValue (item, itemStats);
	}

	private void setItemValue(GameObject item, ItemStatsDataSet itemStats) {
		Text[] texts = item.GetComponentsInChildren<Text> ();

		foreach (Text t in texts) {
			// Only a child Text named name, in any letter case, is filled; other texts keep the
			// template's text.
			switch (t.name.ToLower ()) {
			case "name":
				//アイテムの名前にステータスを上乗せ
				ItemLiblary.setItemDispName (t, itemStats);
				t.color = UIItemInfoPanelController.getItemQualityColor (itemStats.id, itemStats.colorOverride);
				break;
			}
		}
	}

	private void setItemIcon(GameObject item, string iconName) {
		Image[] images = item.GetComponentsInChildren<Image> ();

		foreach (Image i in images) {
			// Only the first Image named icon gets its sprite, which is loaded by a coroutine.
			if (i.name.ToLower () == "icon") {
				//スプライトのローディングはバックグラウンドでロードしてるのでコルーチンで呼び出し
				StartCoroutine (UIRoot.loadItemIcon (iconName, i));
				break;
			}
		}
	}

	private void removeItem(string itemID) {
		// Finds the first matching ID and destroys the row at the same index, which relies on the
		// two lists being in the same order.
		for (int i = 0; i < _itemList.Count; i++) {
			if (_itemList [i].itemID == itemID) {
				GameObject go = _uiItemList [i];
				if (go != null) {
					_uiItemList.RemoveAt (i);
				}

				GameObject.Destroy (go);

				_itemList.RemoveAt (i);
				break;
			}
		}


	}

	private void onTouchItem(string itemID) {
		//まだ移動先のインベントリが空いているかどうかを確認
		bool isExchangable = UIInventoryController.getEmptySlotIndex () >= 0;

		// Passes whether the inventory has a free slot, so the info panel knows a move is
		// possible.
		UIItemInfoPanelController.instance.open(itemID, ItemInfoRequestOwer.Storage, isExchangable);
	}

	//呼び出し時にアイテムが空いているのは承知しておいて…
	public void doMoveToInventryItem(string itemID) {
		removeItem (itemID);
		updateSlotCount ();

		onUpdateStorage ();
	}

	public bool doMoveFromInventoryItem(string itemID) {
		bool isSucceeded = false;

		//呼び出されるの段階でもアイテムが入るのを確認してますが、保険です
		if (!isFull) {
			// All rows are rebuilt rather than one being appended, so the new item takes its
			// sorted place.
			StorageDataSet data = new StorageDataSet (itemID);
			_itemList.Add (data);
			recreateStorageItems ();
			isSucceeded = true;

			onUpdateStorage ();
		} 

		return isSucceeded;
	}

	//全てが埋まってるときは表示的に「空いてる」ということはないので文字を白固定（デフォルトの色表示）にします
	private void updateCountEffect() {
		if(!_isOpen)
			return;

		//残り

		int lefts = slotCount - _itemList.Count;
		// Animates only below the maximum slot count and with few free slots; time advances by
		// fixedDeltaTime times speed and wraps at 1, so a speed of 1 runs the gradient once a
		// second.
		if (slotCount < Universe.storageSlotCountMax && lefts < slotCountEffectStartUnderEmptySlotCount) {
			countText.color = slotCountColorEffect.Evaluate (countColorEffect1AnimateTime);
			countColorEffect1AnimateTime += Time.fixedDeltaTime * slotCountColorEffectSpeed;
			if (countColorEffect1AnimateTime > 1.0f) {
				countColorEffect1AnimateTime -= 1.0f;
			}
		} else { 
			if (countText.color != countTextDefaultColor) {
				countText.color = countTextDefaultColor;
			}
		}
	}

	//拡張パネルの呼び出し
	public void doOpenSlotExpansionPanel() {
		// This panel stops taking input until onSlotExpansionPanelEnd refreshes the count and
		// enables it again.
		UIStorageExpansionPanelController.instance.doOpen ();

		enableInteractablePanel (false);
	}

	public void onSlotExpansionPanelEnd() {
		updateSlotCount ();

		enableInteractablePanel (true);
	}
}

}
