/*
 * Drives the UI panels built by UiScene over a started game and checks what the player sees. It
 * covers UIRoot's states and death covers, options and saved settings, pause, the quick guide, the
 * record panel, the reviewRequest prompt, the saved toast, the life bar, the stats panel and small
 * widgets. Each test builds through Build, which starts the game before the UI. Tests then call
 * panel methods or invoke button events and advance frames with Scene.Frames so tweens and
 * coroutines move. Several tests reset the engine and build again to check what was saved.
 */
using System;
using System.Linq;
using SyvoNo.Triglav;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using State = SyvoNo.Triglav.UIRoot.UIState;

namespace Tests
{
	public class UiTests : SceneTest
	{
		/// <summary>
		/// The literal markers the record panel writes for a reached and an unreached goal,
		/// compared as whole strings.
		/// </summary>
		const string on = "<color=#FFD12FFF>✔</color>", off = "<color=#FFFFF6FF>-</color>";

		/// <summary>
		/// An empty active scene name lets tests see whether a scene change happened.
		/// </summary>
		public UiTests() { SceneManager.SetActiveSceneName(string.Empty); }

		/// <summary>
		/// Read through the static instance on each use, so after a reset and rebuild it is the new
		/// player.
		/// </summary>
		static PlayerController P { get { return PlayerController.instance; } }

		static Ui Build(Action<Ui> setup = null) { Scene.Game(); return UiScene.Build(setup); }

		/// <summary>A UI object (with a RectTransform) holding T: built inactive, set up, then activated.</summary>
		static T Widget<T>(Transform parent, Action<T> set = null) where T : Component
		{
			var go = UiScene.Go(typeof(T).Name, parent);
			go.SetActive(false);
			var c = go.AddComponent<T>();
			set?.Invoke(c);
			go.SetActive(true);
			return c;
		}

		/// <summary>
		/// Reads the mixer parameters in the same order as Sliders, so the two arrays compare
		/// directly.
		/// </summary>
		static float[] Mixer(Ui ui) { return new[] { "MasterVolume", "BGMVolume", "SEVolume" }.Select(n => { ui.mixer.GetFloat(n, out var v); return v; }).ToArray(); }
		static float[] Sliders(UIOptionPanelController o) { return new[] { o.masterVolumeSlider.value, o.bgmVolumeSlider.value, o.seVolumeSlider.value }; }
		static bool[] Pages(UIQuickGuidePanelController g) { return g.pages.Select(p => p.activeSelf).ToArray(); }
		static PointerEventData Drag(float dx) { return new PointerEventData { delta = new Vector2(dx, 0) }; }
		/// <summary>
		/// Hours become seconds, so 5 hours is stored as 18000.
		/// </summary>
		static void Save(string name, int floor, float hours) { Gatekeeper.saveCharacterData(new CharacterSaveData { name = name, floor = floor, playTime = hours * 3600f }); }
		static float Alpha(Component c) { return c.GetComponent<CanvasGroup>().alpha; }

		[Fact]
		public void J18_UIRoot_StatesDeadCoversIconsCoverAndHoldPointer()
		{
			var ui = Build();
			var r = ui.uiRoot;
			Assert.Equal(State.Normal, UIRoot.getUIState());
			ui.stats.doOpenTween();
			// Thirty frames let the opening slide finish before the state is read.
			Scene.Frames(30);
			Assert.Equal(State.StatsPanel, UIRoot.getUIState());
			ui.pause.open();
			ui.quickGuide.doOpen();
			Assert.Equal(State.QuickGuidePanel, UIRoot.getUIState());
			ui.option.open();
			// Closing the guide while the options panel is still open gives OptionPanel, not
			// Normal.
			ui.quickGuide.doClose();
			Assert.Equal(State.OptionPanel, UIRoot.getUIState());

			foreach (var id in new[] { "w01_101", "p01_801", "a01_201" }) UIInventoryController.addItem(id);
			P.stats.isDead = true;
			P.stats.vitality.charge.write(0f);
			// The second argument is gold and the third XP, as the message below shows with a
			// thousands separator.
			UIRoot.openDeadCover(true, 350, 1200);
			Assert.Equal(State.Normal, UIRoot.getUIState());
			// Opening the death cover closes the other panels and slides the stats panel back.
			Assert.False(ui.pause.isOpen || ui.option.isOpen || ui.stats.isOpen);
			Assert.Equal(0f, ((RectTransform)ui.stats.transform).anchorMin.x);
			Assert.False(ui.rootGroup.interactable);
			Assert.Equal("Death takes 1,200 XP and 350 Gold", r.deadCoverLostValueText.text);
			// The sound is checked after 92 frames and the cover after 162, when it has fully
			// faded in.
			Scene.Frames(92);
			Assert.Contains(r.GetComponentsInChildren<AudioSource>(), s => s.clip == r.deadTempSE);
			Scene.Frames(70);
			Assert.Equal(1f, r.deadCoverTemp.alpha);
			Assert.True(r.deadCoverTemp.interactable);
			r.deadCoverTemp.GetComponent<Button>().onClick.Invoke();
			Assert.False(P.stats.isDead);
			Assert.Equal(1f, P.stats.vitality.getCharge());
			Assert.True(ui.rootGroup.interactable);
			Assert.Equal(0f, r.deadCoverTemp.alpha);
			var kept = new[] { "w01_101", "a01_201" };
			// After reviving, the save holds only these two of the three added items.
			Assert.Equal(kept, Gatekeeper.loadCharacterData("hero").items);
			EngineHost.Reset();
			ui = Build();
			r = ui.uiRoot;
			Assert.Equal(kept, UIInventoryController.instance.slotItems.Where(i => i != null).Select(i => i.itemID));

			Universe.Language = SystemLanguage.Japanese;
			UIRoot.openDeadCover(true, 5, 6);
			Assert.Equal("6 XPと5 Goldを失った", r.deadCoverLostValueText.text);
			Scene.Frames(160);
			r.deadCoverTemp.GetComponent<Button>().onClick.Invoke();

			Assert.Equal("a01_201", UIRoot.loadItemIcon("a01_201").name);
			// An unknown icon name falls back to the sprite named _blank_item.
			Assert.Equal("_blank_item", UIRoot.loadItemIcon("no_such_icon").name);
			var img = Widget<Image>(ui.root.transform);
			r.StartCoroutine(UIRoot.loadItemIcon("a01_202", img));
			// The coroutine leaves the image clear until the sprite arrives, then sets it to
			// white.
			Assert.Equal(Color.clear, img.color);
			Scene.Frames(2);
			Assert.Equal("a01_202", img.sprite.name);
			Assert.Equal(Color.white, img.color);

			UIRoot.setCover(true);
			Assert.True(r.interactionBlocker.activeSelf);
			Assert.Equal(1f, r.coverCanvasGroup.alpha);
			UIRoot.setCover(false);
			Assert.False(r.interactionBlocker.activeSelf);
			Assert.Equal(0f, r.coverCanvasGroup.alpha);

			UIRoot.updateHoldPointer(true, new Vector2(10, 20), .4f);
			Assert.True(r.holdPointer.enabled);
			Assert.Equal(new Vector3(10, 20, 0), r.holdPointer.transform.position);
			Assert.Equal(.4f, r.holdPointer.fillAmount);
			var area = ui.frameFitter.stageTouchArea;
			area.position = new Vector3(100, 50, 0);
			// This overload offsets by the area's position: (100, 50) + (5, 5) gives (105, 55).
			UIRoot.updateHoldPointer(area, new Vector2(5, 5), false, 1f);
			Assert.False(r.holdPointer.enabled);
			Assert.Equal(new Vector3(105, 55, 0), r.holdPointer.transform.position);

			UIRoot.openDeadCover(false);
			Scene.Frames(160);
			Assert.Equal(1f, r.deadCoverRip.alpha);
			Assert.NotNull(Gatekeeper.loadCharacterData("hero"));
			r.deadCoverRip.GetComponent<Button>().onClick.Invoke();
			// Clicking the faded-in rip cover deletes the save and loads the title scene.
			Assert.Null(Gatekeeper.loadCharacterData("hero"));
			Assert.Equal(SystemRoot.titleSceneName, SceneManager.GetActiveScene().name);
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void DeadCover_ReviveAndRipClicksIgnoredUntilFadedIn()
		{
			// Clicks on either cover do nothing until it has faded in: after 140 frames the
			// blocker is still up, after 160 it is gone.
			var ui = Build();
			var r = ui.uiRoot;
			var revive = r.deadCoverTemp.GetComponent<Button>().onClick;
			var rip = r.deadCoverRip.GetComponent<Button>().onClick;
			P.stats.isDead = true;
			UIRoot.openDeadCover(true, 1, 1);
			revive.Invoke();
			Scene.Frames(140);
			revive.Invoke();
			Assert.True(P.stats.isDead);
			Assert.True(r.interactionBlocker.activeSelf);
			Scene.Frames(20);
			Assert.False(r.interactionBlocker.activeSelf);
			revive.Invoke();
			Assert.False(P.stats.isDead);

			UIRoot.openDeadCover(false);
			rip.Invoke();
			Scene.Frames(140);
			rip.Invoke();
			Assert.NotNull(Gatekeeper.loadCharacterData("hero"));
			// The scene name is still the empty one set in the constructor, so no scene load
			// happened.
			Assert.Equal(string.Empty, SceneManager.GetActiveScene().name);
			Scene.Frames(20);
			rip.Invoke();
			Assert.Null(Gatekeeper.loadCharacterData("hero"));
		}

		[Fact]
		public void J19_OptionPanel_LoadsAppliesAndResetsSettings()
		{
			// Settings saved before the UI exists must be loaded into the controls and applied
			// when it builds.
			Gatekeeper.saveLanguage(SystemLanguage.Japanese);
			Gatekeeper.savePlayerAutoHeal(true);
			Gatekeeper.saveMasterVolume(-20);
			Gatekeeper.saveBGMVolume(-30);
			Gatekeeper.saveSEVolume(-5);
			PlayerController.isAutoHeal = false;
			PlayerController.isAutoTarget = true;
			var ui = Build();
			var o = ui.option;
			// Index 1 of the dropdown list is Japanese.
			Assert.Equal(1, o.languageDropDown.value);
			Assert.True(o.autoHealToggle.isOn && PlayerController.isAutoHeal);
			Assert.False(o.autoAttackToggle.isOn || PlayerController.isAutoTarget);
			Assert.Equal(new[] { -20f, -30f, -5f }, Sliders(o));
			Assert.Equal(new[] { -20f, -30f, -5f }, Mixer(ui));

			o.languageDropDown.value = 4;
			Assert.Equal(SystemLanguage.French, Universe.Language);
			o.autoAttackToggle.isOn = true;
			Assert.True(PlayerController.isAutoTarget);
			o.autoHealToggle.isOn = false;
			Assert.False(PlayerController.isAutoHeal);
			o.bgmVolumeSlider.value = -40;
			Assert.Equal(-40f, Mixer(ui)[1]);

			o.onResetVolumes();
			// Resetting sets master and SE to 0 and BGM to -10, applies them to the mixer and
			// saves them.
			Assert.Equal(new[] { 0f, -10f, 0f }, Sliders(o));
			Assert.Equal(new[] { 0f, -10f, 0f }, Mixer(ui));
			Assert.Equal(-10f, Gatekeeper.loadBGMVolume());

			o.open();
			o.doOpenQuickGuide();
			Assert.True(ui.quickGuide.isOpen);
			o.doOpenManualStats();
			Assert.Equal(1f, Alpha(ui.manualStats));
		}

		[Fact]
		public void Settings_SurviveAReload()
		{
			var o = Build().option;
			// Index 7 of the dropdown list is Russian.
			o.languageDropDown.value = 7;
			o.autoHealToggle.isOn = true;
			o.autoAttackToggle.isOn = true;
			o.masterVolumeSlider.value = -12;
			o.bgmVolumeSlider.value = -34;
			o.seVolumeSlider.value = -56;

			EngineHost.Reset();
			// The static toggles are cleared, so only the saved settings can set them again.
			PlayerController.isAutoHeal = PlayerController.isAutoTarget = false;
			var ui = Build();
			o = ui.option;
			Assert.Equal(7, o.languageDropDown.value);
			Assert.Equal(SystemLanguage.Russian, Universe.Language);
			Assert.True(o.autoHealToggle.isOn && o.autoAttackToggle.isOn);
			Assert.True(PlayerController.isAutoHeal && PlayerController.isAutoTarget);
			Assert.Equal(new[] { -12f, -34f, -56f }, Sliders(o));
			Assert.Equal(new[] { -12f, -34f, -56f }, Mixer(ui));
		}

		[Fact]
		public void J20_Pause_FreezesTimeOpensPanelsAndQuits()
		{
			var ui = Build();
			var p = ui.pause;
			p.open();
			Assert.True(p.isOpen);
			// Pausing sets timeScale to 0, so play time stays still over the next 10 frames.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(1f, Alpha(p));
			float played = P.stats.playTime;
			Scene.Frames(10);
			Assert.Equal(played, P.stats.playTime);
			p.doOpenOptionPanel();
			Assert.True(ui.option.isOpen);
			p.doOpenRecordPanel();
			Assert.True(ui.record.isOpen);
			ui.option.close();
			ui.record.doClose();
			p.close();
			Assert.False(p.isOpen);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0f, Alpha(p));
			Scene.Frames(10);
			Assert.True(P.stats.playTime > played);

			p.open();
			// Quitting from pause closes the pause panel, restores timeScale and opens the exit
			// dialog rather than quitting at once.
			p.doQuit();
			Assert.False(p.isOpen);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(ui.exitDialog.isOpen);
			Assert.Equal(1f, Alpha(ui.exitDialog));
			Assert.Equal(State.ExitDialog, UIRoot.getUIState());
			ui.button(ui.exitDialog, "stay").onClick.Invoke();
			Assert.False(ui.exitDialog.isOpen);
			Assert.Equal(0f, Alpha(ui.exitDialog));
			Assert.Equal(State.Normal, UIRoot.getUIState());
			Scene.Frames(10);
			Assert.True(P.stats.playTime > played);
			Assert.False(Application.isQuitRequested);

			p.open();
			p.doQuit();
			ui.button(ui.exitDialog, "leave").onClick.Invoke();
			Assert.True(Application.isQuitRequested);
		}

		[Fact]
		public void J21_QuickGuide_OpensAtPage0AndClosesPastTheLast()
		{
			var g = Build().quickGuide;
			var next = g.nextButton.onClick;
			// A flag action opens the guide as the game would: at page 0 with time frozen.
			Scene.Object("GuideTrigger").AddComponent<FlagAction_OpenQuickGuide>().doAction(FlagControllerActionType.match);
			Assert.True(g.isOpen);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(new[] { true, false, false }, Pages(g));
			next.Invoke();
			Assert.Equal(new[] { false, true, false }, Pages(g));
			next.Invoke();
			Assert.Equal(new[] { false, false, true }, Pages(g));
			// Next on the last page closes the guide and restores timeScale.
			next.Invoke();
			Assert.False(g.isOpen);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0f, Alpha(g));

			g.doOpen();
			Assert.Equal(new[] { true, false, false }, Pages(g));
			g.closeButton.onClick.Invoke();
			Assert.False(g.isOpen);
		}

		[Fact]
		public void QuickGuide_WithNoPages_OpensAndClosesOnNext()
		{
			// The setup empties the pages before Awake, so the guide must open and close with
			// none.
			var g = Build(ui => ui.quickGuide.pages = new GameObject[0]).quickGuide;
			g.doOpen();
			Assert.True(g.isOpen);
			g.nextButton.onClick.Invoke();
			Assert.False(g.isOpen);
			Assert.Equal(1f, Time.timeScale);
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J22_RecordPanel_ShowsTheRecordAndFloorFlags()
		{
			var save = new CharacterSaveData { name = "hero" };
			// 160 >> 4 is 10 and 480 >> 4 is 30, so floors 10 and 30 show as reached below.
			save.flags[160 >> 4] = 1;
			save.flags[480 >> 4] = 1;
			var rec = save.record;
			// 90061 seconds is 25 h 1 min 1 s, shown as 25:01:01.
			rec.onTopOfTriglavTime = 90061;
			rec.onTopOfTriglavKills = 4321;
			rec.totalGold = 12345;
			rec.useNostrum = 1000;
			rec.useHydrabrew = 234;
			rec.gamble = 7;
			rec.lunaticKills = 2;
			rec.item_SplendidSword = 1;
			Gatekeeper.saveCharacterData(save);
			var ui = Build();
			var p = ui.record;
			ui.stats.doOpenRecordPanel();
			Assert.True(p.isOpen);
			Assert.Equal(1f, Alpha(p));
			Assert.Equal("成就之路 hero", p.nameText.text);
			Assert.Equal(new[] { on, off, on, off, off }, new[] { p.floor10Param, p.floor20Param, p.floor30Param, p.floor40Param, p.floor50Param }.Select(t => t.text));
			Assert.Equal("25:01:01", p.floor50TimeParam.text);
			Assert.Equal("4,321", p.floor50KillParam.text);
			Assert.Equal("12,345", p.goldTotanParam.text);
			Assert.Equal("1,000", p.nostrumParam.text);
			Assert.Equal("1,234", p.boostUpCpuntParam.text);
			Assert.Equal("7", p.splendidItemTradeParam.text);
			Assert.Equal("2", p.lunaticKillParam.text);
			Assert.Equal(on, p.itemSplendidSwordParam.text);
			Assert.Equal(off, p.itemSplendidAxeParam.text);
			Assert.Equal(off, p.nomissParam.text);
			// Every public Text field of the panel must have been given some text.
			Assert.All(typeof(UIRecordPanelController).GetFields().Where(f => f.FieldType == typeof(Text)), f => Assert.NotEmpty(((Text)f.GetValue(p)).text));
			p.doClose();
			Assert.False(p.isOpen);
		}

		[Fact]
		public void J23_Review_AsksThenReviewOrLater()
		{
			var rv = Build().review;
			Save("a", 20, 5);
			// Floor 20 with 5 hours played triggers the prompt, which stores that play time in
			// seconds.
			Assert.True(rv.reviewRequest());
			Assert.Equal(1f, Alpha(rv));
			Assert.Equal(5 * 3600f, Gatekeeper.loadUserCommonStatus().lastReviewRequestTime);
			rv.doLater();
			Assert.Equal(0f, Alpha(rv));
			Assert.False(Gatekeeper.loadUserCommonStatus().isReviewed);

			Save("a", 20, 9);
			Assert.True(rv.reviewRequest());
			int asked = ReviewManager.requestCount;
			rv.doReview();
			Assert.Equal(asked + 1, ReviewManager.requestCount);
			Assert.True(Gatekeeper.loadUserCommonStatus().isReviewed);
			Assert.Equal(0f, Alpha(rv));
			Save("a", 50, 30);
			// Once isReviewed is set, no later save triggers the prompt.
			Assert.False(rv.reviewRequest());
			Assert.Equal(0f, Alpha(rv));
		}

		[Fact]
		public void Review_AskedPastFloorAndPlayTimeThenOnlyAfterTheInterval()
		{
			var rv = Build().review;
			Save("a", 19, 10);
			// Floor 19 alone is not enough, nor is floor 20 with 4 hours.
			Assert.False(rv.reviewRequest());
			Save("a", 20, 4);
			Assert.False(rv.reviewRequest());
			Save("b", 3, .5f);
			// Adding a second character turns the same state into a prompt.
			Assert.True(rv.reviewRequest());
			rv.doLater();
			Save("a", 20, 6.9f);
			Assert.False(rv.reviewRequest());
			Save("a", 20, 7.1f);
			Assert.True(rv.reviewRequest());
			rv.doLater();
			Gatekeeper.deleteCharacterData("b");
			Save("a", 20, 5);
			Assert.False(rv.reviewRequest());
			// After b is deleted, the stored request time reads 5 hours although no prompt was
			// shown.
			Assert.Equal(5 * 3600f, Gatekeeper.loadUserCommonStatus().lastReviewRequestTime);
			Save("a", 20, 7.9f);
			Assert.False(rv.reviewRequest());
			Save("a", 20, 8.1f);
			// Counting from that 5-hour mark, 7.9 hours is refused and 8.1 is accepted.
			Assert.True(rv.reviewRequest());
		}

		[Fact]
		public void J24_SavedToast_RisesFadesAndReturns()
		{
			var ui = Build();
			var t = ui.savedToast.transform;
			var start = t.localPosition;
			UISavedToastController.doToast();
			Scene.Frames(50);
			Assert.InRange(Alpha(ui.savedToast), .5f, .99f);
			// Fifty frames in, the toast is still fading; after a second doToast and 51 more
			// frames, it is at full alpha and 5 units higher.
			UISavedToastController.doToast();
			Scene.Frames(51);
			Assert.Equal(1f, Alpha(ui.savedToast), 3);
			Assert.Equal(start.y + 5, t.localPosition.y, 3);
			Scene.Frames(30);
			// Thirty frames later it has faded out and returned to its start position.
			Assert.Equal(0f, Alpha(ui.savedToast));
			Assert.Equal(start, t.localPosition);
			UISavedToastController.doToast();
			Scene.Frames(25);
			Assert.True(Alpha(ui.savedToast) > 0f);
			// The scene reloads mid-toast: the new scene's toast still shows.
			EngineHost.Reset();
			// Rebuilding mid-toast must leave the new scene's toast working and raise no
			// exceptions.
			ui = Build();
			UISavedToastController.doToast();
			Scene.Frames(25);
			Assert.True(Alpha(ui.savedToast) > 0f);
			Scene.Frames(130);
			Assert.Empty(EngineHost.exceptions);
		}

		[Fact]
		public void J25_LifeBar_FollowsThePlayersVitality()
		{
			var ui = Build();
			var bar = ui.lifeBar.bar;
			Assert.Equal(1f, bar.anchorMax.x);
			// Losing 75 of 100 vitality moves the bar over about 30 frames; after 5 it sits
			// between the old and new values.
			P.stats.vitality.diffCharged(-75);
			Scene.Frames(5);
			Assert.InRange(bar.anchorMax.x, .26f, .99f);
			Scene.Frames(25);
			Assert.Equal(.25f, bar.anchorMax.x, 3);
			Assert.Equal(1f, bar.anchorMax.y);
			// Adding 50 back gives 0.75.
			P.stats.vitality.diffCharged(50);
			Scene.Frames(30);
			Assert.Equal(.75f, bar.anchorMax.x, 3);
		}

		[Fact]
		public void J27_StatsPanel_DrawsStatsSlidesOpenAndForceCloses()
		{
			var ui = Build();
			var s = ui.stats;
			var rt = (RectTransform)s.transform;
			P.stats.gold.add(1234);
			s.onDownSideButtton(new PointerEventData());
			// Pressing the side button offsets the panel by 90 of the 1080 reference width.
			Assert.Equal(90f / 1080, rt.anchorMin.x, 4);
			s.onDragSideButtton(Drag(400));
			// Dragging 400 adds to that press offset: (90 + 400) / 1080.
			Assert.Equal(490f / 1080, rt.anchorMin.x, 4);
			Assert.Equal(1 + 490f / 1080, rt.anchorMax.x, 4);
			s.onUpSideButtton(new PointerEventData());
			Scene.Frames(60);
			Assert.True(s.isOpen);
			// Released past the threshold, the panel slides fully open, with anchorMin.x at 1 and
			// anchorMax.x at 2.
			Assert.Equal(new Vector2(1, 2), new Vector2(rt.anchorMin.x, rt.anchorMax.x));
			Assert.Equal(1f, s.floorSet.alpha, 3);
			Assert.Equal("hero", s.characterName.text);
			Assert.Equal(s.SwordMasterIcon, s.classIcon.sprite);
			// The values of a fresh Sword character with the 1234 gold added above.
			Assert.Equal(new[] { "6", "6", "0", "100", "100", "3", "6", "57", "1234", "0" },
				new[] { s.strengthValue, s.dexterityValue, s.defenceValue, s.vitalityValue, s.vitalityNowValue, s.damageLowValue, s.damageHighValue, s.speedValue, s.goldValue, s.killValue }.Select(x => x.text));

			Universe.Language = SystemLanguage.Japanese;
			s.updateFloor("Floor12");
			Assert.Equal(new[] { "12F", "12F", "第12層" }, new[] { s.floorNumberText.text, s.floorNumberBaseText.text, s.floorNameText.text });
			Universe.Language = SystemLanguage.English;
			s.updateFloor("Floor12");
			Assert.Equal("Floor 12", s.floorNameText.text);
			s.updateFloor("Title");
			// A scene name without a floor number clears both texts.
			Assert.Equal("", s.floorNumberText.text + s.floorNameText.text);

			// forceClose snaps back to (0, 1) at once, with no frames run.
			s.forceClose();
			Assert.False(s.isOpen);
			Assert.Equal(new Vector2(0, 1), new Vector2(rt.anchorMin.x, rt.anchorMax.x));
			Assert.Equal(0f, s.floorSet.alpha);
			Assert.Equal(State.Normal, UIRoot.getUIState());
		}

		[Fact]
		public void StatsPanel_ReleaseOpensOnlyPast30Percent()
		{
			var s = Build().stats;
			var rt = (RectTransform)s.transform;
			Func<float, bool> release = dx =>
			{
				s.onDownSideButtton(new PointerEventData());
				s.onDragSideButtton(Drag(dx));
				s.onUpSideButtton(new PointerEventData());
				Scene.Frames(30);
				return s.isOpen;
			};
			// With the 90 press offset, 220 gives 310 / 1080 (about 28.7 percent) and stays
			// closed, 250 gives 340 / 1080 (about 31.5 percent) and opens, and 200 gives about
			// 26.9 percent.
			Assert.False(release(220));
			Assert.Equal(0f, rt.anchorMin.x);
			Assert.True(release(250));
			Assert.Equal(1f, rt.anchorMin.x);
			Assert.False(release(200));
			Assert.Equal(0f, rt.anchorMin.x);
			// Closed during the open slide: it stays closed.
			s.doOpenTween();
			Scene.Frames(5);
			s.doCloseTween();
			Scene.Frames(30);
			Assert.Equal(new Vector2(0, 1), new Vector2(rt.anchorMin.x, rt.anchorMax.x));
			Assert.Equal(0f, s.floorSet.alpha);
			s.onDownSideButtton(new PointerEventData());
			// A drag far past the width stops anchorMin.x at 1.
			s.onDragSideButtton(Drag(5000));
			Assert.Equal(1f, rt.anchorMin.x);
		}

		[Fact]
		public void J31_SmallWidgets_VersionLanguageTextNewInfoManualStatsLinkFitter()
		{
			var ui = Build();
			var t = ui.root.transform;
			var version = Widget<UITextApplicationVersion>(t, c => c.gameObject.AddComponent<Text>());
			// The version widget shows Application.version.
			Assert.Equal(Application.version, version.GetComponent<Text>().text);

			var text = Widget<UITextChangeByLanguage>(t, c => { c.gameObject.AddComponent<Text>(); c.english = "Hello"; c.japanese = "こんにちは"; }).GetComponent<Text>();
			Scene.Frames(1);
			Assert.Equal("Hello", text.text);
			Universe.Language = SystemLanguage.Japanese;
			Scene.Frames(1);
			Assert.Equal("こんにちは", text.text);
			// A language with no text of its own shows the English one.
			Universe.Language = SystemLanguage.French;
			Scene.Frames(1);
			Assert.Equal("Hello", text.text);

			var info = (RectTransform)ui.newInfo.transform;
			ui.newInfo.isOpen = true;
			Scene.Frames(45);
			// Fully open after 45 frames, and back at (0, 300) 45 frames after closing.
			Assert.Equal(new Vector2(0, 0), info.anchoredPosition);
			ui.newInfo.isOpen = false;
			Scene.Frames(45);
			Assert.Equal(new Vector2(0, 300), info.anchoredPosition);

			ui.manualStats.doOpen();
			ui.manualStats.doClose();
			Assert.Equal(0f, Alpha(ui.manualStats));

			var parent = (RectTransform)UiScene.Go("LinkParent", t).transform;
			parent.sizeDelta = new Vector2(300, 200);
			var fit = Widget<UILinkFitter>(t, c => { c.parent = parent; c.isFitScaleWidth = true; });
			var fr = (RectTransform)fit.transform;
			fr.sizeDelta = new Vector2(10, 20);
			Scene.Frames(1);
			// With only isFitScaleWidth set, the width follows the parent's 300 and the height
			// stays 20; with isFitScalHeight as well, both follow.
			Assert.Equal(new Vector2(300, 20), fr.sizeDelta);
			fit.isFitScalHeight = true;
			parent.sizeDelta = new Vector2(400, 250);
			Scene.Frames(1);
			Assert.Equal(new Vector2(400, 250), fr.sizeDelta);
		}
	}
}
