using UnityEngine;
using UnityEngine.SceneManagement;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// Runs a character's game: starts the character from its save, revives it, and ends it for
	/// good when it dies without a revive.
	/// </summary>
	public class SystemRoot : MonoBehaviour
	{
		public const string titleSceneName = "Title";

		/// <summary>
		/// The character to play, by the name its save is kept under; set by the scene.
		/// </summary>
		public string characterName;

		static SystemRoot _instance;
		public static SystemRoot instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void Start()
		{
			startCharacter();
		}

		/// <summary>
		/// Patches the saves first, so the character loads with the patched flags. A name without a
		/// save starts a new character of the player's class, saved at once.
		/// </summary>
		void startCharacter()
		{
			if(Patcher.instance != null) {
				Patcher.doPatch();
			}

			CharacterSaveData data = Gatekeeper.loadCharacterData(characterName);
			bool isNewCharacter = data == null;
			if(isNewCharacter) {
				data = new CharacterSaveData();
				data.name = characterName;
				data.playerClass = PlayerController.instance.playerClass;
			}

			FlagController.init(data.flags);
			PlayerController.instance.startCharacter(data);

			if(isNewCharacter) {
				Gatekeeper.saveCharacterData(data);
			}
		}

		/// <summary>
		/// The player lives again at full vitality, without the items the revive used up, and is saved so.
		/// </summary>
		public void doRevive()
		{
			PlayerController player = PlayerController.instance;
			player.stats.isDead = false;
			player.stats.vitality.charge.write(1.0f);
			UIInventoryController.removeAllUsingItems();
			Gatekeeper.saveCharacterData(player.getUpdatedSaveData());
		}

		/// <summary>
		/// The dead character's save is dropped and the game goes back to the title.
		/// </summary>
		public static void deadToQuit()
		{
			Gatekeeper.deleteCharacterData(_instance.characterName);
			SceneManager.LoadScene(titleSceneName);
		}
	}
}
