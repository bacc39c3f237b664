/*
 * Maps item IDs to FlagController flag indices so that lasting buffs can be recorded as flags and
 * reapplied from them. init must run before the other methods, because it stores the item library
 * and builds the lookup from buffItemsFlags. checkLastingBuffItem reports an item's first flag
 * that is not yet set. doAddBuffByFlag goes through every configured flag and calls addBuff for
 * each one that is set.
 */
using SyvoNo.Triglav;
using SyvoNo.Triglav.Utility;
using System.Collections.Generic;

namespace SyvoNo.Triglav
{
    [System.Serializable]
    public class LastingBuffBase
    {
        public BuffItemFlagIndexisDataSet[] buffItemsFlags;


        Dictionary<string,int[]> _itemIDToFlagIndex;
        ItemLiblary _itemLib;


        public LastingBuffBase()
        {
        }

        public void init(ItemLiblary itemLiblary)
        {
            _itemLib = itemLiblary;

            _itemIDToFlagIndex = new Dictionary<string, int[]>();
            for (int i = 0; i < buffItemsFlags.Length; i++)
            {
                // Dictionary.Add throws on a repeated key, so each itemID may appear only once in
                // buffItemsFlags.
                _itemIDToFlagIndex.Add(buffItemsFlags[i].itemID, buffItemsFlags[i].flagIndexis);
            }
        }

        public int checkLastingBuffItem(string itemID)
        {
            // Stays -1 when the item is unknown or all of its flags are already set.
            int result = -1;
            if (_itemIDToFlagIndex.ContainsKey(itemID))
            {
                for (int i = 0; i < _itemIDToFlagIndex[itemID].Length; i++)
                {
                    // Example: flags {5, 6} with 5 set and 6 clear returns 6, the next free slot
                    // for this item.
                    if (!FlagController.CheckFlag(_itemIDToFlagIndex[itemID][i]))
                    {
                        result = _itemIDToFlagIndex[itemID][i];
                        break;
                    }
                }
            }

            return result;
        }

        public void doAddBuffByFlag(PlayerController pc)
        {
            for (int i = 0; i < buffItemsFlags.Length; i++)
            {
                for (int j = 0; j < buffItemsFlags[i].flagIndexis.Length; j++)
                {
                    // An item with two set flags gets addBuff twice, so each set flag adds one
                    // application of the buff.
                    if (FlagController.CheckFlag(buffItemsFlags[i].flagIndexis[j]))
                    {
                        addBuff(pc, buffItemsFlags[i].itemID);
                    }
                }
            }
        }
        public void addBuff(PlayerController pc, string itemID)
        {
            ItemStatsDataSet itemStat = _itemLib.items[itemID].getItemStats(pc.playerClass);
            // If the item has no stats for this player class, no buff is added.
            if (itemStat != null)
            {
                ItemController.addLastingBuff(pc.stats, itemStat);
            }
        }

        [System.Serializable]
        public struct BuffItemDataSet
        {
            public int flagIndex;
            public string itemID;
        }

        [System.Serializable]
        public struct BuffItemFlagIndexisDataSet
        {
            public int[] flagIndexis;
            public string itemID;
        }
    }
}
