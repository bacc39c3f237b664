/*
 * Shows a shopkeeper's stock as buttons cloned from a disabled template row. `_itemList` holds
 * each item's price data and `_uiItemList` holds its row, at the same index. Opening the panel
 * again for the same owner keeps the previous stock; a different owner causes every row to be
 * rebuilt. Touching a row opens the item info panel, with buying allowed only when there is both a
 * free inventory slot and enough gold. `doBuyShopItem` charges the player, records the purchase
 * and, unless the owner has infinite supply, drops that item from both lists together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SyvoNo.Triglav
{
	public class UIShopPanelController : MonoBehaviour
	{
		/// <summary>
		/// Set only by `visiblePanel`; `UIRoot` reads it to find and close the panel in front.
		/// </summary>
		private bool _isOpen;
		public bool isOpen {get{ return _isOpen;}}

		public GameObject	itemTemplate;
		public Text			nameText;
		public Text			goldText;
		public Color		priceColor;
		public Color		highPriceColor;

		public AudioClip	openSE;
		public AudioClip	closeSE;

		//Shopper
		//迷宮開いている間に、Shopperが消えて、null参照になるので、。
		private ShopperController	owner;
		//前回もソッコー出ると宝箱が出ているけど認識していなかったので、Ownerも記憶しておく。
		private ShopperController	lastOwner;
		//アイテムの品物
		//あるのかもしれないけど、見る限り、UIの順序とItemListの順序が一致するなら、内容は知らなくてもいいかも
		private List<ShopPriceDataSet>	_itemList;
		//実際に空っぽのshopItemTemplateからコピーしてきたshopItemのオブジェクトのリスト
		private List<GameObject>	_uiItemList = new List<GameObject>();
		private static UIShopPanelController _instance;

		public static UIShopPanelController instance {get{return _instance;}}

//UI操作
		public void doOpen(ShopRequestDataSet shopParams, ShopperController owner)
		{
			// A null `lastOwner` on the first open also counts as a new owner.
			if( lastOwner != owner ) {
				//開いたことがない場合、あるいは新しく女店主になった場合
				allRemoveItems();
				this.owner = owner;
				//開いたらlastOwnerをowner
				lastOwner = owner;
				//アイテムの品物
				createShopItems(shopParams);
			} else {
				//（再び開いた）あるいは、前回と同じ女店主の場合は、ものは前回から残しておく。
				//故にownerが消えても品物は残ることになる。
				this.owner = lastOwner;
			}
			// `owner` is already assigned here, so the open sound plays at the shopkeeper's
			// position.
			playSE(true);
			updateGold();
			visiblePanel(true);
		}

		/// <summary>
		/// The close sound is played before `owner` is cleared, because `playSE` stays silent
		/// without an owner.
		/// </summary>
		public void doClose()
		{
			//専用AIとした上での操作なのでbehavior側に終了を指示する必要はなし
			PlayerController.instance.unselectTarget();
			playSE(false);
			//迷宮開いている間に、Shopperが消えて、null参照になるので、。
			owner = null;

			visiblePanel( false );
		}

		void allRemoveItems()
		{
			// Removes every sibling of the template. `Destroy` takes effect at the end of the
			// frame.
			foreach(Transform child in itemTemplate.transform.parent) {
			    if (child != itemTemplate.transform) {
					Destroy(child.gameObject);
				}
			}
		}
		void playSE(bool isOpen)
		{
			// The sound plays at the owner's transform, so it is skipped when there is no owner.
			if( owner != null ) {
				AudioClip se = isOpen? openSE : closeSE;
				if( se != null ) {
					StartCoroutine(CommonHelper.audioSEPlayOneShot(se, owner.transform));
				}
			}
		}

		void Awake()
		{
			_instance = this;
			// The template stays hidden; each clone is made visible in `createShopItem`.
			itemTemplate.SetActive(false);
		}

		void Start()
		{
		}

		public void updateGoldAndPrice()
		{
			updateGold();
			updatePrice();
		}

		//プレイヤーが持っているゴールドを表示
		void updateGold()
		{
			long gold = PlayerController.instance.stats.gold.read();
			goldText.text = gold.ToString("#,0");
		}

		void updatePrice()
		{
			Universe.PlayerClass playerClass= PlayerController.instance.playerClass;
			// Goes by index through both lists. Rows whose item ID is not in the library are
			// skipped; their `_uiItemList` entry is null.
			for( int i = 0 ; i < _itemList.Count ; i++ ) {
				string	itemID = _itemList[i].itemID;
				if( ItemLiblary.instance.items.ContainsKey(itemID) ) {
					ItemStatsDataSetClassSet itemClassSet = ItemLiblary.instance.items[itemID];
					ItemStatsDataSet itemStats = itemClassSet.getItemStats(playerClass);
					setItemValue( _uiItemList[i], itemStats);
				}
			}
		}

//アイテム生成

		void createShopItems(ShopRequestDataSet shopParams)
		{
			nameText.text = shopParams.shopName;
			Universe.PlayerClass playerClass= PlayerController.instance.playerClass;

			_itemList = ItemLiblary.instance.getShopItems(shopParams);

			_uiItemList.Clear();
			for( int i = 0 ; i < _itemList.Count ; i++ ) {
				GameObject	inst = null;
				string	itemID = _itemList[i].itemID;
				if( ItemLiblary.instance.items.ContainsKey(itemID) ) {
					ItemStatsDataSetClassSet itemClassSet = ItemLiblary.instance.items[itemID];
					ItemStatsDataSet itemStats = itemClassSet.getItemStats(playerClass);
					inst = createShopItem(itemID, itemStats);
				} else {
					Debug.LogWarning("UIShopPanelController : Shop ItemID not found : " + itemID);
				}
				// A null is added for an unknown ID so the two lists stay aligned by index.
				_uiItemList.Add(inst);
			}

		}
		GameObject createShopItem(string itemID, ItemStatsDataSet itemStats)
		{
			// The clone goes under the template's parent, next to the template, and keeps its
			// local layout (`false`).
			GameObject			inst = Instantiate(itemTemplate, itemTemplate.transform.parent, false);
			setItemDispDatas(inst, itemStats);
			addButtonListener(itemID, inst);
			inst.SetActive(true);
			return inst;
		}

		void addButtonListener(string itemID, GameObject inst)
		{
			Button		btn = inst.GetComponent<Button>();
			// The lambda captures this row's `itemID`, so each button reports its own item.
			btn.onClick.AddListener(() => onTouchItem(itemID));
		}

		//作成した品物データの表示
		void setItemDispDatas(GameObject item, ItemStatsDataSet itemStats)
		{
			setItemIcon(item, itemStats.iconName);
			setItemValue(item, itemStats);
		}

		void setItemValue(GameObject item, ItemStatsDataSet itemStats)
		{
			//購入の場合はこっち
			long	gold = PlayerController.instance.stats.gold.read();
			// Children are matched by lowercase name. Only "name" and "price" Texts are filled in.
			Text[] valueTexts = item.GetComponentsInChildren<Text>();
			foreach(Text t in valueTexts) {
				switch( t.name.ToLower() ) {
				case "name":
					ItemLiblary.setItemDispName(t, itemStats);
					break;
				case "price":
					// The price is `sellPrice` × `priceMultiplier`, for example 120 × 3 = 360.
					// With 300 gold the price is above gold, so it shows in `highPriceColor`.
					int price = itemStats.sellPrice * itemStats.priceMultiplier;
					t.text = price.ToString();
					t.color = price>gold ? highPriceColor : priceColor;
					break;
				}
			}
		}

		/// <summary>
		/// Only the first Image named "icon" loads, asynchronously, through a coroutine on this
		/// panel.
		/// </summary>
		void setItemIcon(GameObject item, string iconName)
		{
			Image[] valueImages = item.GetComponentsInChildren<Image>();
			foreach(Image image in valueImages) {
				if( image.name.ToLower() == "icon" ) {
					StartCoroutine(UIRoot.loadItemIcon(iconName, image));
					break;
				}
			}
		}

		public void visiblePanel(bool isVisible)
		{
			CanvasGroup cg = GetComponent<CanvasGroup>();
			CommonHelper.setEnableCanvasGroup(cg, isVisible);
			_isOpen = isVisible;
		}

		//一つ目の品物を削除。
		void removeItem(string itemID)
		{
			// Removes only the first match, at the same index in both lists, so a second copy of
			// that item stays listed.
			for( int i = 0; i < _itemList.Count; i++ ) {
				if( _itemList[i].itemID == itemID ) {
					GameObject	target = _uiItemList[i];
					_uiItemList.RemoveAt(i);
					Destroy(target);
					_itemList.RemoveAt(i);
					break;
				}
			}
		}

		int getItemIndex(string itemID)
		{
			int		hit = -1;
			for( int i = 0 ; i < _itemList.Count ; i++ ) {
				if( _itemList[i].itemID == itemID ) {
					hit = i;
					break;
				}
			}
			return hit;
		}

		int getItemPrice(string itemID)
		{
			// -1 means the item is not in `_itemList`. The price comes from the shop's own price
			// data, not from the item stats used for display.
			int	hitPrice = -1;
			//同じitemIDの値段がかぶっても問題なさそう。
			int hit = getItemIndex(itemID);
			if( hit >= 0 ) {
				hitPrice = _itemList[hit].sellPrice * _itemList[hit].priceMultiplier;
			}
			return hitPrice;
		}

		bool checkPrice(string itemID, long gold)
		{
			int itemPrice = getItemPrice(itemID);
			// An unknown item (-1) can never be bought. Gold equal to the price is enough.
			return (itemPrice >= 0) && (gold >= itemPrice);
		}

		bool checkPlayerGold(string itemID)
		{
			return checkPrice(itemID, PlayerController.instance.stats.gold.read());
		}

		public bool checkCanBuy(string itemID)
		{
			return checkPlayerGold(itemID);
		}

		/// <summary>
		/// Needs `owner` to be non-null. The price is subtracted from gold before the item is
		/// removed; then the gold text is refreshed. Row price colors are not updated here.
		/// </summary>
		public void doBuyShopItem(string itemID)
		{
			//データ入れ込みにも使用
			int itemPrice = getItemPrice(itemID);
			CharacterRecordData.doIncPlayerRecordBuyItems();
			CharacterRecordData.doAddPlayerRecordBuyGold(itemPrice);
			PlayerController.instance.stats.gold.sub(itemPrice);

			if(!owner.isInfinitySupply) {
				removeItem(itemID);
			}
			updateGold();
		}

		void onTouchItem(string itemID)
		{
			// An index of 0 or more from `getEmptySlotIndex` means the inventory has a free slot.
			bool	isEmptySlot = UIInventoryController.getEmptySlotIndex()>=0;
			bool	isGoldEnough = checkPlayerGold(itemID);

			UIItemInfoPanelController.instance.open(itemID, ItemInfoRequestOwer.Shop, isEmptySlot && isGoldEnough);
		}
	}
}
