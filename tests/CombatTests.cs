/*
 * Tests combat rules and per-frame presentation components in a scene built by the test host.
 * Helpers make enemy stats bound to a new object, measure one hit as the defender's drop in
 * vitality around Judgement.Judge, build four-frame sprite-animation prefabs, and add colliders
 * and a CharacterAnimationController to the game's player before the scene runs. Scene.Frames
 * advances the scene, and the tests then read the shown child, its sprite frame, collider sizes,
 * events, tween speeds or colours. Scenario tests end by checking EngineHost.exceptions, where
 * errors raised inside frame updates are collected. Handlers on the static Judgement events are
 * removed in finally blocks so that they cannot reach other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SyvoNo.Triglav;
using UnityEngine;
using Xunit;
using Dir = SyvoNo.Triglav.CharacterAnimationController.DirectionState;
using St = SyvoNo.Triglav.CharacterAnimationController.State;

namespace Tests
{
	public class CombatTests : SceneTest
	{
		/// <summary>
		/// dispName is set before init so that Judgement's events name the enemy (J10 expects
		/// "-&gt;Slime"). init with only an object is the non-player overload, the one that keeps a
		/// negative healSpeed in Rule_CommonStats_PlayerHealNeverBelowZero.
		/// </summary>
		static CommonStats Enemy(string name, CommonStats s)
		{
			s.dispName = name;
			s.init(Scene.Object(name, null, typeof(EnemyController)));
			return s;
		}

		/// <summary>
		/// Each element is the defender's vitality before one Judge call less its vitality after,
		/// so it is the damage of that one hit. This only holds while d stays alive, which is why
		/// J10's tank has 10000 vitality against at most 60 x 6 plain and 40 x 22 special damage.
		/// </summary>
		static float[] Hits(CommonStats a, CommonStats d, bool special, int n)
		{
			return Enumerable.Range(0, n).Select(_ => { float v = d.vitality.getCharged(); Judgement.Judge(a, d, special, out long x); return v - d.vitality.getCharged(); }).ToArray();
		}

		/// <summary>
		/// A pivot of (.5, 0) is the bottom centre, and 1 pixel per unit makes the world size equal
		/// the pixel size. So J12 expects an 8 x 10 sprite to give a box of (8, 10), raised by half
		/// its height to an offset of (0, 5).
		/// </summary>
		static Sprite Spr(int w, int h) { return Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(.5f, 0f), 1f); }

		/// <summary>An animation prefab: 4 frames of w x h (pivot at the bottom centre), 0.08 s a cycle.</summary>
		static GameObject Anim(string name, int w, int h, params int[] keys)
		{
			var p = EngineHost.CreatePrefab(name, typeof(SpriteRenderer), typeof(SpriteAnimation));
			var a = p.GetComponent<SpriteAnimation>();
			a.frames = new[] { Spr(w, h), Spr(w, h), Spr(w, h), Spr(w, h) };
			// keyFrames marks the frame index of the attack's key event; the attack prefabs in
			// these tests pass 2, and the movement prefabs pass none.
			a.keyFrames = keys;
			a.totalTime = .08f;
			return p;
		}

		/// <summary>The game's player carrying the animation controller (and a box and a circle collider).</summary>
		static CharacterAnimationController Character(Action<CharacterAnimationController> set)
		{
			CharacterAnimationController c = null;
			// The components are added inside setup, before the scene's first frame, so the
			// controller starts with the prefab fields already given by set; c is captured here
			// and returned once Scene.Game has run the callback.
			Scene.Game(setup: root =>
			{
				var go = root.transform.Find("Player").gameObject;
				go.AddComponent<BoxCollider2D>();
				go.AddComponent<CircleCollider2D>();
				c = go.AddComponent<CharacterAnimationController>();
				set(c);
			});
			return c;
		}

		static GameObject Shown(Component c)
		{
			// Exactly one child is required, so a swap that leaves the old instance beside the new
			// one fails here instead of passing on the first child.
			Assert.Equal(1, c.transform.childCount);
			return c.transform.GetChild(0).gameObject;
		}

		static int FrameOf(Component c, GameObject prefab)
		{
			// Array.IndexOf compares references, so this finds the frame only when the shown
			// renderer holds one of the very Sprite objects in the prefab's array; otherwise it
			// gives -1.
			return Array.IndexOf(prefab.GetComponent<SpriteAnimation>().frames, Shown(c).GetComponent<SpriteRenderer>().sprite);
		}

		static List<string> AttackEvents(CharacterAnimationController c)
		{
			var list = new List<string>();
			// A sender other than c is recorded as "?", so the expected sequences also check who
			// raised each event. The returned list keeps growing as later frames raise events.
			c.attackStartFrame += (s, e) => list.Add(s == c ? "start" : "?");
			c.attackKeyFrame += (s, e) => list.Add(s == c ? "key" : "?");
			c.attackLastFrame += (s, e) => list.Add(s == c ? "last" : "?");
			return list;
		}

		[Fact]
		public void J10_Judgement_AttackRollDefenceSpecialReflectEventsAndDeath()
		{
			var p = Scene.Game(Universe.PlayerClass.Axe).stats;
			var tank = Enemy("Tank", new CommonStats { defense_init = 6, vitality_init = 10000 });
			// Axe: strength 8 rolls 4..8, dexterity 4 against defence 6 leaves 2 of mitigation.
			var hits = Hits(p, tank, false, 60);
			// A plain hit is the roll of 4..8 less 2 of mitigation, so 2..6, with .01 allowed for
			// float error. The Min/Max check below makes sure the roll really varies over the 60
			// hits.
			Assert.All(hits, h => Assert.InRange(h, 1.99f, 6.01f));
			Assert.True(hits.Min() < 3f && hits.Max() > 5f);
			var specials = Hits(p, tank, true, 40);
			// A special multiplies the roll by the Axe's specialDamageAmp of 3 (see J11) before
			// the 2 of mitigation: 4 x 3 - 2 = 10 up to 8 x 3 - 2 = 22.
			Assert.All(specials, h => Assert.InRange(h, 9.99f, 22.01f));
			Assert.True(specials.Min() < 13f && specials.Max() > 19f);
			// The tank has no reflect, so the attacker is still at full vitality after all 100
			// hits.
			Assert.Equal(1f, p.vitality.getCharge());

			var thorn = Enemy("Thorn", new CommonStats { reflect_init = 100f, vitality_init = 1000, experience_init = 30 });
			var slime = Enemy("Slime", new CommonStats { vitality_init = 80 });
			var seen = new List<string>();
			OnJudgeEventHandler judged = (a, d) => seen.Add((a == null ? "-" : a.dispName) + ">" + d.dispName);
			OnJudgeEventHandler reflectKill = (a, d) => seen.Add("reflect kill " + a.dispName + ">" + d.dispName);
			Judgement.OnJudgeEvent += judged;
			Judgement.OnReflectKillingEvent += reflectKill;
			try
			{
				// A reflect of 100 sends back a hundred times the hit, which kills the attacker
				// (charge 0). Judge still returns false because the defender lives, and exp still
				// carries the defender's 30 experience.
				Assert.False(Judgement.Judge(p, thorn, false, out long exp));
				Assert.Equal(30L, exp);
				Assert.Equal(0f, p.vitality.getCharge());
				// The damage-only overloads hit with no attacker: a flat 20 takes 80 down to 60.
				Assert.False(Judgement.Judge(slime, new DamageBase { damage = 20 }));
				Assert.Equal(60f, slime.vitality.getCharged(), 3);
				// The 25 percent is taken of the whole 80, not of the 60 left: 80 x .25 = 20
				// leaves 40, where 25 percent of 60 would have left 45.
				Assert.False(Judgement.Judge(slime, new DamageBase { percentDamage = 25 }));
				Assert.Equal(40f, slime.vitality.getCharged(), 3);
				Assert.True(Judgement.Judge(slime, 40f));
				// The reflect kill is reported ahead of the judged hit that caused it, and the
				// three damage-only calls report a null attacker, written "-".
				Assert.Equal(new[] { "reflect kill hero>Thorn", "hero>Thorn", "->Slime", "->Slime", "->Slime" }, seen);
			}
			finally
			{
				Judgement.OnJudgeEvent -= judged;
				Judgement.OnReflectKillingEvent -= reflectKill;
			}
		}

		[Fact]
		public void J11_CommonStats_InitPerClassAndNonPlayer_CheckLive()
		{
			var hero = Scene.Object("Hero");
			// Each tuple is a class followed by its base strength, dexterity, vitality,
			// specialDamageAmp and speed.
			var table = new[] { (Universe.PlayerClass.Sword, 6f, 6f, 100f, 1.5f, 5.7f), (Universe.PlayerClass.Axe, 8f, 4f, 120f, 3f, 5.4f), (Universe.PlayerClass.Dagger, 4f, 8f, 80f, 2f, 6f) };
			foreach (var (cls, str, dex, vit, amp, speed) in table)
			{
				var s = new CommonStats();
				s.init(hero, cls);
				Assert.Same(hero, s.owner);
				// The expected speed total is the table value times 25 (Sword's 5.7 gives 142.5).
				// Every class also starts with special 30 at full charge, healSpeed 15 and a
				// damage high of 0.
				Assert.Equal(new[] { str, dex, vit, amp, speed * 25f, 30f, 1f, 15f, 0f },
					new[] { s.strength.mathTotal(), s.dexterity.mathTotal(), s.vitality.mathTotal(), s.specialDamageAmp.mathTotal(), s.speed.mathTotal(),
						s.special.mathTotal(), s.special.getCharge(), s.healSpeed.mathTotal(), s.damage.mathTotalHigh() });
			}
			// For a non-player the two damage init values set the low and high ends, and mathTotal
			// gives a value between them.
			var e = Enemy("Slime", new CommonStats { damage_low_init = 2, damage_high_init = 5, vitality_init = 40, experience_init = 7 });
			Assert.Equal(2f, e.damage.mathTotalLow());
			Assert.Equal(5f, e.damage.mathTotalHigh());
			Assert.InRange(e.damage.mathTotal(), 2f, 5f);
			Assert.Equal(7L, e.experience.read());
			Assert.True(CommonStats.checkLive(e));
			// 40 damage on 40 vitality leaves 0, and checkLive then reports false; null also gives
			// false and does not throw.
			Judgement.Judge(e, 40f);
			Assert.False(CommonStats.checkLive(e));
			Assert.False(CommonStats.checkLive(null));
		}

		[Fact]
		public void J12_CharacterAnimationController_PrefabsSwapsAttackEventsCollidersAndDirections()
		{
			// This prefab has a SpriteRenderer but no SpriteAnimation, so its one sprite alone
			// decides the collider size.
			var idle = EngineHost.CreatePrefab("idle", typeof(SpriteRenderer));
			idle.GetComponent<SpriteRenderer>().sprite = Spr(8, 10);
			GameObject right = Anim("right", 6, 12), left = Anim("left", 6, 12), attack = Anim("attack", 20, 16, 2);
			var c = Character(a => { a.idleDown = idle; a.moveRight = right; a.moveLeft = left; a.attackDown = attack; });
			var box = c.GetComponent<BoxCollider2D>();
			Assert.Equal("idle(Clone)", Shown(c).name);
			Assert.Equal(new Vector2(8, 10), box.size);
			Assert.Equal(new Vector2(0, 5), box.offset);
			Assert.Equal(2f, c.GetComponent<CircleCollider2D>().radius);

			c.state = St.Move;
			c.directionState = Dir.Right;
			// Three frames after the switch to Move and Right, the right animation is shown at
			// frame 2, and the box takes its 6 x 12 frame size.
			Scene.Frames(3);
			var shownRight = Shown(c);
			Assert.Equal("right(Clone)", shownRight.name);
			Assert.Equal(2, FrameOf(c, right));
			Assert.Equal(new Vector2(6, 12), box.size);
			c.directionState = Dir.Left;
			Scene.Frames(1);
			// Unity's bool operator is false for a destroyed object, so this checks that the right
			// instance was destroyed, not just hidden.
			Assert.False(shownRight);
			// The left animation is at frame 3, not 0: a direction change within Move keeps the
			// animation's position instead of restarting it.
			Assert.Equal(3, FrameOf(c, left));

			var events = AttackEvents(c);
			// attackTime stretches the attack prefab's totalTime from .08 to .16, as the shown
			// instance reports after one frame.
			c.attackTime = .16f;
			c.state = St.Attack;
			c.directionState = Dir.Down;
			Scene.Frames(1);
			Assert.Equal(.16f, Shown(c).GetComponent<SpriteAnimation>().totalTime);
			Assert.Equal(new Vector2(20, 16), box.size);
			// start comes on the first attack frame, key within the next four frames (key frame 2
			// of the stretched animation), and last within two more; each is raised once.
			Assert.Equal(new[] { "start" }, events);
			Scene.Frames(4);
			Assert.Equal(new[] { "start", "key" }, events);
			Scene.Frames(2);
			Assert.Equal(new[] { "start", "key", "last" }, events);

			// The larger axis decides: (1, .9) is Right because 1 > .9, and (-.5, -2) is Down
			// because 2 > .5.
			Assert.Equal(new[] { Dir.Left, Dir.Up, Dir.Right, Dir.Down, Dir.Right, Dir.Down },
				new[] { Vector2.left, Vector2.up, Vector2.right, Vector2.down, new Vector2(1f, .9f), new Vector2(-.5f, -2f) }.Select(v => CharacterAnimationController.VectorToDirectionState(v)));
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J13_DirectionPrefabBase_FollowsRigidbodyVelocity()
		{
			var prefabs = new[] { "up", "right", "down", "left" }.Select(n => EngineHost.CreatePrefab(n)).ToArray();
			var bat = Scene.Build<DirectionPrefabBase>("Bat", b =>
			{
				b.gameObject.AddComponent<Rigidbody2D>();
				b.moveUp = prefabs[0]; b.moveRight = prefabs[1]; b.moveDown = prefabs[2]; b.moveLeft = prefabs[3];
			});
			Assert.Equal("down(Clone)", Shown(bat).name);
			var rb = bat.GetComponent<Rigidbody2D>();
			// Each velocity picks its larger axis: (3, 1) right, (0, 2) up, (-5, 2) left, (-1, -4)
			// down. The swap shows after one frame.
			foreach (var (v, name) in new[] { (new Vector2(3, 1), "right"), (new Vector2(0, 2), "up"), (new Vector2(-5, 2), "left"), (new Vector2(-1, -4), "down") })
			{
				rb.velocity = v;
				Scene.Frames(1);
				Assert.Equal(name + "(Clone)", Shown(bat).name);
			}
			// Disabling and enabling again must not leave a second instance (Shown needs one
			// child), and with the velocity still (-1, -4) the down prefab is shown.
			bat.enabled = false;
			bat.enabled = true;
			Scene.Frames(1);
			Assert.Equal("down(Clone)", Shown(bat).name);
			Assert.Empty(EngineHost.exceptions);
		}

		static SpriteOutlineColors OutlineColors()
		{
			// Black at 0 and white at 1 make the red channel equal the gradient position. The
			// table has one entry, so only colorIndex 0 is in range.
			var g = new Gradient { colorKeys = new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.white, 1f) } };
			return Scene.Build<SpriteOutlineColors>("Colors", s => s.colors = new[] { new SpriteOutlineColorDataSet { gradient = g, duration = .2f } });
		}

		[Fact]
		public void J14_OutlineColorChanger_CyclesThroughGradient()
		{
			OutlineColors();
			var changer = Scene.Build<OutlineColorChanger>("Hero", o => o.gameObject.AddComponent<SpriteRenderer>());
			var material = changer.GetComponent<SpriteRenderer>().material;
			Scene.Frames(6);
			// Six frames reaching .6 of a .2 s cycle is .02 s a frame. Twelve frames are .24 s,
			// which wraps to .04 s into a new cycle and gives .2, so the colour starts over after
			// white instead of holding it.
			Assert.Equal(.6f, material.color.r, 3);
			Scene.Frames(6);
			Assert.Equal(.2f, material.color.r, 3);
		}

		[Fact]
		public void J15_PlayerSpotController_FollowsPlayerLargeWhileItemHeld()
		{
			var player = Scene.Game();
			Assert.True(UIInventoryController.addItem("p01_150"));
			var spot = Scene.Build<PlayerSpotController>("Spot", s =>
			{
				s.itemName = "p01_150";
				s.spot = Scene.Object("Light", s.transform, typeof(RectTransform), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
			});
			var rt = (RectTransform)spot.spot.transform;
			Scene.Frames(1);
			// While the item is held the spot is 512 x 512, both as the SpriteRenderer size and as
			// the RectTransform's sizeDelta.
			Assert.Equal(new Vector2(512, 512), spot.spot.size);
			Assert.Equal(new Vector2(512, 512), rt.sizeDelta);
			player.transform.position = new Vector3(3, 4, 0);
			Scene.Frames(1);
			Assert.Equal(player.transform.position, spot.transform.position);
			// getItemByName gives the held item's slot, which removeItem takes; once the item is
			// gone the spot shrinks to 128 x 128.
			UIInventoryController.removeItem(UIInventoryController.getItemByName("p01_150"));
			Scene.Frames(1);
			Assert.Equal(new Vector2(128, 128), spot.spot.size);
			Assert.Equal(new Vector2(128, 128), rt.sizeDelta);
			Assert.Empty(EngineHost.exceptions);
		}

		static Tween Boat(float minSpeed, float maxSpeed, float minInterval, bool digital)
		{
			// One waypoint 100 units away, taken over 100 s. The interval range runs from
			// minInterval to twice that, and digital asks for whole-number speeds. The path's
			// tween is returned so that the test can read the timeScale the changer sets.
			var b = Scene.Build<DoTweenPathSpeedChanger>("Boat", s =>
			{
				var path = s.gameObject.AddComponent<DOTweenPath>();
				path.wps.Add(new Vector3(100, 0, 0));
				path.duration = 100f;
				s.speedRange = new MinMaxFloat { min = minSpeed, max = maxSpeed };
				s.intervalTimeRange = new MinMaxFloat { min = minInterval, max = minInterval * 2 };
				s.isDigitalSpeed = digital;
			});
			return b.GetComponent<DOTweenPath>().tween;
		}

		[Fact]
		public void J16_DoTweenPathSpeedChanger_ChangesSpeedWithinRanges()
		{
			Tween smooth = Boat(2f, 3f, .1f, false), digital = Boat(1f, 3f, .02f, true);
			Scene.Frames(4);
			Assert.Equal(1f, smooth.timeScale);
			var speeds = new List<float>();
			var steps = new HashSet<float>();
			for (int i = 0; i < 100; i++)
			{
				Scene.Frames(1);
				speeds.Add(smooth.timeScale);
				steps.Add(digital.timeScale);
			}
			// Values before the first change are skipped. Every later one lies in 2..3, and at
			// least five distinct values show the smooth speed moving through the range.
			var changed = speeds.SkipWhile(s => s == 1f).ToList();
			Assert.All(changed, s => Assert.InRange(s, 2f, 3f));
			Assert.True(changed.Distinct().Count() >= 5);
			// Apart from its starting 1, the digital boat only takes whole speeds in 1..3, and it
			// reaches 3 within the 100 frames.
			Assert.Subset(new HashSet<float> { 1f, 2f, 3f }, steps);
			Assert.Contains(3f, steps);
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J17_OneShotAudioAndParticlesRemoveThemselves()
		{
			// 4410 samples at 44100 Hz make a clip of .1 s.
			var lib = Scene.Build<UIAudioLibrary>("Audio", a => a.clips = new[] { AudioClip.Create("click", 4410, 1, 44100, false) });
			lib.doPlay("click");
			var source = lib.GetComponentInChildren<AudioSource>();
			Assert.True(source.isPlaying);
			Scene.Frames(3);
			// The source's object is still there after three frames and gone by eight, so it
			// removes itself once the clip has had time to end.
			Assert.True(source.gameObject);
			Scene.Frames(5);
			Assert.False(source.gameObject);

			var fx = Scene.Build<ParticleSystemAutoDestroy>("Fx", f =>
			{
				// The parent system lasts .1 s and its child .3 s. The object survives ten frames
				// and is gone after forty, so its removal waits for the child too.
				var main = f.gameObject.AddComponent<ParticleSystem>().main;
				main.duration = .1f;
				var sparks = Scene.Object("Sparks", f.transform).AddComponent<ParticleSystem>().main;
				sparks.duration = .3f;
			});
			Scene.Frames(10);
			Assert.True(fx.gameObject);
			Scene.Frames(30);
			Assert.False(fx.gameObject);
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void Rule_Judgement_MitigationFloorsHitAtOneAndReflectAtZero()
		{
			var ant = Enemy("Ant", new CommonStats { strength_init = 4, defense_init = 50, vitality_init = 100 });
			var wall = Enemy("Wall", new CommonStats { defense_init = 50, reflect_init = .5f, vitality_init = 100 });
			// The ant's 4 strength against 50 defence is floored at 1, which takes 100 to 99. The
			// wall's half of that 1, against the ant's own 50 defence, is floored at 0, so the ant
			// is untouched.
			Judgement.Judge(ant, wall, false, out long exp);
			Assert.Equal(99f, wall.vitality.getCharged(), 3);
			Assert.Equal(1f, ant.vitality.getCharge());
		}

		[Fact]
		public void Rule_Judgement_LeechAndReflectAreNetted()
		{
			var vamp = Enemy("Vamp", new CommonStats { leech_init = 1f, vitality_init = 100 });
			var thorn = Enemy("Thorn", new CommonStats { reflect_init = .5f, vitality_init = 1000 });
			// Full vitality: the leech (d) less the reflect (d/2) is a gain, so nothing is lost.
			Judgement.Judge(vamp, thorn, false, out long exp);
			Assert.Equal(1f, vamp.vitality.getCharge());
			Judgement.Judge(vamp, 50f);
			float before = thorn.vitality.getCharged();
			Judgement.Judge(vamp, thorn, false, out exp);
			// Leech gives back the whole hit d and reflect takes back half of it, so the net gain
			// is d x .5 on top of the 50 left.
			Assert.Equal(50f + (before - thorn.vitality.getCharged()) * .5f, vamp.vitality.getCharged(), .001f);
		}

		[Fact]
		public void Rule_Judgement_DeadAttackerDealsNothing()
		{
			var ghost = Enemy("Ghost", new CommonStats());
			ghost.isDead = true;
			var target = Enemy("Target", new CommonStats { experience_init = 12, reflect_init = 1f });
			int events = 0;
			OnJudgeEventHandler count = (a, d) => events++;
			Judgement.OnJudgeEvent += count;
			Judgement.OnReflectKillingEvent += count;
			try
			{
				// A dead attacker deals nothing, even as a special against a full reflector, and
				// raises no event. Judge returns false, and exp still carries the target's 12
				// experience.
				Assert.False(Judgement.Judge(ghost, target, true, out long exp));
				Assert.Equal(12L, exp);
			}
			finally
			{
				Judgement.OnJudgeEvent -= count;
				Judgement.OnReflectKillingEvent -= count;
			}
			Assert.Equal(1f, target.vitality.getCharge());
			Assert.Equal(1f, ghost.vitality.getCharge());
			Assert.Equal(0, events);
		}

		[Fact]
		public void Rule_Judgement_PercentDamageOfWholeVitalityFlatFirst()
		{
			var slime = Enemy("Slime", new CommonStats { vitality_init = 80 });
			// Each 25 percent hit takes 20 of the whole 80, so two leave half.
			Judgement.Judge(slime, new DamageBase { percentDamage = 25 });
			Judgement.Judge(slime, new DamageBase { percentDamage = 25 });
			Assert.Equal(.5f, slime.vitality.getCharge(), 4);
			// When a flat damage is given the percent is not applied: 40 less 8 is 32, where 100
			// percent of 80 would have killed.
			Assert.False(Judgement.Judge(slime, new DamageBase { damage = 8, percentDamage = 100 }));
			Assert.Equal(32f, slime.vitality.getCharged(), 3);
			Assert.True(Judgement.Judge(slime, new DamageBase { percentDamage = 100 }));
			Assert.Equal(0f, slime.vitality.getCharge());
		}

		[Fact]
		public void Rule_CommonStats_PlayerHealNeverBelowZero()
		{
			var go = Scene.Object("Hero");
			var player = new CommonStats { healSpeed_init = -10f };
			// 99 is outside the enum, but the class overload of init still floors healSpeed at 0
			// as it does for players; the object-only overload keeps -10.
			player.init(go, (Universe.PlayerClass)99);
			var monster = new CommonStats { healSpeed_init = -10f };
			monster.init(go);
			Assert.Equal(0f, player.healSpeed.mathTotal());
			Assert.Equal(-10f, monster.healSpeed.mathTotal());
		}

		[Fact]
		public void Rule_Animation_MissingPrefabFallsBack()
		{
			GameObject idle = Anim("idle", 8, 8), attack = Anim("attack", 8, 8, 2);
			var c = Character(a => { a.idleDown = idle; a.attackDown = attack; });
			var first = Shown(c);
			c.directionState = Dir.Up;
			Scene.Frames(1);
			c.state = St.Move;
			Scene.Frames(1);
			// Idle Up and Move have no prefab, so the same instance stays shown and is not
			// replaced.
			Assert.Same(first, Shown(c));
			c.state = St.Attack;
			c.directionState = Dir.Left;
			Scene.Frames(1);
			var shown = Shown(c);
			// Attack Left has no attackLeft, so it falls back to attackDown.
			Assert.Equal("attack(Clone)", shown.name);
			c.directionState = Dir.None;
			Scene.Frames(1);
			Assert.Same(shown, Shown(c));
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void Rule_Animation_AttackLeftEarlyResumesInItsWindow()
		{
			GameObject idle = Anim("idle", 8, 8), attack = Anim("attack", 8, 8, 2);
			var c = Character(a => { a.idleDown = idle; a.attackDown = attack; });
			var events = AttackEvents(c);
			c.state = St.Attack;
			Scene.Frames(1);
			c.state = St.Idle;
			Scene.Frames(1);
			c.state = St.Attack;
			Scene.Frames(1);
			// After one frame away the attack resumes at frame 1, where it left off, and raises no
			// second start.
			Assert.Equal(1, FrameOf(c, attack));
			Scene.Frames(1);
			Assert.Equal(new[] { "start", "key" }, events);
			events.Clear();
			// Left after its key frame: nothing to resume, it starts over.
			c.state = St.Idle;
			Scene.Frames(1);
			c.state = St.Attack;
			Scene.Frames(1);
			Assert.Equal(0, FrameOf(c, attack));
			// Left before the key frame but resumed after the key frame's time: starts over.
			c.state = St.Idle;
			Scene.Frames(3);
			c.state = St.Attack;
			Scene.Frames(1);
			Assert.Equal(0, FrameOf(c, attack));
			// The two restarts after the Clear each raise start; the resume before it raised none.
			Assert.Equal(2, events.Count(e => e == "start"));
		}

		[Fact]
		public void Rule_ZeroVelocityFacesTheIdleDirection()
		{
			// A zero vector counts as Down unless a direction is passed; that second argument
			// replaces the default.
			Assert.Equal(Dir.Down, CharacterAnimationController.VectorToDirectionState(Vector2.zero));
			Assert.Equal(Dir.Up, CharacterAnimationController.VectorToDirectionState(Vector2.zero, Dir.Up));
			GameObject up = EngineHost.CreatePrefab("up"), right = EngineHost.CreatePrefab("right");
			var bat = Scene.Build<DirectionPrefabBase>("Bat", b => { b.gameObject.AddComponent<Rigidbody2D>(); b.moveUp = up; b.moveRight = right; });
			var rb = bat.GetComponent<Rigidbody2D>();
			rb.velocity = Vector2.right;
			Scene.Frames(1);
			Assert.Equal("right(Clone)", Shown(bat).name);
			rb.velocity = Vector2.zero;
			Scene.Frames(1);
			// The bat last moved right and has no down prefab, yet at rest it shows up, not right.
			Assert.Equal("up(Clone)", Shown(bat).name);
		}

		[Fact]
		public void Rule_OutlineColor_IndexPastTableKeepsColour()
		{
			OutlineColors();
			var changer = Scene.Build<OutlineColorChanger>("Hero", o => { o.gameObject.AddComponent<SpriteRenderer>(); o.colorIndex = 1; });
			Scene.Frames(5);
			// colorIndex 1 is past OutlineColors' one-entry table; the material keeps its white,
			// and no exception is collected.
			Assert.Equal(Color.white, changer.GetComponent<SpriteRenderer>().material.color);
			Assert.Empty(EngineHost.exceptions);
		}
	}
}
