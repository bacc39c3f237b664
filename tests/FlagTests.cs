/*
 * Tests the flag system: saved flags and work flags held by FlagController as arrays of 16-bit
 * words, FlagCheckers that tell their object when AND and OR patterns match, and FlagAction
 * components that a FlagActionToAction's event runs. They also cover item removal and checks, item
 * drops, lasting buffs, the patcher and saving. Helpers turn flag ids into a word index and a bit,
 * load saved words, and build objects inactive so that components are configured before they wake.
 * Actions are wired as persistent calls, as the inspector does, so that copies made by Instantiate
 * keep them. Levers are pulled with doAction, and the tests then read flags, probes and spawned
 * objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyvoNo.Triglav;
using SyvoNo.Utility;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Act = System.Func<UnityEngine.GameObject, UnityEngine.Events.UnityAction<SyvoNo.Triglav.FlagControllerActionType>>;
using Kind = SyvoNo.Triglav.FlagChecker.InstantiationType;

namespace Tests
{
	public class FlagTests : SceneTest
	{
		/// <summary>A script waiting on its FlagChecker: opens once its start loop lets it through.</summary>
		public class Gate : FlagCheckerBase
		{
			public bool open;
			/// <summary>
			/// open is set only once base.StartLoop has run to its end, so it stays false while the
			/// checker holds the script back.
			/// </summary>
			protected override IEnumerator StartLoop() { yield return base.StartLoop(); open = true; }
		}
		/// <summary>Counts the checker's messages to its object.</summary>
		public class MatchLog : MonoBehaviour
		{
			public int match, unmatch;
			/// <summary>
			/// No code here calls these private methods: the checker reaches them by name as
			/// messages.
			/// </summary>
			void flagMatching() { match++; }
			void flagUnmatching() { unmatch++; }
		}
		public class ActionLog : MonoBehaviour, FlagController.IFlagAction
		{
			/// <summary>
			/// As a child of onCompleteActions, count shows how many times completion was
			/// signalled.
			/// </summary>
			public int count;
			public void doAction(FlagControllerActionType t) { count++; }
		}

		static FlagController_FlagDataSet Bit(int id, bool on = true)
		{
			// An id is a 16-bit word index and a bit: id 37 is word 2 (37 >> 4) and bit 5 (37 &
			// 15), so reflection sets useBit5 and flag5. With on false the pattern asks for, or
			// writes, a cleared bit.
			var s = new FlagController_FlagDataSet { index = id >> 4 };
			typeof(FlagController_FlagDataSet).GetField("useBit" + (id & 15)).SetValue(s, true);
			typeof(FlagController_FlagDataSet).GetField("flag" + (id & 15)).SetValue(s, on);
			return s;
		}
		static FlagController_FlagDataSet[] Bits(params int[] ids) { return ids.Select(i => Bit(i)).ToArray(); }
		/// <summary>
		/// For example, id 20 tests bit 4 of word 1.
		/// </summary>
		static bool On(ushort[] words, int id) { return (words[id >> 4] & (1 << (id & 15))) != 0; }
		static bool Work(int id) { return On(FlagController.flags_work, id); }
		/// <summary>The character's saved flags handed to FlagController, as the character's start does.</summary>
		static void Load(params int[] ids)
		{
			// 64 words hold ids 0 to 1023; id 300 lands in word 18, bit 12.
			var w = new ushort[64];
			foreach (var i in ids) w[i >> 4] |= (ushort)(1 << (i & 15));
			FlagController.init(w);
		}

		static GameObject Build(string name, Action<GameObject> setup, Transform parent = null)
		{
			var go = Scene.Object(name, parent);
			// While the object is inactive, setup adds and configures its components; their Awake
			// and OnEnable run only at SetActive(true), with every field already set.
			go.SetActive(false);
			setup(go);
			go.SetActive(true);
			return go;
		}
		/// <summary>A probe, then a FlagChecker, on one object (a FlagCheckerBase placed after its checker loses a match made while enabling).</summary>
		static T Checked<T>(Kind kind, FlagController_FlagDataSet[] and, FlagController_FlagDataSet[] or = null) where T : MonoBehaviour
		{
			T probe = null;
			Build("Checked", go =>
			{
				probe = go.AddComponent<T>();
				var c = go.AddComponent<FlagChecker>();
				c.actionType = kind;
				c.AND_FlagsPattern = and;
				c.OR_FlagsPattern = or;
			});
			return probe;
		}
		/// <summary>
		/// Reads the private event m_Actions by name, for the lever and for the item actions alike.
		/// </summary>
		static FlagActionEvent Actions(Component c) { return EngineHost.GetField<FlagActionEvent>(c, "m_Actions"); }
		/// <summary>A FlagActionToAction whose event is wired, as the inspector does, to the actions added beside it.</summary>
		static FlagActionToAction Lever(params Act[] acts)
		{
			FlagActionToAction lever = null;
			Build("Lever", go =>
			{
				lever = go.AddComponent<FlagActionToAction>();
				foreach (var a in acts)
				{
					// A factory that returns null has wired its own call (J5's camera action), so
					// nothing is added for it.
					var call = a(go);
					if (call != null) UnityEventTools.AddPersistentListener(Actions(lever), call);
				}
			});
			return lever;
		}
		static Act Set(FlagController_FlagDataSet[] f, FlagController_FlagDataSet[] w = null)
		{
			// flagsPattern writes saved flags and workFlagsPattern work flags; either may be null.
			return go => { var s = go.AddComponent<FlagAction_FlagSet>(); s.flagsPattern = f; s.workFlagsPattern = w; return s.doSetFlagsAction; };
		}
		static Act Invert(FlagController_FlagDataSet[] f, FlagController_FlagDataSet[] w = null)
		{
			return go => { var s = go.AddComponent<FlagAction_FlagInvert>(); s.flagsPattern = f; s.workFlagsPattern = w; return s.doFlagInvertAction; };
		}
		/// <summary>
		/// J7 compares the boxes in the order this call returns them.
		/// </summary>
		static TreasuryBoxController[] Boxes() { return Object.FindObjectsOfType<TreasuryBoxController>(); }

		[Fact]
		public void J1_FlagChecker_ReactsToLoadedSetAndInvertedFlags()
		{
			// Flag 1 is loaded before the checkers exist, so the onStart gate can pass in the
			// first frames.
			Load(1);
			var loaded = Checked<Gate>(Kind.onStart, Bits(1));
			var waiting = Checked<Gate>(Kind.onEdge, Bits(3));
			var once = Checked<MatchLog>(Kind.onetime, Bits(2, 3));
			var lever = Lever(Invert(Bits(2)), Set(Bits(3)));
			// Before the lever is pulled, flag 3 is off, so the onEdge gate waits, and flags 2 and
			// 3 are both off, so the onetime log has no match.
			Scene.Frames(2);
			Assert.True(loaded.open);
			Assert.False(waiting.open);
			Assert.Equal(0, once.match);

			lever.doAction();
			Scene.Frames(2);
			Assert.True(waiting.open);
			Assert.Equal(1, once.match);
			// These pulls turn flag 2 off and then on again, which gives the onetime checker an
			// unmatch and a fresh match, yet its count stays at one.
			lever.doAction();
			lever.doAction();
			Assert.Equal(1, once.match);
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J2_FlagSetAndInvert_ChangeFlagsAndWorkFlags()
		{
			Load(6, 7, 8);
			var lever = Lever(Set(new[] { Bit(5), Bit(6, false) }, Bits(20)), Invert(Bits(7), Bits(21)));
			var ids = new[] { 5, 6, 7, 8 };
			// First pull: 5 is set, 6 is cleared by Bit(6, false), 7 is inverted off and 8 is
			// untouched; work flag 20 is set and 21 is inverted on.
			lever.doAction();
			Assert.Equal(new[] { true, false, false, true }, ids.Select(FlagController.CheckFlag));
			Assert.True(Work(20) && Work(21));
			// Second pull: the sets change nothing, while the inversions turn 7 back on and work
			// flag 21 off.
			lever.doAction();
			Assert.Equal(new[] { true, false, true, true }, ids.Select(FlagController.CheckFlag));
			Assert.True(Work(20));
			Assert.False(Work(21));
		}

		[Fact]
		public void J3_SpawnActions_PlacePrefabsTreasuryBoxesAndRandomSets()
		{
			var crate = EngineHost.CreatePrefab("Crate");
			var room = Scene.Object("Room");
			var spot = Scene.Object("Spot");
			spot.transform.position = new Vector3(5, 6, 0);
			var spots = Enumerable.Range(0, 3).Select(i => Scene.Object("S" + i).transform).ToArray();
			for (int i = 0; i < 3; i++) spots[i].position = new Vector3(10 * i, 0, 0);
			FlagAction_InstantiateRandom random = null;
			ActionLog done = null;
			var lever = Lever(
				go =>
				{
					go.transform.position = new Vector3(3, 4, 0);
					var a = go.AddComponent<FlagAction_Instantiate>();
					// The crate is put under room, placed at spot's position and named Crate1.
					a.prefabs = new[] { new FlagController_InstantiationSet { prefab = crate, parent = room.transform, position = spot.transform, instanceName = "Crate1" } };
					return a.doInstantiateAction;
				},
				go =>
				{
					var a = go.AddComponent<FlagAction_InstantiateTreasuryBox>();
					// No position is given, so the box is expected at the lever's own position,
					// (3, 4).
					a.prefabs = new[] { new FlagController_InstantiationTreasuryBoxSet { itemID = "x01_122" } };
					return a.doInstantiateAction;
				},
				go =>
				{
					random = go.AddComponent<FlagAction_InstantiateRandom>();
					random.positions = spots.Select(s => new FlagController_InstantiationPositionSet { transform = s }).ToList();
					random.prefabs = new[] { "A", "B" }.Select(n => new FlagController_ShufflePrefabSet { prefab = EngineHost.CreatePrefab(n) }).ToList();
					random.defaultPrefabs = new List<FlagController_RandomPrefabSet> { new FlagController_RandomPrefabSet { prefab = EngineHost.CreatePrefab("D"), weight = 1 } };
					done = Scene.Object("Done", go.transform).AddComponent<ActionLog>();
					random.onCompleteActions = done.transform;
					return random.doInstantiateRandomAction;
				});
			// One frame lets every component start before the lever is pulled.
			Scene.Frames(1);
			lever.doAction();

			Assert.True(room.transform.Find("Crate1").position == new Vector3(5, 6, 0));
			var box = Assert.Single(Boxes());
			Assert.Equal("x01_122", box.itemID);
			Assert.True(box.transform.position == new Vector3(3, 4, 0));
			// A and B from the shuffle list and D from the defaults fill the three spots, one
			// each, at x 0, 10 and 20 in some order; completion is signalled once.
			var spawned = new[] { "A(Clone)", "B(Clone)", "D(Clone)" }.Select(GameObject.Find).ToArray();
			Assert.Equal(new[] { 0f, 10f, 20f }, spawned.Select(g => g.transform.position.x).OrderBy(x => x));
			Assert.Equal(1, done.count);
			Assert.True(random.isComplete);
		}

		[Fact]
		public void J4_DestroyActions_RemoveTargetsPathsAfterTheirDelayAndChildren()
		{
			var target = Scene.Object("Target");
			var root = Scene.Object("Root");
			var lamp = Scene.Object("Lamp", Scene.Object("Hall", root.transform).transform);
			var shelf = Scene.Object("Shelf");
			Scene.Object("Pot", shelf.transform);
			Scene.Object("Jar", shelf.transform);
			var lever = Lever(
				go =>
				{
					var d = go.AddComponent<FlagAction_Destroy>();
					d.targets = new[]
					{
						new FlagAction_Destroy.FlagAction_Destroy_DataSet { target = target },
						new FlagAction_Destroy.FlagAction_Destroy_DataSet { targetFindRoot = root.transform, targetPath = "Hall/Lamp", delay = 0.5f },
					};
					return d.doDestroyAction;
				},
				go => { var d = go.AddComponent<FlagAction_DestroyChilds>(); d.targets = new[] { shelf.transform }; return d.doDestroyAction; });
			lever.doAction();
			// Destroy takes effect at the end of the frame, hence the frame before the checks.
			Scene.Frames(1);
			Assert.True(target == null);
			Assert.True(lamp != null);
			Assert.True(shelf != null);
			// DestroyChilds removes the shelf's children and keeps the shelf.
			Assert.Equal(0, shelf.transform.childCount);
			Scene.Frames(25);
			// The lamp, found by the path Hall/Lamp under root, goes only after its .5 s delay,
			// and root stays.
			Assert.True(lamp == null);
			Assert.True(root != null);
		}

		[Fact]
		public void J5_PresentationActions_MaterialSoundCameraShakeAndQuickGuide()
		{
			var statue = Scene.Object("Statue").AddComponent<Renderer>();
			var gold = new Material((Shader)null) { name = "Gold" };
			var clip = AudioClip.Create("Bell", 4410, 1, 44100, false);
			var bell = Scene.Object("Bell");
			bell.AddComponent<AudioSource>().clip = clip;
			var quake = Scene.Build<VibrationForce>("Quake", v => v.transform.position = new Vector3(1000, 0, 0));
			var cam = Scene.Build<CameraVibrationController>("Camera").transform;
			UIQuickGuidePanelController guide = null;
			var panel = Build("QuickGuide", go =>
			{
				go.AddComponent<CanvasGroup>().alpha = 0f;
				guide = go.AddComponent<UIQuickGuidePanelController>();
				guide.nextButton = Scene.Object("Next", go.transform).AddComponent<Button>();
				guide.closeButton = Scene.Object("Close", go.transform).AddComponent<Button>();
				// doClose is wired as a persistent call, so invoking onClick below closes the
				// guide.
				UnityEventTools.AddPersistentListener(guide.closeButton.onClick, guide.doClose);
				guide.pages = new[] { Scene.Object("Page0", go.transform), Scene.Object("Page1", go.transform) };
			});
			var lever = Lever(
				go =>
				{
					var m = go.AddComponent<FlagAction_ChangeMaterial>();
					m.targets = new[] { new FlagAction_ChangeMaterial.FlagAction_ChangeMaterial_DataSet { target = statue, materials = new[] { gold } } };
					return m.doAction;
				},
				go =>
				{
					var p = go.AddComponent<FlagAction_PlayAudioSource>();
					p.target = new[] { new FlagAction_PlayAudioSource.DataSet { target = bell.transform } };
					return p.doPlayAudioSourceAction;
				},
				go =>
				{
					var v = go.AddComponent<FlagAction_CameraVibration>();
					v.duration = 0.2f;
					UnityEventTools.AddVoidPersistentListener(Actions(go.GetComponent<FlagActionToAction>()), v.doAction);
					// The camera action is wired here as a void persistent call; returning null
					// keeps Lever from adding it a second time.
					return null;
				},
				go => go.AddComponent<FlagAction_OpenQuickGuide>().doAction);
			Scene.Frames(2);
			Assert.True(cam.localPosition == Vector3.zero);

			lever.doAction();
			Assert.Equal("Gold", statue.sharedMaterial.name);
			// The statue shows a material named Gold that is not the gold instance itself, so a
			// copy was assigned.
			Assert.NotSame(gold, statue.sharedMaterial);
			Assert.Equal(new[] { clip }, bell.GetComponent<AudioSource>().playedClips);
			Assert.True(guide.isOpen);
			// Opening the guide stops time (timeScale 0), shows the panel at full alpha and shows
			// only the first page.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
			Assert.Equal(new[] { true, false }, guide.pages.Select(p => p.activeSelf));

			guide.closeButton.onClick.Invoke();
			Scene.Frames(2);
			// After closing, the camera moves within two frames, and fifteen frames later the .2 s
			// shake has ended.
			Assert.False(cam.localPosition == Vector3.zero);
			Scene.Frames(15);
			Assert.True(cam.localPosition == Vector3.zero);

			// The source started before the camera, registered once it came, and shakes it within its radius.
			quake.transform.position = new Vector3(100, 0, 0);
			Scene.Frames(1);
			Assert.False(cam.localPosition == Vector3.zero);
			quake.enabled = false;
			Scene.Frames(1);
			Assert.True(cam.localPosition == Vector3.zero);
			// A move-checked source shakes the camera while it moves, and stops once it stands still.
			var cart = Scene.Build<VibrationForce>("Cart", v => v.isCheckMove = true);
			Scene.Frames(2);
			cart.transform.position = new Vector3(50, 0, 0);
			Scene.Frames(2);
			Assert.False(cam.localPosition == Vector3.zero);
			Scene.Frames(2);
			Assert.True(cam.localPosition == Vector3.zero);

			// The action as a loaded prefab holds it: its targets come through the copy.
			var switchPrefab = EngineHost.CreatePrefab("Switch", typeof(FlagAction_ChangeMaterial));
			var plinth = Scene.Object("Plinth").AddComponent<Renderer>();
			switchPrefab.GetComponent<FlagAction_ChangeMaterial>().targets = new[] { new FlagAction_ChangeMaterial.FlagAction_ChangeMaterial_DataSet { target = plinth, materials = new[] { gold } } };
			Object.Instantiate(switchPrefab).GetComponent<FlagAction_ChangeMaterial>().doAction(FlagControllerActionType.match);
			Assert.Equal("Gold", plinth.sharedMaterial.name);
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J6_ItemActions_RemoveAndCheckItemsOfTheInventory()
		{
			Scene.Game();
			var lever = Lever(
				go =>
				{
					var r = go.AddComponent<FlagAction_ItemRemove>();
					// The same item is listed twice, so the removal needs two of it.
					r.itemNameAry = new[] { new ItemRemoveDataSet { itemName = "x01_122" }, new ItemRemoveDataSet { itemName = "x01_122" } };
					UnityEventTools.AddPersistentListener(Actions(r), Set(Bits(30))(go));
					return r.doAction;
				},
				go =>
				{
					var c = go.AddComponent<FlagAction_ItemToAction>();
					c.andItemNameAry = new[] { new ItemCheckDataSet { itemName = "a01_201" } };
					c.orItemNameAry = new[] { new ItemCheckDataSet { itemName = "p01_801" }, new ItemCheckDataSet { itemName = "s01_901" } };
					// Set(null, Bits(31)) writes work flag 31 only.
					UnityEventTools.AddPersistentListener(Actions(c), Set(null, Bits(31))(go));
					return c.doAction;
				});
			UIInventoryController.addItem("x01_122");
			UIInventoryController.addItem("a01_201");
			// With one x01_122 held, the two-item removal takes nothing: flag 30 stays off and the
			// item stays in slot 0. The check has its AND item but neither OR item, so work flag
			// 31 stays off.
			lever.doAction();
			Assert.False(FlagController.CheckFlag(30));
			Assert.False(Work(31));
			Assert.Equal(0, UIInventoryController.getItemByName("x01_122"));

			UIInventoryController.addItem("x01_122");
			UIInventoryController.addItem("s01_901");
			// Now two x01_122 are held and s01_901 meets the OR. Both copies go (-1 means not
			// held), flag 30 and work flag 31 are set, and the checked a01_201 stays.
			lever.doAction();
			Assert.True(FlagController.CheckFlag(30));
			Assert.True(Work(31));
			Assert.Equal(-1, UIInventoryController.getItemByName("x01_122"));
			Assert.Equal(1, UIInventoryController.getItemByName("a01_201"));
		}

		[Fact]
		public void J7_ItemDrops_BossFixedItemByFlagsElseTheRoll_MobTheRoll()
		{
			var boss = Scene.Build<CustomItemDropperForBoss>("Boss", b =>
			{
				b.transform.position = new Vector3(7, 8, 0);
				b.fixedItemID = "z01_401";
				b.AND_FlagsPattern = Bits(40);
				b.itemDropper.items.Add(new ItemDropper.ItemDropDataSet { itemID = "x01_122", weight = 1 });
			});
			var mob = Scene.Build<CustomItemDropperForMob>("Mob", m => m.itemDropper.items.Add(new ItemDropper.ItemDropDataSet { itemID = "s01_901", weight = 2 }));
			// Load with no ids leaves flag 40 off, so the first boss drop rolls x01_122 from its
			// list; Load(40) then lets the second drop give the fixed z01_401.
			Load();
			boss.doCustonDrop();
			Load(40);
			boss.doCustonDrop();
			mob.doCustonDrop();
			Scene.Frames(1);
			// Boxes are expected in drop order, with the first at the boss's position (7, 8).
			Assert.Equal(new[] { "x01_122", "z01_401", "s01_901" }, Boxes().Select(b => b.itemID));
			Assert.True(Boxes()[0].transform.position == new Vector3(7, 8, 0));
		}

		[Fact]
		public void J8_LastingBuffs_AddedByFlagsAtThePlayersStart()
		{
			Load(100);
			// The buff is set on the still-inactive PlayerController inside setup, before the
			// player starts.
			var player = Scene.Game(characterName: null, setup: root => root.GetComponentInChildren<PlayerController>(true).lastingBuff = new LastingBuffBase
			{
				buffItemsFlags = new[] { new LastingBuffBase.BuffItemFlagIndexisDataSet { itemID = "p01_701", flagIndexis = new[] { 100, 101 } } }
			});
			var s = player.stats;
			Assert.Equal(new[] { 7f, 1f, 7f, 105f }, new[] { s.strength, s.defense, s.dexterity, s.vitality }.Select(p => p.mathTotal()));
			// The test expects 101 for the listed item and -1 for an item that is not listed.
			Assert.Equal(101, player.lastingBuff.checkLastingBuffItem("p01_701"));
			Assert.Equal(-1, player.lastingBuff.checkLastingBuffItem("x01_122"));
		}

		[Fact]
		public void J9_Patcher_WritesItsFlagsIntoEverySavedCharacter()
		{
			// Two games save the characters hero and mage, with a host Reset between the runs.
			Scene.Game(characterName: "hero");
			EngineHost.Reset();
			Scene.Game(characterName: "mage");
			EngineHost.Reset();
			// The patcher in the third run writes flag 300 into the running flags and into mage's
			// saved data, which is read back through Gatekeeper.
			Scene.Game(characterName: "hero", setup: root => root.AddComponent<Patcher>().patchList = new[] { new PatchDataSet { flagsPattern = Bits(300) } });
			Assert.True(FlagController.CheckFlag(300));
			Assert.True(On(Gatekeeper.loadCharacterData("mage").flags, 300));
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void FlagRules_UseBitsOffMatchAnyAndWriteNothing_EmptyGroupsAreNoCondition()
		{
			// The test expects this dataset, built for word 5 with 0xFFFF, to match any flags and
			// to write nothing: flags[5] stays 0 after it is set.
			var useOff = new FlagController_FlagDataSet(5, 0xFFFF);
			var any = Checked<MatchLog>(Kind.onEdge, new[] { useOff });
			// An empty OR group adds no condition, so this matches on flag 50 alone; the empty AND
			// group below leaves only the OR of 50 and 51.
			var emptyOr = Checked<MatchLog>(Kind.onEdge, Bits(50), new FlagController_FlagDataSet[0]);
			var emptyAnd = Checked<MatchLog>(Kind.onEdge, new FlagController_FlagDataSet[0], Bits(50, 51));
			// Both groups are empty (OR null), and the test expects no message at all.
			var none = Checked<MatchLog>(Kind.onEdge, new FlagController_FlagDataSet[0], null);
			Scene.Frames(1);
			Load();
			Assert.Equal(new[] { 1, 0, 0 }, new[] { any, emptyOr, emptyAnd }.Select(l => l.match));

			// Setting flag 50 satisfies both remaining checkers, and writing the unconstrained
			// dataset leaves word 5 at 0.
			Lever(Set(new[] { useOff }), Set(Bits(50))).doAction();
			Assert.Equal(0, FlagController.flags[5]);
			Assert.Equal(new[] { 1, 1, 1 }, new[] { any, emptyOr, emptyAnd }.Select(l => l.match));
			Assert.Equal(0, none.match + none.unmatch);
		}

		[Fact]
		public void FlagChecker_UnregisteringItselfWhileTold_LetsTheOthersHearTheChange()
		{
			Load();
			var checkers = Enumerable.Range(0, 3).Select(_ => Checked<MatchLog>(Kind.onetime, Bits(60))).ToArray();
			Scene.Frames(1);
			var lever = Lever(Set(Bits(60)));
			lever.doAction();
			lever.doAction();
			// Each checker hears the change once: a onetime checker that removes itself while it
			// is being told does not make the others miss the change, and the second pull adds
			// nothing.
			Assert.All(checkers, c => Assert.Equal(1, c.match));
		}

		[Fact]
		public void FlagChecker_OnEdgeAndRepeat_FireAgainOnlyAfterAnUnmatch()
		{
			Load();
			var edges = new[] { Kind.onEdge, Kind.repeat }.Select(k => Checked<MatchLog>(k, Bits(70))).ToArray();
			Scene.Frames(1);
			var set = Lever(Set(Bits(70)));
			var flip = Lever(Invert(Bits(70)));
			set.doAction();
			// A second set that changes nothing fires neither checker.
			set.doAction();
			Assert.All(edges, e => Assert.Equal(1, e.match));
			flip.doAction();
			// Inverting 70 gives the unmatch, and setting it again gives the second match.
			set.doAction();
			Assert.All(edges, e => Assert.Equal(2, e.match));
		}

		[Fact]
		public void InstantiateRandom_NestedSpawnersReportUp_ActionsFireOnceAfterBoth()
		{
			// The nest prefab carries its own random spawner, which places one Leaf at its own
			// position.
			var nest = EngineHost.CreatePrefab("Nest", typeof(FlagAction_InstantiateRandom));
			var inner = nest.GetComponent<FlagAction_InstantiateRandom>();
			inner.positions = new List<FlagController_InstantiationPositionSet> { new FlagController_InstantiationPositionSet { transform = nest.transform } };
			inner.defaultPrefabs = new List<FlagController_RandomPrefabSet> { new FlagController_RandomPrefabSet { prefab = EngineHost.CreatePrefab("Leaf"), weight = 1 } };
			ActionLog done = null;
			var spawner = Scene.Build<FlagAction_InstantiateRandom>("Spawner", r =>
			{
				r.positions = Enumerable.Range(0, 2).Select(_ => new FlagController_InstantiationPositionSet { transform = r.transform }).ToList();
				r.prefabs = Enumerable.Range(0, 2).Select(_ => new FlagController_ShufflePrefabSet { prefab = nest }).ToList();
				done = Scene.Object("Done", r.transform).AddComponent<ActionLog>();
				r.onCompleteActions = done.transform;
			});
			Scene.Frames(1);
			spawner.doInstantiateRandomAction(FlagControllerActionType.match);
			Scene.Frames(1);
			var nested = Object.FindObjectsOfType<FlagAction_InstantiateRandom>().Where(r => r != spawner).ToArray();
			Assert.Equal(2, nested.Length);
			// Each placed nest's spawner points back at the outer spawner as its parent.
			Assert.All(nested, r => Assert.Same(spawner, r.parentInstantiateRandom));

			nested[0].doInstantiateRandomAction(FlagControllerActionType.match);
			// The outer spawner completes, and runs its actions, only after both nested spawners
			// have; the first one alone changes nothing.
			Assert.Equal(0, done.count);
			Assert.False(spawner.isComplete);
			nested[1].doInstantiateRandomAction(FlagControllerActionType.match);
			Assert.Equal(1, done.count);
			Assert.True(spawner.isComplete);
			Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Leaf(Clone)"));
		}

		[Fact]
		public void InstantiateRandom_PositionsPastThePrefabsWithNoDefaultStayEmpty()
		{
			var spawner = Scene.Build<FlagAction_InstantiateRandom>("Spawner", r =>
			{
				r.positions = Enumerable.Range(0, 2).Select(_ => new FlagController_InstantiationPositionSet { transform = r.transform }).ToList();
				r.prefabs = new List<FlagController_ShufflePrefabSet> { new FlagController_ShufflePrefabSet { prefab = EngineHost.CreatePrefab("Urn") } };
				r.defaultPrefabs = new List<FlagController_RandomPrefabSet>();
			});
			Scene.Frames(1);
			spawner.doInstantiateRandomAction(FlagControllerActionType.match);
			// Two positions get one Urn: with no default the second stays empty, and the spawner
			// still reports complete.
			Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Urn(Clone)");
			Assert.True(spawner.isComplete);
		}

		[Fact]
		public void ItemDrops_ARollWithNoItemDropsNothing()
		{
			var slime = Scene.Build<CustomItemDropperForMob>("Slime");
			// The bat's entry has a weight of 3 but no itemID.
			var bat = Scene.Build<CustomItemDropperForMob>("Bat", m => m.itemDropper.items.Add(new ItemDropper.ItemDropDataSet { weight = 3 }));
			var boss = Scene.Build<CustomItemDropperForBoss>("Boss", b => b.AND_FlagsPattern = Bits(40));
			Load();
			slime.doCustonDrop();
			bat.doCustonDrop();
			boss.doCustonDrop();
			Scene.Frames(1);
			// No box comes from the empty list, from the entry with no item, or from the boss,
			// whose fixed item needs flag 40 and whose list is empty.
			Assert.Empty(Boxes());
		}

		[Fact]
		public void Flags_SetInOneRun_AreThereAfterAReload_WorkFlagsAreNot()
		{
			var player = Scene.Game(characterName: "hero");
			Lever(Set(Bits(200), Bits(201))).doAction();
			Gatekeeper.saveCharacterData(player.getUpdatedSaveData());
			EngineHost.Reset();
			// init(null) runs between the two games, so flag 200 has to come back through the
			// saved character that the second game loads; work flag 201 does not.
			FlagController.init(null);
			Scene.Game(characterName: "hero");
			Assert.True(FlagController.CheckFlag(200));
			Assert.False(Work(201));
		}
	}
}
