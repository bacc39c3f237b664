// The host's part for one short scene: builds the game's start objects from the real classes as a loaded
// scene would, wires a flag action as the inspector would, runs frames through the stand-in engine,
// fires the action once and prints what happened.
using System;
using System.Collections;
using SyvoNo.Triglav;
using UnityEditor.Events;
using UnityEngine;

namespace Example
{
	/// <summary>A script waiting on its FlagChecker: its start work runs once the flags match.</summary>
	public class MatchReporter : FlagCheckerBase
	{
		public bool matched;

		protected override IEnumerator StartLoop()
		{
			yield return base.StartLoop();
			matched = true;
		}
	}

	public static class Program
	{
		static FlagController_FlagDataSet flagBit(int word, int bit)
		{
			var set = new FlagController_FlagDataSet { index = word };
			typeof(FlagController_FlagDataSet).GetField("useBit" + bit).SetValue(set, true);
			typeof(FlagController_FlagDataSet).GetField("flag" + bit).SetValue(set, true);
			return set;
		}

		public static void Main()
		{
			// A fresh start: no saved settings or characters.
			PlayerPrefs.DeleteAll();
			const int word = 2, bit = 3;

			var scene = new GameObject("Scene");
			scene.SetActive(false);
			scene.AddComponent<Universe>();
			scene.AddComponent<ItemLiblary>();
			new GameObject("Inventory").transform.SetParent(scene.transform);
			scene.transform.Find("Inventory").gameObject.AddComponent<UIInventoryController>();
			var player = new GameObject("Player").AddComponent<PlayerController>();
			player.transform.SetParent(scene.transform);
			player.playerClass = Universe.PlayerClass.Axe;
			scene.AddComponent<SystemRoot>().characterName = "Example";

			// The switch: a FlagActionToAction whose event sets the flag and spawns a treasury box.
			var lever = new GameObject("Lever");
			lever.transform.SetParent(scene.transform);
			lever.transform.localPosition = new Vector3(64, 32, 0);
			var toAction = lever.AddComponent<FlagActionToAction>();
			var flagSet = lever.AddComponent<FlagAction_FlagSet>();
			flagSet.flagsPattern = new[] { flagBit(word, bit) };
			var spawn = lever.AddComponent<FlagAction_InstantiateTreasuryBox>();
			spawn.prefabs = new[] { new FlagController_InstantiationTreasuryBoxSet { itemID = "w01_101" } };
			var actions = EngineHost.GetField<FlagActionEvent>(toAction, "m_Actions");
			UnityEventTools.AddPersistentListener(actions, flagSet.doSetFlagsAction);
			UnityEventTools.AddPersistentListener(actions, spawn.doInstantiateAction);

			// A door that waits for the flag.
			var door = new GameObject("Door");
			door.transform.SetParent(scene.transform);
			var checker = door.AddComponent<FlagChecker>();
			checker.actionType = FlagChecker.InstantiationType.onetime;
			checker.AND_FlagsPattern = new[] { flagBit(word, bit) };
			var reporter = door.AddComponent<MatchReporter>();

			// A boss that drops its fixed item once the flag is set, and its roll before.
			var boss = new GameObject("Boss");
			boss.transform.SetParent(scene.transform);
			boss.transform.localPosition = new Vector3(200, 120, 0);
			var dropper = boss.AddComponent<CustomItemDropperForBoss>();
			dropper.fixedItemID = "z01_401";
			dropper.AND_FlagsPattern = new[] { flagBit(word, bit) };
			dropper.itemDropper.items.Add(new SyvoNo.Utility.ItemDropper.ItemDropDataSet { itemID = "x01_122", weight = 1 });
			var bossStats = new CommonStats { dispName = "Boss", vitality_init = 60, defense_init = 2, dexterity_init = 3 };

			scene.SetActive(true);
			EngineHost.RunFrames(3);
			bossStats.init(boss);
			Console.WriteLine("Player: " + player.stats.dispName + " (" + player.playerClass + "), vitality " + player.stats.vitality.getCharged());
			Console.WriteLine("Door matched before the lever: " + reporter.matched);

			toAction.doAction();
			EngineHost.RunFrames(3);
			Console.WriteLine("Flag " + (word * 16 + bit) + " set: " + FlagController.CheckFlag(word * 16 + bit));
			Console.WriteLine("Door matched after the lever: " + reporter.matched);
			foreach (var box in UnityEngine.Object.FindObjectsOfType<TreasuryBoxController>())
			{
				Console.WriteLine("Treasury box at " + box.transform.position + " holds " + box.itemID);
			}

			long exp;
			bool dead = Judgement.Judge(player.stats, bossStats, false, out exp);
			Console.WriteLine("Player hits the boss: " + (60f - bossStats.vitality.getCharged()).ToString("0.#") + " damage, "
				+ bossStats.vitality.getCharged().ToString("0.#") + " vitality left" + (dead ? ", defeated" : ""));

			dropper.doCustonDrop();
			EngineHost.RunFrames(1);
			foreach (var box in UnityEngine.Object.FindObjectsOfType<TreasuryBoxController>())
			{
				if (box.transform.position == boss.transform.position)
				{
					Console.WriteLine("Boss drop: " + box.itemID + " (the flag is set, so the fixed item)");
				}
			}
			Console.WriteLine("Scripts' exceptions: " + EngineHost.exceptions.Count);
		}
	}
}
