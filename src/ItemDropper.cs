using System;
using System.Collections.Generic;

using UnityEngine;


namespace SyvoNo.Utility
{
	/// <summary>
	/// A weighted item roll. An entry with an empty item id stands for no drop.
	/// </summary>
	[Serializable]
	public class ItemDropper
	{
		[Serializable]
		public class ItemDropDataSet
		{
			public string itemID = string.Empty;
			public int weight;
		}

		public List<ItemDropDataSet> items = new List<ItemDropDataSet>();

		/// <summary>
		/// Returns an item id picked by weight, empty for no drop (or when nothing has weight).
		/// </summary>
		public string doItemRoll()
		{
			int fullWeight = 0;
			foreach ( ItemDropDataSet item in items )
			{
				fullWeight += item.weight;
			}
			if ( fullWeight <= 0 )
			{
				return string.Empty;
			}

			int randomWeight = UnityEngine.Random.Range( 0, fullWeight );
			foreach ( ItemDropDataSet item in items )
			{
				if ( randomWeight < item.weight )
				{
					return item.itemID;
				}
				randomWeight -= item.weight;
			}
			return string.Empty;
		}
	}
}
