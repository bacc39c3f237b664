using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// The player's inventory: a fixed row of slots, each empty or holding one item (an
	/// ItemController on a child object of this one).
	/// </summary>
	public class UIInventoryController : MonoBehaviour
	{
		public int slotCount = 8;
		/// <summary>
		/// Optional: one image per slot that shows the slot's item icon.
		/// </summary>
		public Image[] slotIcons;

		/// <summary>
		/// The slots' items; null for an empty slot.
		/// </summary>
		[System.NonSerialized]
		public ItemController[] slotItems;

		int _selectedSlotIndex = -1;
		/// <summary>
		/// The slot the item info panel shows, -1 for none.
		/// </summary>
		public int selectedSlotIndex {
			get {
				return _selectedSlotIndex;
			}
		}

		static UIInventoryController _instance;
		public static UIInventoryController instance {
			get {
				return _instance;
			}
		}

		void Awake()
		{
			_instance = this;
			slotItems = new ItemController[slotCount];
		}

		/// <summary>
		/// Puts the item into the first empty slot; false when the inventory is full or the id is
		/// unknown.
		/// </summary>
		public static bool addItem(string itemID)
		{
			if(ItemLiblary.instance.getItemStats(itemID) == null) {
				return false;
			}
			int index = getEmptySlotIndex();
			if(index < 0) {
				return false;
			}
			GameObject itemObject = new GameObject(itemID);
			itemObject.transform.SetParent(_instance.transform, false);
			ItemController item = itemObject.AddComponent<ItemController>();
			item.itemID = itemID;
			_instance.slotItems[index] = item;
			_instance.drawSlot(index);
			return true;
		}

		/// <summary>
		/// Empties the slot; the item's m_onUnload is raised once the slot is empty.
		/// </summary>
		public static void removeItem(int index)
		{
			ItemController item = _instance.slotItems[index];
			if(item == null) {
				return;
			}
			_instance.slotItems[index] = null;
			_instance.drawSlot(index);
			Destroy(item.gameObject);
			item.doUnload();
		}

		/// <summary>
		/// When every listed item is held (a name listed twice needs two of them), removes them all
		/// and returns true; otherwise removes nothing.
		/// </summary>
		public static bool removeItems(ItemRemoveDataSet[] removeItems)
		{
			List<int> indexes = new List<int>();
			if(removeItems != null) {
				foreach(ItemRemoveDataSet removeItem in removeItems) {
					int index = findItem(removeItem.itemName, indexes);
					if(index < 0) {
						return false;
					}
					indexes.Add(index);
				}
			}
			foreach(int index in indexes) {
				removeItem(index);
			}
			return true;
		}

		/// <summary>
		/// True when every item of andItems is held (a name listed twice needs two of them) and at
		/// least one of orItems is; a null or empty group is no condition.
		/// </summary>
		public static bool checkItems(ItemCheckDataSet[] orItems, ItemCheckDataSet[] andItems)
		{
			if(andItems != null) {
				List<int> indexes = new List<int>();
				foreach(ItemCheckDataSet andItem in andItems) {
					int index = findItem(andItem.itemName, indexes);
					if(index < 0) {
						return false;
					}
					indexes.Add(index);
				}
			}
			if(orItems != null && orItems.Length > 0) {
				foreach(ItemCheckDataSet orItem in orItems) {
					if(getItemByName(orItem.itemName) >= 0) {
						return true;
					}
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The first slot holding the item, or -1.
		/// </summary>
		public static int getItemByName(string itemID)
		{
			return findItem(itemID, null);
		}

		/// <summary>
		/// The first slot holding the item and not among the excluded ones, or -1.
		/// </summary>
		static int findItem(string itemID, List<int> excludeIndexes)
		{
			ItemController[] slotItems = _instance.slotItems;
			for(int i = 0; i < slotItems.Length; i++) {
				if(slotItems[i] != null && slotItems[i].itemID == itemID && (excludeIndexes == null || !excludeIndexes.Contains(i))) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The first empty slot, or -1 when the inventory is full.
		/// </summary>
		public static int getEmptySlotIndex()
		{
			ItemController[] slotItems = _instance.slotItems;
			for(int i = 0; i < slotItems.Length; i++) {
				if(slotItems[i] == null) {
					return i;
				}
			}
			return -1;
		}

		public static ItemController getSlot(int index)
		{
			return _instance.slotItems[index];
		}

		/// <summary>
		/// Swaps the slot with the next one (isForward) or the previous one, and returns the item's
		/// new slot; at either end the item stays.
		/// </summary>
		public static int moveSlotItem(int index, bool isForward)
		{
			ItemController[] slotItems = _instance.slotItems;
			int target = index + (isForward ? 1 : -1);
			if(target < 0 || target >= slotItems.Length) {
				return index;
			}
			ItemController item = slotItems[index];
			slotItems[index] = slotItems[target];
			slotItems[target] = item;
			if(_instance._selectedSlotIndex == index) {
				_instance._selectedSlotIndex = target;
			}
			_instance.drawSlot(index);
			_instance.drawSlot(target);
			return target;
		}

		/// <summary>
		/// What the slot's item sells for; -1 when it cannot be sold (empty or locked slot).
		/// </summary>
		public static int getSellPrice(int index)
		{
			ItemController item = _instance.slotItems[index];
			if(item == null || item.isLock) {
				return -1;
			}
			ItemStatsDataSet itemStats = ItemLiblary.instance.getItemStats(item.itemID);
			if(itemStats == null) {
				return -1;
			}
			return itemStats.sellPrice;
		}

		/// <summary>
		/// Selects the slot, or with isSelect false drops the selection when it is that slot.
		/// </summary>
		public static void selectInventorySlot(int index, bool isSelect)
		{
			// The item info panel may wake and close before the inventory wakes.
			if(_instance == null) {
				return;
			}
			if(isSelect) {
				_instance._selectedSlotIndex = index;
			} else if(_instance._selectedSlotIndex == index) {
				_instance._selectedSlotIndex = -1;
			}
		}

		public static void unselectInventorySlot()
		{
			// The item info panel may wake and close before the inventory wakes.
			if(_instance == null) {
				return;
			}
			_instance._selectedSlotIndex = -1;
		}

		/// <summary>
		/// Removes the items used up by a death: every Puppet, the scapegoat that paid for the revival.
		/// </summary>
		public static void removeAllUsingItems()
		{
			ItemController[] slotItems = _instance.slotItems;
			for(int i = 0; i < slotItems.Length; i++) {
				if(slotItems[i] != null) {
					ItemStatsDataSet itemStats = ItemLiblary.instance.getItemStats(slotItems[i].itemID);
					if(itemStats != null && CommonHelper.checkItemType(itemStats.itemType, ItemType.Puppet)) {
						removeItem(i);
					}
				}
			}
		}

		/// <summary>
		/// Called by a slot's button: shows the slot's item in the item info panel, for selling while
		/// the shop is open and for storing while the storage is.
		/// </summary>
		public void onSlotClick(int index)
		{
			ItemController item = slotItems[index];
			if(item == null) {
				return;
			}
			ItemInfoRequestOwer owner = ItemInfoRequestOwer.Inventory;
			if(UIStoragePanelController.instance.isOpen) {
				owner = ItemInfoRequestOwer.ToStorage;
			} else if(UIShopPanelController.instance.isOpen) {
				owner = ItemInfoRequestOwer.Trade;
			}
			UIItemInfoPanelController.instance.open(item.itemID, owner, index, true, item.isLock);
		}

		void drawSlot(int index)
		{
			if(slotIcons == null || index >= slotIcons.Length || slotIcons[index] == null) {
				return;
			}
			Image icon = slotIcons[index];
			ItemController item = slotItems[index];
			ItemStatsDataSet itemStats = (item != null ? ItemLiblary.instance.getItemStats(item.itemID) : null);
			if(itemStats != null) {
				icon.sprite = UIRoot.loadItemIcon(itemStats.iconName);
				icon.color = Color.white;
			} else {
				icon.sprite = null;
				icon.color = Color.clear;
			}
		}
	}
}
