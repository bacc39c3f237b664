using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// The player character: its stats, class, lasting buffs and record, and its save.
	/// </summary>
	public class PlayerController : MonoBehaviour
	{
		/// <summary>
		/// Settings from the option panel.
		/// </summary>
		public static bool isAutoHeal;
		public static bool isAutoTarget;

		public CommonStats stats = new CommonStats();
		public Universe.PlayerClass playerClass;
		public LastingBuffBase lastingBuff = new LastingBuffBase() { buffItemsFlags = new LastingBuffBase.BuffItemFlagIndexisDataSet[0] };

		CharacterRecordData record = new CharacterRecordData();
		/// <summary>
		/// The floor last stood on; kept while the scene is not a floor.
		/// </summary>
		int floor;

		static PlayerController _instance;
		public static PlayerController instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void Start()
		{
			// With a SystemRoot the character starts from its save (SystemRoot calls startCharacter),
			// after its flags are loaded.
			if(SystemRoot.instance == null) {
				init();
			}
		}

		void FixedUpdate()
		{
			stats.playTime += Time.fixedDeltaTime;
			UIPlayerLifeBarController.quantity = stats.vitality.getCharge();
		}

		void init()
		{
			stats.init(gameObject, playerClass);
			lastingBuff.init(ItemLiblary.instance);
			lastingBuff.doAddBuffByFlag(this);
			UIStatsPanelController.stats = stats;
		}

		/// <summary>
		/// Starts the character as saved: class, name, floor, play time, experience, gold, kills,
		/// record and inventory. The save's flags must be in FlagController already, since the
		/// lasting buffs are read from them.
		/// </summary>
		public void startCharacter(CharacterSaveData data)
		{
			playerClass = data.playerClass;
			init();
			stats.dispName = data.name;
			stats.playTime = data.playTime;
			stats.experience.add(data.experience);
			stats.gold.add(data.gold);
			stats.kill.add(data.kill);
			floor = data.floor;
			record = data.record;
			foreach(string itemID in data.items) {
				UIInventoryController.addItem(itemID);
			}
		}

		/// <summary>
		/// The character's record, or null without a player.
		/// </summary>
		public static CharacterRecordData getRecord()
		{
			if(_instance == null) {
				return null;
			}
			return _instance.record;
		}

		/// <summary>
		/// Seconds until the special is charged again: the uncharged part of its interval
		/// (special.mathTotal() is the interval in seconds).
		/// </summary>
		public static float mathSpecialTime(CommonStats stats)
		{
			return (1.0f - stats.special.getCharge()) * stats.special.mathTotal();
		}

		/// <summary>
		/// There is no target selection here, so there is nothing to let go of.
		/// </summary>
		public void unselectTarget()
		{
		}

		/// <summary>
		/// A save of the character as it is now.
		/// </summary>
		public CharacterSaveData getUpdatedSaveData()
		{
			FloorNameDataSet floorName;
			if(FloorNameDefine.names.TryGetValue(SceneManager.GetActiveScene().name, out floorName)) {
				floor = floorName.floor;
			}

			List<string> items = new List<string>();
			foreach(ItemController item in UIInventoryController.instance.slotItems) {
				if(item != null) {
					items.Add(item.itemID);
				}
			}

			CharacterSaveData data = new CharacterSaveData();
			data.name = stats.dispName;
			data.playerClass = playerClass;
			data.floor = floor;
			data.playTime = stats.playTime;
			data.experience = stats.experience.read();
			data.gold = stats.gold.read();
			data.kill = stats.kill.read();
			data.flags = (ushort[])FlagController.flags.Clone();
			data.items = items.ToArray();
			data.record = record;
			return data;
		}
	}
}
