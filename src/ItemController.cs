using System;
using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// An item held in an inventory slot; lives on a child object that the inventory makes when the
	/// item comes in and destroys when it goes.
	/// </summary>
	public class ItemController : MonoBehaviour
	{
		public string itemID = string.Empty;
		/// <summary>
		/// A locked item cannot be sold.
		/// </summary>
		public bool isLock = false;

		/// <summary>
		/// Raised once the item has left its slot (the slot is already empty then).
		/// </summary>
		public event Action m_onUnload;

		public void doUnload()
		{
			if(m_onUnload != null) {
				m_onUnload();
			}
		}

		/// <summary>
		/// Adds the item's lasting buffs (sa_strength, sa_defense, sa_dexterity, sa_vitality) to the
		/// stats for good.
		/// </summary>
		public static void addLastingBuff(CommonStats stats, ItemStatsDataSet itemStats)
		{
			stats.strength.addBaseAdd(itemStats.sa_strength);
			stats.defense.addBaseAdd(itemStats.sa_defense);
			stats.dexterity.addBaseAdd(itemStats.sa_dexterity);
			stats.vitality.addBaseAdd(itemStats.sa_vitality);
		}
	}
}
