/*
 * Shows the player's stats on a side panel that slides open by drag or tap. Stats arrive through
 * the static stats setter, and FixedUpdate copies them into the texts each physics step while the
 * panel is sliding, opening or open, or always in the editor. Pointer handlers shift the
 * RectTransform anchors directly. On release DOTween snaps the panel open or closed, and the floor
 * texts fade in only once an open tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace SyvoNo.Triglav {
public class UIStatsPanelController : MonoBehaviour {
	
	public bool isOpen = false;

	public Sprite SwordMasterIcon;
	public Sprite AxeMasterIcon;
	public Sprite daggerMasterIcon;
	public Text floorNumberBaseText;
	public CanvasGroup floorSet;
	public Text floorNumberText;
	public Text floorNameText;
	public Image classIcon;
	public Text characterName;
	public Text damageLowValue;
	public Text damageHighValue;
	public Text attackSpeed;
	public Text attackRange;
	public Text strengthValue;
	public Text defenceValue;
	public Text dexterityValue;
	public Text vitalityNowValue;
	public Text vitalityValue;
	public Text speedValue;
	public Text specialValue;
	public Text specialUnitText;
	public Text vitalityOnHitValue;
	public Text reflectionValue;
	public Text experienceValue;
	public Text goldValue;
	public Text killValue;

	/// <summary>
	/// Closed anchors cover the parent (0 to 1 on x); the opened pair below shifts the panel one
	/// full parent width to the right.
	/// </summary>
	private float closedAnchorMin = 0.0f;
	private float closedAnchorMax = 1.0f;
	private float closeDuration = 0.2f;
	private Ease closeEase = Ease.OutQuad;

	private float openedAnchorMin = 1.0f;
	private float openedAnchorMax = 2.0f;
	private float openDuration = 0.4f;
	private Ease openEase = Ease.OutExpo;

	private float referenceResolutionX = 1080;

	private bool isOpening = false;

	private const string specialZeroText = "No Delay";

	/// <summary>
	/// Slide offset in reference pixels: 0 is closed and referenceResolutionX is open, matching the
	/// two anchor pairs.
	/// </summary>
	private float panelSlide = 0;

	public int tabWidth = 90;
	private bool isSlideing = false;

	private static CommonStats _stats;
	public static CommonStats stats {
		set {
			_stats = value;
		}
	}

	private static UIStatsPanelController _instance;
	public static UIStatsPanelController instance {
		get {
			return _instance;
		}
	}

	private void Awake() {
		_instance = this;
	}

	private void Start() {
		floorSet.DOKill ();
		floorSet.setEnableCanvasGroup (false);

		var rt = GetComponentInParent<CanvasScaler> ();
		referenceResolutionX = rt.referenceResolution.x;
	}

	private void FixedUpdate() {
		doUpdateStatsValues (_stats);
	}

	private void updateClassIcon() {
		// Assigns only on change, since this runs on every refreshed step; a class other than
		// these three keeps the current icon.
		switch(PlayerController.instance.playerClass) {
			case Universe.PlayerClass.Sword:
				if (classIcon.sprite != SwordMasterIcon) {
					classIcon.sprite = SwordMasterIcon;
				}
				break;
			case Universe.PlayerClass.Axe:
				if (classIcon.sprite != AxeMasterIcon) {
					classIcon.sprite = AxeMasterIcon;
				}
				break;
			case Universe.PlayerClass.Dagger:
				if (classIcon.sprite != daggerMasterIcon) {
					classIcon.sprite = daggerMasterIcon;
				}
				break;
		}
	}

	public void updateFloor(string sceneName) {
		// Scene names not in FloorNameDefine clear all three floor texts rather than keep the
		// previous floor.
		if (FloorNameDefine.names.ContainsKey (sceneName)) {
			FloorNameDataSet nameSet = FloorNameDefine.names [sceneName];

			string floorString = nameSet.getFloorNumberString ();
			floorNumberText.text = floorString;
			floorNumberBaseText.text = floorString;

			setFloorName (floorNameText, nameSet);
		} else {
			floorNumberText.text = string.Empty;
			floorNumberBaseText.text = string.Empty;
			floorNameText.text = string.Empty;
		}
	}
	private static void setFloorName(Text nameText, FloorNameDataSet nameSet) {
		SystemLanguage sl = Universe.Language;
		switch (sl) {
		case SystemLanguage.Japanese:
			nameText.text = nameSet.jp;
			break;
		default:
			nameText.text = nameSet.en;
			break;
		}
	}

	private void doUpdateStatsValues(CommonStats stats) {
		// Skips the work while the panel is hidden, except in the editor.
		if (!isSlideing && !isOpening && !isOpen && !Application.isEditor)
			return;

		if (stats == null)
			return;

		updateClassIcon ();

		characterName.text = stats.dispName;
		attackSpeed.text = Mathf.RoundToInt (stats.attackTime.mathTotal ()).ToString ();
		attackRange.text = Mathf.RoundToInt (stats.attackDistance.mathTotal ()).ToString ();

		float strengthVal = stats.strength.mathTotal ();
		strengthValue.text = Mathf.RoundToInt (strengthVal).ToString ();
		defenceValue.text = Mathf.RoundToInt (stats.defense.mathTotal ()).ToString ();
		dexterityValue.text = Mathf.RoundToInt (stats.dexterity.mathTotal ()).ToString ();

		vitalityNowValue.text = Mathf.RoundToInt (stats.vitality.getCharged ()).ToString ();
		vitalityValue.text = Mathf.RoundToInt (stats.vitality.mathTotal ()).ToString ();

		//CAUTION:ダメージはアイテム、ステータス、装備によって変動するので、Mathはしないが表示上のステータスのmathをそのまま入れる
		damageLowValue.text = Mathf.RoundToInt (stats.damage.mathTotalLow()+(strengthVal/2)).ToString ();
		// Strength adds half its value to the low damage bound and all of it to the high bound:
		// low 5, high 9 and strength 20 show 15 and 29.
		damageHighValue.text = Mathf.RoundToInt (stats.damage.mathTotalHigh()+strengthVal).ToString ();

		// Shown on a scale of ten against dTriglavSpeed and floored: a speed 1.25 times that base
		// shows 12.
		string speedDispString = string.Format ("{0:0}", Mathf.FloorToInt((stats.speed.mathTotal () / CommonStats.dTriglavSpeed) * 10)); 
		speedValue.text = speedDispString;

		updateSpecialParam (stats);

		vitalityOnHitValue.text = Mathf.RoundToInt (stats.leech.getCharged () * 100).ToString ();
		reflectionValue.text = Mathf.RoundToInt (stats.reflect.mathTotal () * 100).ToString();

		experienceValue.text = stats.experience.read ().ToString ();

		goldValue.text = stats.gold.read ().ToString ();
		killValue.text = stats.kill.read ().ToString ();
	}

	private void updateSpecialParam(CommonStats stats) {
		// Zero or less shows the no-delay text and hides the unit; otherwise the remaining time is
		// rounded to a whole number.
		if (stats.special.mathTotal () <= 0) {
			specialValue.text = specialZeroText;
			specialUnitText.gameObject.SetActive (false);
		} else {
			float remain =  PlayerController.mathSpecialTime (stats);
			string remainString = string.Format ("{0:0}", remain); 
			specialValue.text = remainString;

			specialUnitText.gameObject.SetActive (true);
		}
	}

	/******  Slide  *******/
	public void onDownSideButtton(BaseEventData data) {
		var rt = this.transform as RectTransform;
		// A press resets the offset to tabWidth, so the panel peeks out before any drag.
		panelSlide = tabWidth;
		setSidePanelSlide (rt, panelSlide);
	}

	public void onUpSideButtton(BaseEventData data) {
		var rt = this.transform as RectTransform;
		// Release snaps open once the left anchor passes 0.3 of the parent width, which is 324
		// pixels on a 1080 reference width.
		if (rt.anchorMin.x > 0.3)
			doOpenTween ();
		else
			doCloseTween ();

		isSlideing = false;
	}

	public void onDragSideButtton(BaseEventData data) {
		isSlideing = true;
		var ev = data as PointerEventData;
		var rt = this.transform as RectTransform;
		// Deltas add up into the offset, clamped between closed (0) and fully open
		// (referenceResolutionX).
		panelSlide += ev.delta.x;
		panelSlide = Mathf.Clamp (panelSlide, 0, referenceResolutionX);
		setSidePanelSlide(rt, panelSlide);
	}

	private void setSidePanelSlide(RectTransform rt, float pSlide) {
		// Both anchors shift by the same amount so the panel keeps its width: 540 of 1080 gives
		// anchorMin 0.5 and anchorMax 1.5.
		float slideAnchor = pSlide / referenceResolutionX;
		rt.anchorMin = new Vector2 (slideAnchor, rt.anchorMin.y);
		rt.anchorMax = new Vector2 (1.0f + slideAnchor, rt.anchorMax.y);
	}

	/****  Tween  ****/
	public void doOpenTween() {
		// isOpening keeps stats refreshing until the anchors arrive; isOpen and panelSlide change
		// at once, so a new drag starts from the open offset.
		isOpening = true;

		floorSet.DOKill ();
		floorSet.setEnableCanvasGroup (false);

		var rt = this.transform as RectTransform;
		rt.DOAnchorMin (new Vector2 (openedAnchorMin, rt.anchorMin.y), openDuration).SetEase (openEase);
		rt.DOAnchorMax (new Vector2 (openedAnchorMax, rt.anchorMax.y), openDuration).SetEase (openEase).OnComplete(() => {
			floorSet.DOKill ();
			floorSet.DOFade (1, 0.6f);
			isOpening = false;
		});

		panelSlide = referenceResolutionX;
		isOpen = true;
	}

	public void doCloseTween() {
		isOpening = false;

		floorSet.DOKill ();
		floorSet.setEnableCanvasGroup (false);

		var rt = this.transform as RectTransform;
		// Kills any running anchor tween, such as an unfinished open, so it cannot work against
		// the close.
		rt.DOKill ();
		rt.DOAnchorMin (new Vector2 (closedAnchorMin, rt.anchorMin.y), closeDuration).SetEase (closeEase);
		rt.DOAnchorMax (new Vector2 (closedAnchorMax, rt.anchorMax.y), closeDuration).SetEase (closeEase);


		panelSlide = 0;
		isOpen = false;
	}

	//開いてる状態から強制的に初期化したい時（移動して初期化したい時）は閉じ方だとかなりの速さでDOTweenが起動
	public void forceClose() {
		// Same end state as doCloseTween, but the anchors are written directly, so the panel is
		// closed in the same frame.
		isOpening = false;

		floorSet.DOKill ();
		floorSet.setEnableCanvasGroup (false);

		var rt = this.transform as RectTransform;
		rt.DOKill ();
		rt.anchorMin = new Vector2 (closedAnchorMin, rt.anchorMin.y);
		rt.anchorMax = new Vector2 (closedAnchorMax, rt.anchorMax.y);

		panelSlide = 0;
		isOpen = false;
	}

	/****  Button Functions  ****/
	public void doOpenRecordPanel() {
		if (UIRecordPanelController.instance != null) {
			UIRecordPanelController.instance.doOpen ();
		}
	}
}

}
