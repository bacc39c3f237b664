/*
 * Represents one stored item by its ID and type, defines how storage lists sort, and converts them
 * to and from a JSON array of item ID strings. Sorting groups entries by type priority and then
 * orders them by itemID using string.CompareTo. listConvertToJson writes out only the IDs.
 * jsonToItemList refills a list the caller passes in, keeping only IDs found in the item
 * dictionary and typing each one from the stats for the given player class.
 */
using SyvoNo.Triglav.Utility;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace SyvoNo.Triglav
{
    [System.Serializable]
    public class StorageDataSet : System.IComparable<StorageDataSet>
    {
        public string itemID;
        public ItemType itemType;

        public StorageDataSet()
        {
        }
        public StorageDataSet(string itemID)
        {
            this.itemID = itemID;
            // Needs PlayerController.instance and ItemLiblary.instance to be set. An itemID
            // missing from the library leaves itemType at its default.
            autoSetItemType();
        }
        public StorageDataSet(string itemID, ItemType itemType)
        {
            this.itemID = itemID;
            this.itemType = itemType;
        }

        public void autoSetItemType()
        {
            Universe.PlayerClass pcClass = PlayerController.instance.playerClass;
            var items = ItemLiblary.instance.items;
            if (items.ContainsKey(itemID))
            {
                ItemStatsDataSet itemStat = items[itemID].getItemStats(pcClass);
                itemType = itemStat.itemType;
            }
        }
        public int CompareTo(StorageDataSet other)
        {
            if (other == null)
            {
                // このオブジェクトはnullよりすぐ後に来る
                return 1;
            }

            if (itemType == other.itemType)
            {
                // string.CompareTo is culture-sensitive, and a null itemID throws here.
                return itemID.CompareTo(other.itemID);
            }
            return ItemLiblary.getItemSortPriority(itemType)-ItemLiblary.getItemSortPriority(other.itemType);
        }

        public static string listConvertToJson(List<StorageDataSet> list)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append('[');
            foreach (var item in list)
            {
                // Entries with a null or empty ID are left out. Each written ID is followed by a
                // comma, so two items produce ["a","b",].
                if (!string.IsNullOrEmpty(item.itemID))
                {
                    builder.Append('"');
                    builder.Append(item.itemID);
                    builder.Append('"');
                    builder.Append(',');
                }
            }
            builder.Append(']');
            return builder.ToString();
        }
        public static void jsonToItemList(string json, Dictionary<string, ItemStatsDataSetClassSet> items, Universe.PlayerClass pcClass, List<StorageDataSet> list)
        {
            // Clearing first makes the result replace the list's contents rather than append to
            // them.
            if (list.Count > 0)
            {
                list.Clear();
            }
            string[] stringArray = JsonConvert.DeserializeObject<string[]>(json);
            foreach (var item in stringArray)
            {
                // IDs the dictionary does not know are skipped silently, so they vanish from the
                // rebuilt list.
                if (items.ContainsKey(item))
                {
                    ItemStatsDataSet itemStat = items[item].getItemStats(pcClass);
                    list.Add(new StorageDataSet(item, itemStat.itemType));
                }
            }
        }
    }
}
