using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// Every setting and save goes through here into PlayerPrefs; stored structures are JSON.
	/// A character's save is kept under its name, and SaveDataSet holds the summary of every saved
	/// character.
	/// </summary>
	public static class Gatekeeper
	{
		const string languageKey = "Language";
		const string playerAutoHealKey = "PlayerAutoHeal";
		const string playerAutoTargetKey = "PlayerAutoTarget";
		const string masterVolumeKey = "MasterVolume";
		const string bgmVolumeKey = "BGMVolume";
		const string seVolumeKey = "SEVolume";
		const string userCommonStatusKey = "UserCommonStatus";
		const string storageItemsKey = "StorageItems";
		const string storageSlotCountKey = "StorageSlotCount";
		const string saveDataSetKey = "SaveDataSet";
		const string characterKeyHead = "Character.";

		/// <summary>
		/// Volume defaults in mixer units (dB), the option panel's reset values.
		/// </summary>
		public const float defaultMasterVolume = 0.0f;
		public const float defaultBGMVolume = -10.0f;
		public const float defaultSEVolume = 0.0f;

		//----------------------------------------------------------
		// Settings

		/// <summary>
		/// The device's language until one is chosen.
		/// </summary>
		public static SystemLanguage loadLanguage()
		{
			return (SystemLanguage)PlayerPrefs.GetInt(languageKey, (int)Application.systemLanguage);
		}
		public static void saveLanguage(SystemLanguage language)
		{
			PlayerPrefs.SetInt(languageKey, (int)language);
			PlayerPrefs.Save();
		}

		public static bool loadPlayerAutoHeal()
		{
			return PlayerPrefs.GetInt(playerAutoHealKey, 0) != 0;
		}
		public static void savePlayerAutoHeal(bool isAutoHeal)
		{
			saveBool(playerAutoHealKey, isAutoHeal);
		}

		public static bool loadPlayerAutoTarget()
		{
			return PlayerPrefs.GetInt(playerAutoTargetKey, 0) != 0;
		}
		public static void savePlayerAutoTarget(bool isAutoTarget)
		{
			saveBool(playerAutoTargetKey, isAutoTarget);
		}

		public static float loadMasterVolume()
		{
			return PlayerPrefs.GetFloat(masterVolumeKey, defaultMasterVolume);
		}
		public static void saveMasterVolume(float volume)
		{
			saveFloat(masterVolumeKey, volume);
		}

		public static float loadBGMVolume()
		{
			return PlayerPrefs.GetFloat(bgmVolumeKey, defaultBGMVolume);
		}
		public static void saveBGMVolume(float volume)
		{
			saveFloat(bgmVolumeKey, volume);
		}

		public static float loadSEVolume()
		{
			return PlayerPrefs.GetFloat(seVolumeKey, defaultSEVolume);
		}
		public static void saveSEVolume(float volume)
		{
			saveFloat(seVolumeKey, volume);
		}

		static void saveBool(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
			PlayerPrefs.Save();
		}

		static void saveFloat(string key, float value)
		{
			PlayerPrefs.SetFloat(key, value);
			PlayerPrefs.Save();
		}

		public static UserCommonStatus loadUserCommonStatus()
		{
			return loadJson<UserCommonStatus>(userCommonStatusKey) ?? new UserCommonStatus();
		}
		public static void saveUserCommonStatus(UserCommonStatus status)
		{
			saveJson(userCommonStatusKey, status);
		}

		//----------------------------------------------------------
		// Storage (shared by every character)

		public static int loadStorageSlotCount()
		{
			return PlayerPrefs.GetInt(storageSlotCountKey, Universe.storageSlotCountInit);
		}
		public static void saveStorageSlotCount(int slotCount)
		{
			PlayerPrefs.SetInt(storageSlotCountKey, slotCount);
			PlayerPrefs.Save();
		}

		public static void saveStorageItems(List<StorageDataSet> items)
		{
			PlayerPrefs.SetString(storageItemsKey, StorageDataSet.listConvertToJson(items));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Refills the list with the stored items, typed for the player's class.
		/// </summary>
		public static void loadStorageItems(List<StorageDataSet> items)
		{
			string json = PlayerPrefs.GetString(storageItemsKey, "[]");
			StorageDataSet.jsonToItemList(json, ItemLiblary.instance.items, PlayerController.instance.playerClass, items);
		}

		//----------------------------------------------------------
		// Characters

		static SaveDataSet loadSaveDataSet()
		{
			return loadJson<SaveDataSet>(saveDataSetKey) ?? new SaveDataSet();
		}

		/// <summary>
		/// The character's save, or null when there is none.
		/// </summary>
		public static CharacterSaveData loadCharacterData(string characterName)
		{
			return loadJson<CharacterSaveData>(characterKeyHead + characterName);
		}

		/// <summary>
		/// Saves the character and refreshes its summary in the SaveDataSet.
		/// </summary>
		public static void saveCharacterData(CharacterSaveData data)
		{
			SaveDataSet saveDataSet = loadSaveDataSet();
			saveDataSet.characters[data.name] = new CharacterSummary(data);
			saveJson(characterKeyHead + data.name, data);
			saveJson(saveDataSetKey, saveDataSet);
		}

		/// <summary>
		/// Drops the character's save and its summary.
		/// </summary>
		public static void deleteCharacterData(string characterName)
		{
			SaveDataSet saveDataSet = loadSaveDataSet();
			saveDataSet.characters.Remove(characterName);
			PlayerPrefs.DeleteKey(characterKeyHead + characterName);
			saveJson(saveDataSetKey, saveDataSet);
		}

		/// <summary>
		/// Over every saved character: the highest floor reached, the longest play time of one
		/// character, and the play time of all of them together.
		/// </summary>
		public static void getSavedCharactersMaxFloorAndPlaytime(out int floor, out float playtime, out float playedTime)
		{
			floor = 0;
			playtime = 0.0f;
			playedTime = 0.0f;
			foreach(CharacterSummary summary in loadSaveDataSet().characters.Values) {
				floor = Mathf.Max(floor, summary.floor);
				playtime = Mathf.Max(playtime, summary.playTime);
				playedTime += summary.playTime;
			}
		}

		/// <summary>
		/// Writes every patch's flag sets into the flags of every saved character.
		/// </summary>
		public static void allCharacterFlagsPatch(PatchDataSet[] patches)
		{
			foreach(string characterName in loadSaveDataSet().characters.Keys) {
				CharacterSaveData data = loadCharacterData(characterName);
				if(data == null) {
					continue;
				}
				foreach(PatchDataSet patch in patches) {
					FlagController.SetFlags(data.flags, patch.flagsPattern);
				}
				saveCharacterData(data);
			}
		}

		//----------------------------------------------------------

		static T loadJson<T>(string key) where T : class
		{
			string json = PlayerPrefs.GetString(key, string.Empty);
			return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<T>(json);
		}

		static void saveJson(string key, object value)
		{
			PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// What the game keeps about the user beside the characters: the review prompt's state.
	/// </summary>
	[System.Serializable]
	public class UserCommonStatus
	{
		public bool isReviewed = false;
		/// <summary>
		/// The saved characters' played time (seconds) when the review was last asked for.
		/// </summary>
		public float lastReviewRequestTime = 0.0f;
	}
}
