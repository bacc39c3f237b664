/*
 * Rebuilds the game's UI hierarchy in code for tests. Ui holds a reference to each panel and
 * helper. UiScene.Build creates every object under one inactive root canvas, sets the fields the
 * scene would set and wires button clicks to panel methods by name. It then activates the root, so
 * Awake and OnEnable run on a complete hierarchy. Fill gives each panel's remaining empty public
 * UI fields a generated child named after the field, so explicit setup is only needed where names,
 * children or values matter. Every object gets a RectTransform, and panels start hidden as
 * CanvasGroups at alpha 0.
 */
using System;
using System.Linq;
using System.Reflection;
using SyvoNo.Triglav;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Tests
{
	/// <summary>The game's UI as its scene holds it: the root canvas with UIRoot and every panel under it.</summary>
	public class Ui
	{
		/// <summary>
		/// The root canvas; find searches beneath it and button beneath a given panel.
		/// </summary>
		public GameObject root;
		public UIRoot uiRoot;
		public CanvasGroup rootGroup;
		public UIExitDialogController exitDialog;
		public UIQuickGuidePanelController quickGuide;
		public UIOptionPanelController option;
		public AudioMixer mixer;
		public UIRecordPanelController record;
		public UIPauseController pause;
		public UIItemInfoPanelController itemInfo;
		public UIStatsPanelController stats;
		public UIShopPanelController shop;
		public UIStoragePanelController storage;
		public UITreasuryBoxViewController treasuryBoxView;
		public UIStorageExpansionPanelController storageExpansion;
		public IAP_Manager iap;
		public UIWaitCoverController waitCover;
		public UIFrameFitter frameFitter;
		public UIManualStats manualStats;
		public UIReviewController review;
		public UISavedToastController savedToast;
		public UIPlayerLifeBarController lifeBar;
		public UIBarGaugeController lifeGauge;
		public UIAudioLibrary audioLibrary;
		public UINewInfoPanel newInfo;

		/// <summary>A descendant of the root by path (e.g. "ItemInfo/InventoryButtons/remove").</summary>
		public Transform find(string path) { return root.transform.Find(path); }
		/// <summary>The named button under a panel's object (any depth).</summary>
		public Button button(Component panel, string name) { return panel.GetComponentsInChildren<Button>(true).First(b => b.name == name); }
		/// <summary>The UI sound clip of that name in the audio library.</summary>
		public AudioClip clip(string name) { return audioLibrary.clips.First(c => c.name == name); }
	}

	/// <summary>
	/// Builds the whole UI inactive, sets every field the scene sets, then activates it (Awake/OnEnable as on
	/// scene load) and runs two frames (Start). Call after Scene.Game().
	/// </summary>
	public static class UiScene
	{
		/// <summary>
		/// These names are used both for the audio library's clips and for ItemInfo's clip-name
		/// fields, so clip(name) finds what the panel asks for.
		/// </summary>
		public static readonly string[] uiClips = { "lock", "unlock", "move", "toInventory", "sell", "remove" };

		public static Ui Build(Action<Ui> setup = null)
		{
			var ui = new Ui();
			var root = ui.root = new GameObject("UIRoot", typeof(RectTransform));
			// The root stays inactive until every field is set; activating earlier would run Awake
			// and OnEnable on half-wired panels.
			root.SetActive(false);
			((RectTransform)root.transform).sizeDelta = new Vector2(1080, 1920);
			root.AddComponent<Canvas>();
			// The reference resolution matches the root's own 1080 x 1920 size.
			root.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
			ui.rootGroup = root.AddComponent<CanvasGroup>();
			var t = root.transform;

			var r = ui.uiRoot = root.AddComponent<UIRoot>();
			r.coverCanvasGroup = Group("Cover", t);
			r.deadCoverTemp = Group("DeadCoverTemp", t);
			r.deadCoverTemp.gameObject.AddComponent<Button>();
			r.deadCoverLostValueText = Txt("LostValue", r.deadCoverTemp.transform);
			r.deadCoverRip = Group("DeadCoverRip", t);
			r.deadCoverRip.gameObject.AddComponent<Button>();
			r.deadTempSE = Clip("deadTemp");
			r.deadRipSE = Clip("deadRip");
			r.puppetScapegoatEffectPrefab = EngineHost.CreatePrefab("PuppetScapegoatEffect", typeof(RectTransform));
			r.interactionBlocker = Go("InteractionBlocker", t, typeof(Image));
			// Starts inactive; tests read its activeSelf as the signal that the cover is on.
			r.interactionBlocker.SetActive(false);
			r.HealButton = Go("HealButton", t, typeof(Button)).AddComponent<UIToggleButtonEvent>();
			r.SpecialButton = Go("SpecialButton", t, typeof(Button)).AddComponent<UIToggleButtonEvent>();
			r.holdPointer = Img("HoldPointer", t);
			r.holdPointer.enabled = false;
			r.emptySprite = Spr("empty");

			ui.frameFitter = Go("FrameFitter", t).AddComponent<UIFrameFitter>();
			var stage = ui.frameFitter.stageTouchArea = Rt(Go("StageTouchArea", ui.frameFitter.transform));
			// The touch area is 1080 x 1440 inside the 1080-wide root.
			stage.sizeDelta = new Vector2(1080, 1440);

			ui.lifeBar = Go("LifeBar", t).AddComponent<UIPlayerLifeBarController>();
			var bar = Go("Bar", ui.lifeBar.transform, typeof(Image));
			ui.lifeBar.bar = Rt(bar);
			// Anchored from 0 to 1, so anchorMax.x reads as the filled fraction: full life gives
			// 1, and losing 75 of 100 gives 0.25.
			ui.lifeBar.bar.anchorMin = Vector2.zero;
			ui.lifeBar.bar.anchorMax = Vector2.one;
			ui.lifeGauge = bar.AddComponent<UIBarGaugeController>();
			ui.lifeGauge.bar = bar.GetComponent<Image>();

			// Built visible (hidden is false); it slides by moving anchorMin.x from 0 toward 1,
			// with anchorMax.x kept one ahead.
			ui.stats = Panel<UIStatsPanelController>("StatsPanel", t, false);
			var srt = Rt(ui.stats.gameObject);
			srt.anchorMin = new Vector2(0, 0);
			srt.anchorMax = new Vector2(1, 1);
			// Set before Fill, which skips fields already holding a live object, so these keep
			// their hand-built children.
			ui.stats.floorSet = Group("FloorSet", ui.stats.transform);
			ui.stats.floorNumberText = Txt("floorNumberText", ui.stats.floorSet.transform);
			ui.stats.floorNameText = Txt("floorNameText", ui.stats.floorSet.transform);
			Fill(ui.stats);

			ui.shop = Panel<UIShopPanelController>("ShopPanel", t);
			ui.shop.itemTemplate = ItemTemplate(Go("Content", ui.shop.transform).transform, true);
			ui.shop.priceColor = Color.white;
			ui.shop.highPriceColor = Color.red;
			Fill(ui.shop);

			ui.storage = Panel<UIStoragePanelController>("StoragePanel", t);
			ui.storage.itemTemplate = ItemTemplate(Go("Content", ui.storage.transform).transform, false);
			var g = ui.storage.slotCountColorEffect = new Gradient();
			// Red at 0 to yellow at 1, fully opaque at both ends.
			g.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.yellow, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
			Fill(ui.storage);

			ui.storageExpansion = Panel<UIStorageExpansionPanelController>("StorageExpansionPanel", t);
			var x = ui.storageExpansion;
			// The three texts are named complete, cancel and failed; PurchaseTests.Response
			// returns the name of whichever one is active.
			x.responseDialog = Group("ResponseDialog", x.transform);
			x.responceText_complete = Txt("complete", x.responseDialog.transform);
			x.responceText_cancel = Txt("cancel", x.responseDialog.transform);
			x.responceText_failed = Txt("failed", x.responseDialog.transform);
			x.offlineCover = Group("OfflineCover", x.transform);
			// Fill must run before the loop below, because it creates the buttonAdd fields the
			// loop reads; without it GetValue would return null.
			Fill(x);
			foreach (var n in new[] { 5, 10, 20, 30, 50, 100 })
				Wire((Button)typeof(UIStorageExpansionPanelController).GetField("buttonAdd" + n).GetValue(x), x, "onBuySlotAdd" + n);
			Wire(Btn("close", x.transform), x, "doClose");
			// addSlotButton was created by Fill on the storage panel above.
			Wire(ui.storage.addSlotButton, ui.storage, "doOpenSlotExpansionPanel");

			ui.treasuryBoxView = Panel<UITreasuryBoxViewController>("TreasuryBoxView", t);
			Fill(ui.treasuryBoxView);
			Wire(Btn("item", ui.treasuryBoxView.transform), ui.treasuryBoxView, "onTouchItem");

			ui.itemInfo = ItemInfo(t);

			ui.record = Panel<UIRecordPanelController>("RecordPanel", t);
			Fill(ui.record);
			ui.pause = Panel<UIPauseController>("PausePanel", t);

			var o = ui.option = Panel<UIOptionPanelController>("OptionPanel", t);
			Fill(o);
			o.audioMixer = ui.mixer = new AudioMixer { name = "Mixer" };
			// The order fixes the dropdown index: 1 is Japanese, 4 French and 7 Russian, as the
			// option tests expect.
			o.languageDropDown.options = new[] { "English", "Japanese", "ChineseSimplified", "ChineseTraditional", "French", "Polish", "Portuguese", "Russian", "Spanish" }.Select(s => new Dropdown.OptionData(s)).ToList();
			// Volume sliders run from -80 to 0, the range the saved volumes and mixer values fall
			// in.
			foreach (var s in new[] { o.masterVolumeSlider, o.bgmVolumeSlider, o.seVolumeSlider }) { s.minValue = -80f; s.maxValue = 0f; }
			// These listeners are added at runtime and pass the control itself, so setting value
			// or isOn in a test calls the panel method.
			o.languageDropDown.onValueChanged.AddListener(_ => o.onChangeLanguageSelect(o.languageDropDown));
			o.autoHealToggle.onValueChanged.AddListener(_ => o.onChangeAutoHeal(o.autoHealToggle));
			o.autoAttackToggle.onValueChanged.AddListener(_ => o.onChangeAutoTarget(o.autoAttackToggle));
			o.masterVolumeSlider.onValueChanged.AddListener(_ => o.onChangeMasterVolume(o.masterVolumeSlider));
			o.bgmVolumeSlider.onValueChanged.AddListener(_ => o.onChangeBGMVolume(o.bgmVolumeSlider));
			o.seVolumeSlider.onValueChanged.AddListener(_ => o.onChangeSEVolume(o.seVolumeSlider));

			ui.quickGuide = Panel<UIQuickGuidePanelController>("QuickGuidePanel", t);
			// Three page objects, all created active; the quick guide tests expect exactly one
			// shown at a time once it opens.
			ui.quickGuide.pages = Enumerable.Range(0, 3).Select(i => Go("Page" + i, ui.quickGuide.transform)).ToArray();
			Fill(ui.quickGuide);
			Wire(ui.quickGuide.nextButton, ui.quickGuide, "doNext");
			Wire(ui.quickGuide.closeButton, ui.quickGuide, "doClose");

			ui.exitDialog = Panel<UIExitDialogController>("ExitDialog", t);
			Wire(Btn("leave", ui.exitDialog.transform), ui.exitDialog, "doExit");
			Wire(Btn("stay", ui.exitDialog.transform), ui.exitDialog, "doCloseDialog");
			ui.manualStats = Panel<UIManualStats>("ManualStats", t);
			ui.review = Panel<UIReviewController>("ReviewPanel", t);
			ui.waitCover = Panel<UIWaitCoverController>("WaitCover", t);
			ui.savedToast = Panel<UISavedToastController>("SavedToast", t);
			ui.iap = Go("IAP", t).AddComponent<IAP_Manager>();
			ui.audioLibrary = Go("UIAudio", t).AddComponent<UIAudioLibrary>();
			ui.audioLibrary.clips = uiClips.Select(Clip).ToArray();
			var ni = Go("NewInfoPanel", t);
			// The closed position; the panel slides between here and (0, 0) when isOpen changes.
			Rt(ni).anchoredPosition = new Vector2(0, 300);
			ui.newInfo = ni.AddComponent<UINewInfoPanel>();

			// Runs while the root is still inactive, so overrides such as an empty page list are
			// in place before Awake.
			setup?.Invoke(ui);
			root.SetActive(true);
			// Two frames, so every Start has run before a test reads anything.
			Scene.Frames(2);
			return ui;
		}

		static UIItemInfoPanelController ItemInfo(Transform parent)
		{
			var p = Panel<UIItemInfoPanelController>("ItemInfo", parent);
			var t = p.transform;
			p.normalQualityColor = Color.white; p.rareQualityColor = Color.yellow; p.artifactQualityColor = Color.magenta;
			p.normalGlowColor = Color.gray; p.rareGlowColor = new Color(1, 1, 0, .5f); p.artifactGlowColor = new Color(1, 0, 1, .5f);
			p.normalParamColor = Color.white; p.lesserParamColor = Color.red; p.greaterParamColor = Color.green;
			p.lockAudioClipName = "lock"; p.unlockAudioClipName = "unlock"; p.moveAudioClipName = "move";
			p.toInventoryAudioClipName = "toInventory"; p.sellItemAudioClipName = "sell"; p.removeAudioClipName = "remove";
			p.iconImage = Img("Icon", t);
			p.glowImage = Img("Glow", t);
			p.markImage = Img("Mark", t);
			p.nameText = Txt("Name", t);
			// Picks every public GameObject field whose lowercased name ends in _paramroot; the
			// Contains and StartsWith checks below are case-sensitive on the original name.
			foreach (var f in typeof(UIItemInfoPanelController).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name.ToLower().EndsWith("_paramroot")))
			{
				var n = f.Name;
				var row = Go(n, t);
				// Kill-on and Exp-on rows get a label and a gauge, damage rows get low, hyphen and
				// high texts, and picture rows an image; nosave rows stay empty, and every other
				// row gets param and unit texts.
				if (n.Contains("killOn") || n.Contains("ExpOn"))
				{
					Txt("basedon", row.transform);
					var gauge = Go("Gauge", row.transform).AddComponent<UIBarGaugeController>();
					gauge.bar = Img("Bar", gauge.transform);
				}
				else if (n.StartsWith("damage")) foreach (var c in new[] { "paramlow", "hyphen", "paramhigh" }) Txt(c, row.transform);
				else if (n.StartsWith("picture")) Img("image", row.transform);
				else if (!n.StartsWith("nosave")) { Txt("param", row.transform); Txt("unit", row.transform); }
				// The row is stored only after its children exist.
				f.SetValue(p, row);
			}
			p.inventoryButtonSet = Group("InventoryButtons", t);
			// onSlotMove takes a bool, which Wire cannot bind, so these buttons use runtime
			// lambdas instead.
			WireSlotMove(Btn("forward", p.inventoryButtonSet.transform), p, true);
			WireSlotMove(Btn("back", p.inventoryButtonSet.transform), p, false);
			Wire(Btn("remove", p.inventoryButtonSet.transform), p, "onSlotRemoveItem");
			Wire(Btn("sell", p.inventoryButtonSet.transform), p, "onSlotSellItem");
			p.tradeFromInventryButtonSet = Group("TradeButtons", t);
			// A second sell button, in the trade group, reaches the same handler as the inventory
			// one.
			Wire(Btn("sell", p.tradeFromInventryButtonSet.transform), p, "onSlotSellItem");
			p.storageFromInventryButtonSet = Group("StorageButtons", t);
			Wire(Btn("upload", p.storageFromInventryButtonSet.transform), p, "onMoveToStorage");
			p.exceptInventoryOwnerButtonSet = Group("OwnerButtons", t);
			Wire(Btn("move", p.exceptInventoryOwnerButtonSet.transform), p, "onToInventory");
			p.lockButton = Go("Lock", t).AddComponent<Toggle>();
			// A void persistent listener calls onLockButtonChange on each toggle change and drops
			// the bool.
			UnityEventTools.AddVoidPersistentListener(p.lockButton.onValueChanged, p.onLockButtonChange);
			Wire(Btn("close", t), p, "close");
			// Runs last, so it fills only what the explicit setup above left empty.
			Fill(p);
			return p;
		}

		static void WireSlotMove(Button b, UIItemInfoPanelController p, bool forward) { b.onClick.AddListener(() => p.onSlotMove(forward)); }

		/// <summary>A list item as the shop and storage clone it: a Button with "icon", "name" (and "price") children.</summary>
		static GameObject ItemTemplate(Transform content, bool price)
		{
			var go = Go("ItemTemplate", content, typeof(Image), typeof(Button));
			Img("icon", go.transform);
			Txt("name", go.transform);
			if (price) Txt("price", go.transform);
			return go;
		}

		/// <summary>Gives every still-empty public UI field of the panel a child (or asset) named after the field.</summary>
		static void Fill(Component panel)
		{
			foreach (var f in panel.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				// Skips a field that holds a value, unless that value is a destroyed Unity object,
				// whose bool conversion is false; such a field is refilled like a null one.
				if (f.GetValue(panel) is object v && !(v is UnityEngine.Object uo && !uo)) continue;
				var ft = f.FieldType;
				object val = null;
				// Sprites and clips become new assets; CanvasGroup, GameObject, RectTransform and
				// any Graphic or Selectable type, such as Text, Image, Button or Slider, get a
				// child named after the field; other field types stay null.
				if (ft == typeof(Sprite)) val = Spr(f.Name);
				else if (ft == typeof(AudioClip)) val = Clip(f.Name);
				else if (ft == typeof(CanvasGroup)) val = Group(f.Name, panel.transform);
				else if (ft == typeof(GameObject)) val = Go(f.Name, panel.transform);
				else if (ft == typeof(RectTransform)) val = Rt(Go(f.Name, panel.transform));
				else if (typeof(Graphic).IsAssignableFrom(ft) || typeof(Selectable).IsAssignableFrom(ft))
				{
					var go = Go(f.Name, panel.transform);
					var c = go.AddComponent(ft);
					// Each Selectable gets an Image on its own object as its target graphic, as
					// Btn does for hand-built buttons.
					if (c is Selectable s) s.targetGraphic = go.AddComponent<Image>();
					val = c;
				}
				if (val != null) f.SetValue(panel, val);
			}
		}

		static void Wire(Button b, object target, string method)
		{
			// CreateDelegate binds the named parameterless method on target and throws if none
			// matches, so a misspelled name fails Build at once.
			UnityEventTools.AddPersistentListener(b.onClick, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));
		}

		/// <summary>A panel hidden as the scene keeps it: its CanvasGroup at alpha 0, not interactable.</summary>
		static T Panel<T>(string name, Transform parent, bool hidden = true) where T : Component
		{
			var cg = Group(name, parent);
			// With hidden false, the panel is visible and takes input from the start.
			if (!hidden) { cg.alpha = 1; cg.interactable = cg.blocksRaycasts = true; }
			return cg.gameObject.AddComponent<T>();
		}

		public static GameObject Go(string name, Transform parent, params Type[] types)
		{
			// The RectTransform comes first, so every object lays out as a canvas child.
			var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(types).ToArray());
			go.transform.SetParent(parent, false);
			return go;
		}
		static RectTransform Rt(GameObject go) { return (RectTransform)go.transform; }
		static CanvasGroup Group(string name, Transform parent)
		{
			var cg = Go(name, parent).AddComponent<CanvasGroup>();
			// Groups start invisible and ignore input.
			cg.alpha = 0; cg.interactable = cg.blocksRaycasts = false;
			return cg;
		}
		static Text Txt(string name, Transform parent) { return Go(name, parent).AddComponent<Text>(); }
		static Image Img(string name, Transform parent) { return Go(name, parent).AddComponent<Image>(); }
		static Button Btn(string name, Transform parent) { var go = Go(name, parent, typeof(Image)); var b = go.AddComponent<Button>(); b.targetGraphic = go.GetComponent<Image>(); return b; }
		/// <summary>
		/// A 4 x 4 blank texture at one pixel per unit, named so tests can compare sprite names.
		/// </summary>
		static Sprite Spr(string name) { var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(.5f, .5f), 1f); s.name = name; return s; }
		/// <summary>
		/// 4410 mono samples at 44100 Hz is a tenth of a second, not streamed; tests find the clip
		/// by its name.
		/// </summary>
		static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }
	}
}
