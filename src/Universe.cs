using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// The game's lasting settings that outlive a character: the language in use and the storage
	/// chest's slot count.
	/// </summary>
	public class Universe : MonoBehaviour
	{
		public enum PlayerClass
		{
			Sword,
			Axe,
			Dagger,
		}

		/// <summary>
		/// Slots of a new storage chest and the most it can grow to.
		/// </summary>
		public const int storageSlotCountInit = 15;
		public const int storageSlotCountMax = 135;

		/// <summary>
		/// True once the saved language is loaded.
		/// </summary>
		public static bool initialized;

		public SystemLanguage language = SystemLanguage.English;

		static Universe _instance;
		public static Universe instance { get { return _instance; } }

		public static SystemLanguage Language
		{
			get { return _instance.language; }
			set { _instance.language = value; }
		}

		void Awake()
		{
			_instance = this;
			language = Gatekeeper.loadLanguage();
			initialized = true;
		}

		void OnDestroy()
		{
			if(_instance == this) {
				initialized = false;
			}
		}

		public static int getStorageSlotCount()
		{
			return Gatekeeper.loadStorageSlotCount();
		}

		/// <summary>
		/// Adds slots to the storage chest and saves the count; false (nothing added) when the count
		/// would pass storageSlotCountMax.
		/// </summary>
		public static bool doStorageAddSlot(int addSlotCount)
		{
			int nextSlotCount = getStorageSlotCount() + addSlotCount;
			if(nextSlotCount > storageSlotCountMax) {
				return false;
			}
			Gatekeeper.saveStorageSlotCount(nextSlotCount);
			return true;
		}
	}
}
