namespace SyvoNo.Triglav
{
	/// <summary>
	/// A character's save: what PlayerController.getUpdatedSaveData takes from the live game and
	/// the character's start gives back to it.
	/// </summary>
	[System.Serializable]
	public class CharacterSaveData
	{
		/// <summary>
		/// Words of the character's flags (FlagController.flags).
		/// </summary>
		public const int flagWordCount = 64;

		/// <summary>
		/// The character's name, which is also its save's key.
		/// </summary>
		public string name = string.Empty;
		public Universe.PlayerClass playerClass;
		public int floor;
		/// <summary>
		/// Seconds played.
		/// </summary>
		public float playTime;
		public long experience;
		public long gold;
		public long kill;
		public ushort[] flags = new ushort[flagWordCount];
		/// <summary>
		/// Ids of the inventory's items in slot order.
		/// </summary>
		public string[] items = new string[0];
		public CharacterRecordData record = new CharacterRecordData();
	}

	/// <summary>
	/// A saved character as SaveDataSet.characters lists it.
	/// </summary>
	[System.Serializable]
	public class CharacterSummary
	{
		public string name = string.Empty;
		public Universe.PlayerClass playerClass;
		public int floor;
		public float playTime;

		public CharacterSummary()
		{
		}
		public CharacterSummary(CharacterSaveData data)
		{
			name = data.name;
			playerClass = data.playerClass;
			floor = data.floor;
			playTime = data.playTime;
		}
	}

	/// <summary>
	/// A character's achievements, shown by the record panel.
	/// </summary>
	[System.Serializable]
	public class CharacterRecordData
	{
		/// <summary>
		/// Seconds played when the top floor was reached; 0 until then.
		/// </summary>
		public float onTopOfTriglavTime;
		public long onTopOfTriglavKills;
		public bool nomissClear;

		public long totalGold;
		public int buyItems;
		public long buyGold;
		public int sellItems;
		public long sellGold;

		public int pickUpItems;
		public int pickUpRareItems;
		public int pickUpArtifactItems;

		public int usePuppet;
		public int usePotion;
		public int usePoison;
		public int useNostrum;
		public int useElixir;
		public int useGiogan;
		public int useNectar;
		public int useHydrabrew;

		public int banana;
		public int bananaEat;
		public int bananaTrade;
		public int rottenBanana;
		public int gamble;
		public int craftRing;
		public int craftHelm;

		public int specialAttacks;

		public int mimicKills;
		public int arenaClear;
		public int mirrorClear;
		public int lastBossKill;
		public int kaiseiKills;
		public int fatmanUltraKill;
		public int syenKill;
		public int lunaticKills;

		public int item_SplendidSword;
		public int item_SplendidAxe;
		public int item_SplendidDagger;
		public int item_SplendidArmor;
		public int item_SplendidRing;
		public int item_GrandMonkeys;
		public int item_MartialMonkeys;
		public int item_ProudMonkeys;
		public int item_BraveMonkeys;
		public int item_CunningMonkeys;
		public int item_GraceMonkeys;
		public int item_ButterKnife;
		public int item_BusStop;
		public int item_WokWithAnEgg;
		public int item_UsedHighSocks;
		public int item_KitchenPotHolder;
		public int item_DivingGear;
		public int item_ChickenHead;
		public int item_SilkDrawers;

		//----------------------------------------------------------
		// Shop counts on the player's record

		public static void doIncPlayerRecordBuyItems()
		{
			PlayerController.getRecord().buyItems++;
		}
		public static void doAddPlayerRecordBuyGold(int gold)
		{
			PlayerController.getRecord().buyGold += gold;
		}
		public static void doIncPlayerRecordSellItems()
		{
			PlayerController.getRecord().sellItems++;
		}
		public static void doAddPlayerRecordSellGold(int gold)
		{
			PlayerController.getRecord().sellGold += gold;
		}
	}
}
