/*
 * Manages the game's root UI as a single instance that static methods reach through `_instance`,
 * which `Awake` sets; `Start` then hooks up the death-cover buttons and sets `initialized`.
 * `getUIState` works out which panel is in front by polling each panel controller's `isOpen` flag,
 * and `resetForceClosePanels` closes all of them. On death, `openDeadCover` locks the root canvas
 * group, fills in the penalty text, and fades in either the revive cover or the quit cover after a
 * delay. A click on that cover then either revives the player or quits. The class also loads item
 * icons from Resources and gives static access to the hold pointer, the interaction blocker and
 * the main window area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace SyvoNo.Triglav
{
	[DisallowMultipleComponent]
	public class UIRoot : MonoBehaviour
	{
		/// <summary>
		/// UI states. `getUIState` sets most of them; `Init` keeps it from polling the panels.
		/// </summary>
		public enum UIState
		{
			Init = 0,
			Normal,
			TreasureChestPanel,
			StatsPanel,
			ShopPanel,
			StroragePanel,
			ItemInfoPanel,
			PauseMenuPanel,
			RecordPanel,
			OptionPanel,
			QuickGuidePanel,
			ExitDialog,
		}

#pragma warning disable
		/// <summary>
		/// Set at the end of `init` and cleared in `OnDestroy`, so other code can tell whether the
		/// root UI is live.
		/// </summary>
		public static bool	initialized;

		public CanvasGroup	coverCanvasGroup;
		public CanvasGroup	deadCoverTemp;
		public AudioClip	deadTempSE;
		public CanvasGroup	deadCoverRip;
		public AudioClip	deadRipSE;
		public GameObject	puppetScapegoatEffectPrefab;
		/// <summary>
		/// Format arguments: {0} is the XP lost and {1} is the Gold lost;
		/// `setDeadCoverPenaltyValues` passes them in that order.
		/// </summary>
		[Multiline]public string	deadCoverLost_jp = "{0:#,0} XPと{1:#,0} Goldを失った";
		[Multiline]public string	deadCoverLost_en = "Death takes {0:#,0} XP and {1:#,0} Gold";
		public Text			deadCoverLostValueText;

		public GameObject	interactionBlocker;

		public UIToggleButtonEvent	HealButton;
		public UIToggleButtonEvent	SpecialButton;

		public	Image	holdPointer;

		public static UIState uiState;

		private static UIRoot _instance;
		public static string iconPath = "Items/Icons/";
		static string blankIconName = "_blank_item";
		public Sprite emptySprite;
		
		/// <summary>
		/// Seconds before the death sound and the fade start. With the 1.2 s fade, the cover
		/// accepts clicks 3.0 s after `fadeInDeadCover`.
		/// </summary>
		const float deadWillCoverWait = 1.8f;
		const float deadCoverFadeinTime = 1.2f;
		const Ease deadCoverFadeinEase = Ease.InQuad;

		public static bool isRevive;
		/// <summary>
		/// True from the start of the death-cover fade until it completes. While true, both cover
		/// click handlers return without acting.
		/// </summary>
		static bool isDeadCoverfadeined;
#pragma warning restore

		void Start()
		{
			init();
		}

		void OnDestroy()
		{
			initialized = false;
		}

		/// <summary>
		/// Needs `deadCoverTemp` and `deadCoverRip` to each carry a `Button`, or `GetComponent`
		/// returns null and `AddListener` throws.
		/// </summary>
		void init()
		{
			uiState = UIState.Normal;
			Button btn = deadCoverTemp.GetComponent<Button>();
			btn.onClick.AddListener(onclickDeadCoverForRiv);
			btn = deadCoverRip.GetComponent<Button>();
			btn.onClick.AddListener(onclickDeadCoverForRip);

			initialized = true;
		}

		public static Rect mainGameWindowRect
		{
			get{
				// Looks up the frame fitter in the children on each call. It needs `Awake` to have
				// run so `_instance` is set.
				UIFrameFitter	frameFitter = _instance.GetComponentInChildren<UIFrameFitter>();
				return frameFitter.windowRect;
			}
		}

		/// <summary>
		/// Checks panels from the top down, so the first open one wins. For example, with both the
		/// option panel and the pause menu open, it returns `OptionPanel`. While the state is
		/// `Init`, it returns `Init` without polling.
		/// </summary>
		public static UIState getUIState()
		{
			if( uiState != UIState.Init ) {
				if(UIExitDialogController.instance.isOpen) {
					uiState = UIState.ExitDialog;
				} else if(UIQuickGuidePanelController.instance.isOpen) {
					uiState = UIState.QuickGuidePanel;
				} else if(UIOptionPanelController.instance.isOpen) {
					uiState = UIState.OptionPanel;
				} else if(UIRecordPanelController.instance.isOpen) {
					uiState = UIState.RecordPanel;
				} else if(UIPauseController.instance.isOpen ) {
					uiState = UIState.PauseMenuPanel;
				} else if(UIItemInfoPanelController.instance.isOpen ) {
					uiState = UIState.ItemInfoPanel;
				} else if(UIStatsPanelController.instance.isOpen) {
					uiState = UIState.StatsPanel;
				} else if(UIShopPanelController.instance.isOpen) {
					uiState = UIState.ShopPanel;
				} else if(UIStoragePanelController.instance.isOpen) {
					uiState = UIState.StroragePanel;
				} else {
					uiState = UIState.Normal;
				}
			}
			return uiState;
		}

		/// <summary>
		/// Closes every open panel through its own close method. The storage expansion panel only
		/// has its `isOpen` flag cleared.
		/// </summary>
		public static void resetForceClosePanels()
		{
			if( UIQuickGuidePanelController.instance.isOpen ) {
				UIQuickGuidePanelController.instance.doClose();
			}
			if( UIOptionPanelController.instance.isOpen ) {
				UIOptionPanelController.instance.close();
			}
 			if( UIPauseController.instance.isOpen ) {
				UIPauseController.instance.close();
			}
			if( UIItemInfoPanelController.instance.isOpen ) {
				UIItemInfoPanelController.instance.close();
			}
			if( UIRecordPanelController.instance.isOpen ) {
				UIRecordPanelController.instance.doClose();
			}
			if( UIStatsPanelController.instance.isOpen ) {
				UIStatsPanelController.instance.forceClose();
			}
			if( UIShopPanelController.instance.isOpen ) {
				UIShopPanelController.instance.doClose();
			}
			if( UIStoragePanelController.instance.isOpen ) {
				UIStoragePanelController.instance.doClose();
			}
			if( UITreasuryBoxViewController.instance.isOpen ) {
				UITreasuryBoxViewController.instance.close();
			}
			if( UIStorageExpansionPanelController.instance.isOpen ) {
				UIStorageExpansionPanelController.instance.isOpen = false;
			}
		}

		public static void updateHoldPointer(bool	visible, Vector2 position, float progress)
		{
			CommonHelper.updateHoldPointer(_instance.holdPointer, visible, position, progress);
		}
		public static void updateHoldPointer(RectTransform rectTransform, Vector2 pos, bool visible, float progress)
		{
			CommonHelper.updateHoldPointer(_instance.holdPointer, rectTransform, pos, visible, progress);
		}
		public static Sprite loadItemIcon(string name)
		{
			Sprite	target = Resources.Load<Sprite>(iconPath + name);
			if( target == null ) {
				target = Resources.Load<Sprite>(iconPath + blankIconName);
			}
			return target;
		}
		/// <summary>
		/// Coroutine run by the caller. The image stays transparent until the asynchronous load
		/// finishes, then becomes opaque white so the sprite shows in its own colors.
		/// </summary>
		public static IEnumerator loadItemIcon(string iconName, Image target)
		{
			target.color = Color.clear;
			ResourceRequest	hLoad = Resources.LoadAsync<Sprite>(iconPath + iconName);
			while (!hLoad.isDone) {
				yield return 0;//nullでは遅い。
			}
			target.sprite = hLoad.asset as Sprite;
			target.color = Color.white;
		}

		/// <summary>
		/// The parameter hides the static field of the same name, which is why the assignment names
		/// the class. Interaction on the root canvas group stays off until `reviveProc` turns it
		/// back on.
		/// </summary>
		public static void openDeadCover(bool isRevive, long goldPenalty=0, long experiencePenalty=0)
		{
			UIRoot.isRevive = isRevive;
			CanvasGroup		cg = instance.GetComponent<CanvasGroup>();
			CommonHelper.setEnableInteractableCanvasGroup(cg, false);

			// Only the revive cover shows the penalty text.
			CanvasGroup		cover;
			if( isRevive ) {
				cover = _instance.deadCoverTemp;
				setDeadCoverPenaltyValues(goldPenalty, experiencePenalty);
			} else {
				cover = _instance.deadCoverRip;
			}
			// The fade is only scheduled here; panels close right away while the cover is still
			// invisible.
			fadeInDeadCover(cover, isRevive);

			resetForceClosePanels();
		}

		static void setDeadCoverPenaltyValues(long goldPenalty, long experiencePenalty)
		{
			string	valuesMsg;
			switch (Universe.Language) {
				case SystemLanguage.Japanese:
					valuesMsg = instance.deadCoverLost_jp;
					break;
				default:
					valuesMsg = instance.deadCoverLost_en;
					break;
			}
			instance.deadCoverLostValueText.text = string.Format(valuesMsg, experiencePenalty, goldPenalty);
		}

		/// <summary>
		/// Turns the blocker on now. After `deadWillCoverWait` seconds, measured without time
		/// scaling (last argument `true`), it plays the sound and fades the cover in. Only when the
		/// fade completes do the cover's raycasts, interaction and the flag get released.
		/// </summary>
		static void fadeInDeadCover(CanvasGroup cover, bool isRevive)
		{
			isDeadCoverfadeined = true;
			setInteractionBlocker(true);
			//SE再生
			DOVirtual.DelayedCall( deadWillCoverWait, () =>
				{
					doPlayDeadCoverSE(isRevive);
					CommonHelper.canvasGroupFader(cover, true, false, true, deadCoverFadeinTime, deadCoverFadeinEase)
						.OnComplete(
							() => {
							cover.interactable = true;
							cover.blocksRaycasts = true;
							cover.ignoreParentGroups = false;
							isDeadCoverfadeined = false;
							setInteractionBlocker(false);
						});
				},true);
		}

		/// <summary>
		/// A null clip for the chosen outcome means no sound plays.
		/// </summary>
		static void doPlayDeadCoverSE(bool isRevive)
		{
			AudioClip	clip = null;
			if( isRevive ) {
				if( _instance.deadTempSE != null ) {
					clip = _instance.deadTempSE;
				}
			} else {
				if( _instance.deadRipSE != null ) {
					clip = _instance.deadRipSE;
				}
			}
			if( clip != null ) {
				CommonHelper.audioUIPlayOneShot(clip, instance.transform);
			}
		}

		void onclickDeadCoverForRiv()
		{
			if( isDeadCoverfadeined ) {
				return;
			}
			reviveProc();
		}
		void onclickDeadCoverForRip()
		{
			if( isDeadCoverfadeined ) {
				return;
			}
			SystemRoot.deadToQuit();
		}

		/// <summary>
		/// Order: revive the player first, then give input back to the root group, then hide the
		/// revive cover, then clear the items that were in use.
		/// </summary>
		void reviveProc()
		{
			SystemRoot.instance.doRevive();
			CommonHelper.setEnableInteractableCanvasGroup(GetComponent<CanvasGroup>(), true);
			CommonHelper.setEnableCanvasGroup(_instance.deadCoverTemp, false);
			UIInventoryController.removeAllUsingItems();
		}

		public static bool mainWindowContainsScreenPoint(Vector2	point)
		{
			UIFrameFitter	framer = UIFrameFitter.instance;
			return RectTransformUtility.RectangleContainsScreenPoint(framer.stageTouchArea, point);
		}

		/// <summary>
		/// Needs `_instance` to be set, so it only works after `Awake`.
		/// </summary>
		public static void setInteractionBlocker(bool isEnable)
		{
			_instance.interactionBlocker.SetActive(isEnable);
		}

		public static void setCover(bool isEnable)
		{
			setInteractionBlocker(isEnable);
			CommonHelper.setEnableCanvasGroup(_instance.coverCanvasGroup, isEnable);
		}

		public static UIRoot instance {get{return _instance;}}
		void Awake()
		{
			_instance = this;
		}
	}
}
