using System;
using SyvoNo.Triglav;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// Every test starts on an empty scene with empty settings and no flags, as a fresh start of the game.
	/// The game's statics are shared, so tests never run in parallel (xunit.runner.json).
	/// </summary>
	public abstract class SceneTest : IDisposable
	{
		protected SceneTest()
		{
			EngineHost.Reset();
			PlayerPrefs.DeleteAll();
			FlagController.init(null);
			FlagController.initialized = false;
			Debug.logs.Clear();
		}

		public void Dispose()
		{
			EngineHost.Reset();
		}
	}

	/// <summary>Builds objects as a loaded scene does: inactive, fields set, then activated (Awake, OnEnable).</summary>
	public static class Scene
	{
		public static GameObject Object(string name, Transform parent = null, params Type[] components)
		{
			var go = new GameObject(name, components);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>A new object holding T: built inactive, set up, then activated.</summary>
		public static T Build<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			if (parent != null) go.transform.SetParent(parent, false);
			var c = go.AddComponent<T>();
			setup?.Invoke(c);
			go.SetActive(true);
			return c;
		}

		public static void Frames(int n) { EngineHost.RunFrames(n); }

		/// <summary>
		/// The game's start objects: Universe, the item library, the inventory, the player and (with a character
		/// name) the SystemRoot that starts that character from its save. Runs one frame, so every Start has run.
		/// </summary>
		public static PlayerController Game(Universe.PlayerClass playerClass = Universe.PlayerClass.Sword, string characterName = "hero", Action<GameObject> setup = null)
		{
			var root = new GameObject("Game");
			root.SetActive(false);
			root.AddComponent<Universe>();
			root.AddComponent<ItemLiblary>();
			Object("Inventory", root.transform).AddComponent<UIInventoryController>();
			var player = Object("Player", root.transform).AddComponent<PlayerController>();
			player.playerClass = playerClass;
			if (characterName != null) root.AddComponent<SystemRoot>().characterName = characterName;
			setup?.Invoke(root);
			root.SetActive(true);
			Frames(1);
			return player;
		}
	}
}
