/*
 * Holds one shop entry's sale flags and pricing, and defines its sort order. Entries of different
 * ItemType are ordered by ItemLiblary.getItemSortPriority. Entries of the same type are ordered by
 * effective price, sellPrice times priceMultiplier, from lowest to highest.
 */
using SyvoNo.Triglav.Utility;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav
{
    public class ShopPriceDataSet : IComparable<ShopPriceDataSet>
    {
        public bool marketing;
        public bool necessary;
        public string itemID;
        public string dispName;
        public ItemType itemType;
        public int sellPrice;
        public int priceMultiplier;
        public int rank;


        public ShopPriceDataSet(bool marketing, bool necessary, string itemID, string dispName, ItemType itemType, int sellPrice, int priceMultiplier, int rank)
        {
            this.marketing = marketing;
            this.necessary = necessary;
            this.itemID = itemID;
            this.dispName = dispName;
            this.itemType = itemType;
            this.sellPrice = sellPrice;
            this.priceMultiplier = priceMultiplier;
            this.rank = rank;
        }

        public int CompareTo(ShopPriceDataSet other)
        {
            if (other == null)
            {
                // このオブジェクトはnullよりすぐ後に来る
                return 1;
            }

            if (itemType == other.itemType)
            {
                // Example: 100×2 = 200 against 150×1 = 150 gives 50, so this entry sorts after the
                // other. Very large products can overflow int and flip the sign.
                return (sellPrice * priceMultiplier) - (other.sellPrice * other.priceMultiplier);
            }
            return ItemLiblary.getItemSortPriority(itemType) - ItemLiblary.getItemSortPriority(other.itemType);
        }
    }
}
