using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// Every item's data, read in Awake from the item data file in Resources (JSON: item id to its
	/// ItemStatsDataSetClassSet).
	/// </summary>
	public class ItemLiblary : MonoBehaviour
	{
		public const string itemDataName = "ItemData";
		public const string picturePath = "Items/Pictures/";

		public Dictionary<string, ItemStatsDataSetClassSet> items = new Dictionary<string, ItemStatsDataSetClassSet>();

		/// <summary>
		/// The items' pictures by picture name.
		/// </summary>
		public static Dictionary<string, Sprite> pictures = new Dictionary<string, Sprite>();

		/// <summary>
		/// Display order of the item kinds: an item sorts by the first of its bits found here.
		/// </summary>
		static readonly ItemType[] sortOrder = new ItemType[] {
			ItemType.Sword,
			ItemType.Axe,
			ItemType.Dagger,
			ItemType.Shield,
			ItemType.Helm,
			ItemType.Armor,
			ItemType.Mantle,
			ItemType.Gloves,
			ItemType.Boots,
			ItemType.Ring,
			ItemType.Puppet,
			ItemType.Potion,
			ItemType.Freshy,
			ItemType.Other,
			ItemType.Nosave,
			ItemType.Reserved,
		};

		static ItemLiblary _instance;
		public static ItemLiblary instance {
			get {
				return _instance;
			}
		}

		void Awake()
		{
			_instance = this;
			init();
		}

		void init()
		{
			TextAsset data = Resources.Load<TextAsset>(itemDataName);
			items = JsonConvert.DeserializeObject<Dictionary<string, ItemStatsDataSetClassSet>>(data.text);

			pictures = new Dictionary<string, Sprite>();
			foreach(KeyValuePair<string, ItemStatsDataSetClassSet> pair in items) {
				ItemStatsDataSet[] sets = new ItemStatsDataSet[] { pair.Value.common, pair.Value.sword, pair.Value.axe, pair.Value.dagger };
				foreach(ItemStatsDataSet set in sets) {
					if(set != null) {
						set.id = pair.Key;
						loadPicture(set.picture);
					}
				}
			}
		}

		static void loadPicture(string pictureName)
		{
			if(!string.IsNullOrEmpty(pictureName) && !pictures.ContainsKey(pictureName)) {
				Sprite sprite = Resources.Load<Sprite>(picturePath + pictureName);
				if(sprite != null) {
					pictures.Add(pictureName, sprite);
				}
			}
		}

		/// <summary>
		/// The player's class; Sword while there is no player.
		/// </summary>
		static Universe.PlayerClass currentPlayerClass {
			get {
				return (PlayerController.instance != null ? PlayerController.instance.playerClass : Universe.PlayerClass.Sword);
			}
		}

		/// <summary>
		/// The item's data for the player's class; null for an unknown id.
		/// </summary>
		public ItemStatsDataSet getItemStats(string itemID)
		{
			ItemStatsDataSetClassSet classSet;
			if(string.IsNullOrEmpty(itemID) || !items.TryGetValue(itemID, out classSet)) {
				return null;
			}
			return classSet.getItemStats(currentPlayerClass);
		}

		/// <summary>
		/// Sort key of an item kind: smaller comes first.
		/// </summary>
		public static int getItemSortPriority(ItemType itemType)
		{
			for(int i = 0; i < sortOrder.Length; i++) {
				if(CommonHelper.checkItemType(itemType, sortOrder[i])) {
					return i;
				}
			}
			return sortOrder.Length;
		}

		/// <summary>
		/// Writes the item's name in the current language (Japanese name when there is one).
		/// </summary>
		public static void setItemDispName(Text text, ItemStatsDataSet itemStats)
		{
			string dispName;
			switch(Universe.Language) {
				case SystemLanguage.Japanese: {
					dispName = (!string.IsNullOrEmpty(itemStats.dispName_jp) ? itemStats.dispName_jp : itemStats.dispName);
					break;
				}
				default: {
					dispName = itemStats.dispName;
					break;
				}
			}
			text.text = dispName;
		}

		/// <summary>
		/// Whether the item may not go into the storage (NoStorage bit); an unknown item may not.
		/// </summary>
		public static bool checkCantStorageUpload(string itemID, Universe.PlayerClass playerClass)
		{
			ItemStatsDataSetClassSet classSet;
			if(string.IsNullOrEmpty(itemID) || !_instance.items.TryGetValue(itemID, out classSet)) {
				return true;
			}
			ItemStatsDataSet itemStats = classSet.getItemStats(playerClass);
			return itemStats == null || CommonHelper.checkItemType(itemStats.itemType, ItemType.NoStorage);
		}

		/// <summary>
		/// The shop's stock, sorted: every necessary item, and up to shopParams.itemCount items picked
		/// at random among the marketing ones whose rank is in the shop's range.
		/// </summary>
		public List<ShopPriceDataSet> getShopItems(ShopRequestDataSet shopParams)
		{
			Universe.PlayerClass pcClass = currentPlayerClass;
			List<ShopPriceDataSet> stock = new List<ShopPriceDataSet>();
			List<ShopPriceDataSet> ranked = new List<ShopPriceDataSet>();
			foreach(KeyValuePair<string, ItemStatsDataSetClassSet> pair in items) {
				ItemStatsDataSet itemStats = pair.Value.getItemStats(pcClass);
				if(itemStats == null) {
					continue;
				}
				ShopPriceDataSet price = new ShopPriceDataSet(itemStats.marketing, itemStats.necessary, pair.Key, itemStats.dispName, itemStats.itemType, itemStats.sellPrice, itemStats.priceMultiplier, itemStats.rank);
				if(itemStats.necessary) {
					stock.Add(price);
				} else if(itemStats.marketing && itemStats.rank >= shopParams.rankMin && itemStats.rank <= shopParams.rankMax) {
					ranked.Add(price);
				}
			}

			for(int i = 0; i < shopParams.itemCount && ranked.Count > 0; i++) {
				int pick = Random.Range(0, ranked.Count);
				stock.Add(ranked[pick]);
				ranked.RemoveAt(pick);
			}

			stock.Sort();
			return stock;
		}
	}
}
