namespace SyvoNo.Triglav
{
	/// <summary>
	/// One item's data for one class, as read from the item data file.
	/// </summary>
	[System.Serializable]
	public class ItemStatsDataSet
	{
		/// <summary>
		/// The item's id; the library sets it from the key the item is listed under.
		/// </summary>
		public string id = string.Empty;
		public ItemType itemType = ItemType.Other;
		public string iconName = string.Empty;
		public string dispName = string.Empty;
		public string dispName_jp = string.Empty;
		public ItemQuality colorOverride = ItemQuality.Default;
		/// <summary>
		/// The item whose class-independent data the parameters are compared with.
		/// </summary>
		public string baseItemID = string.Empty;
		public string picture = string.Empty;

		// Trade
		public int sellPrice;
		/// <summary>
		/// A shop sells the item at sellPrice times this.
		/// </summary>
		public int priceMultiplier = 1;
		/// <summary>
		/// Sold in shops whose rank range holds rank.
		/// </summary>
		public bool marketing;
		/// <summary>
		/// Always in every shop's stock.
		/// </summary>
		public bool necessary;
		public int rank;

		public float duration;

		public int damageLow;
		public int damageHigh;

		public float attackTime;
		public float attackTime_killOn;
		public int attackTime_killOn_killMax;
		public float attackTime_expOn;
		public int attackTime_expOn_expMax;

		public float range;
		public float range_killOn;
		public int range_killOn_killMax;
		public float range_expOn;
		public int range_expOn_expMax;

		public int strength;
		public int strength_killOn;
		public int strength_killOn_killMax;
		public int strength_expOn;
		public int strength_expOn_expMax;

		public int defense;
		public int defense_killOn;
		public int defense_killOn_killMax;
		public int defense_expOn;
		public int defense_expOn_expMax;

		public int dexterity;
		public int dexterity_killOn;
		public int dexterity_killOn_killMax;
		public int dexterity_expOn;
		public int dexterity_expOn_expMax;

		public int vitality;
		public int vitality_killOn;
		public int vitality_killOn_killMax;
		public int vitality_expOn;
		public int vitality_expOn_expMax;

		public float speed;
		public float speed_killOn;
		public int speed_killOn_killMax;
		public float speed_expOn;
		public int speed_expOn_expMax;

		public float special;
		public float special_killOn;
		public int special_killOn_killMax;
		public float special_expOn;
		public int special_expOn_expMax;

		public float reflect;
		public float leech;

		// Given once when the item is used
		public float sa_vitality_charge;
		public int sa_experience;
		public int sa_gold;
		// Lasting buffs, added to the stats for good
		public float sa_strength;
		public float sa_defense;
		public float sa_dexterity;
		public float sa_vitality;

		public string description_en = string.Empty;
		public string description_fr = string.Empty;
		public string description_de = string.Empty;
		public string description_jp = string.Empty;
		public string description_cn = string.Empty;
		public string description_sp = string.Empty;
		public string description_ru = string.Empty;
	}
}
