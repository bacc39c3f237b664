/*
 * Shows one item's details in a panel and carries out the actions its buttons trigger, for items
 * opened from the inventory, a shop, a trade, storage or a treasure box. open stores the item ID,
 * owner kind, slot index and box, then doDraw picks the item's stats from ItemLiblary. It fills
 * each stat row through the static setupParam and setupBasedOnParam helpers, which colour a value
 * against a base item. setButtonMode then shows the button set for the owner kind. The button
 * handlers act on the stored itemID and ownerSlotIndex and end with close, which clears the ID and
 * box and hides the panel through its CanvasGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav {
	/// <summary>
	/// The static instance is assigned in Awake, so the last panel to wake is the one reached
	/// through instance, and through it the static getItemQualityColor.
	/// </summary>
	public class UIItemInfoPanelController : MonoBehaviour {

		/// <summary>
		/// True from open until close; it is set here but not read anywhere in this class.
		/// </summary>
		public bool isOpen = false;
		/// <summary>
		/// Raised for the span of setButtonMode, so that if onLockButtonChange runs when
		/// lockButton.isOn is assigned there, it plays no lock or unlock sound.
		/// </summary>
		bool isOpening = false;

		/// <summary>
		/// Which screen asked for the panel; it picks the button set, whether a price row appears,
		/// and which branch onToInventory takes.
		/// </summary>
		public ItemInfoRequestOwer requestOwner;

		private const int inspectorSpace = 10;

		/// <summary>
		/// Quality colours go to the name text and the mark image, and getItemQualityColor hands
		/// them out to other code.
		/// </summary>
		public Color normalQualityColor;
		public Color rareQualityColor;
		public Color artifactQualityColor;

		[Space(inspectorSpace)]
		public Color normalGlowColor;
		public Color rareGlowColor;
		public Color artifactGlowColor;

		[Space(inspectorSpace)]
		public Color normalParamColor;
		public Color lesserParamColor;
		public Color greaterParamColor;

		/// <summary>
		/// Built in init from the three param colours and passed into the static setup helpers,
		/// which cannot read instance fields.
		/// </summary>
		Dictionary<ItemParameterQuality, Color> paramColors;

		[Space(inspectorSpace)]
		public Sprite otherMarkIcon;
		public Sprite reservedMarkIcon;
		public Sprite potionMarkIcon;
		public Sprite puppetMarkIcon;
		public Sprite ringMarkIcon;
		public Sprite armorMarkIcon;
		public Sprite helmMarkIcon;
		public Sprite glovesMarkIcon;
		public Sprite bootsMarkIcon;
		public Sprite swordMarkIcon;
		public Sprite shieldMarkIcon;
		public Sprite axeMarkIcon;
		public Sprite mantleMarkIcon;
		public Sprite daggerMarkIcon;
		public Sprite nosaveMarkIcon;
		public Sprite freshyMarkIcon;

		[Space(inspectorSpace)]
		public Image iconImage;
		public Image glowImage;
		public Image markImage;
		public Text nameText;

		[Space(inspectorSpace)]
		public Toggle lockButton;
		public string lockAudioClipName;
		public string unlockAudioClipName;

		[Space(inspectorSpace)]
		public string moveAudioClipName;
		public string toInventoryAudioClipName;
		public string sellItemAudioClipName;
		public string removeAudioClipName;

		[Space(inspectorSpace)]
		public GameObject nosave_paramRoot;

		public GameObject duration_ParamRoot;

		/// <summary>
		/// Each row root is activated only when its value is nonzero. Its child Text objects are
		/// found by lowercased name: "param", "unit", "paramlow", "hyphen", "paramhigh" or
		/// "basedon".
		/// </summary>
		public GameObject damage_paramRoot;
		public GameObject attackSpeed_paramRoot;
		public GameObject attackSpeed_killOn_paramRoot;
		public GameObject attackSpeed_ExpOn_paramRoot;
		public GameObject attackRange_paramRoot;
		public GameObject attackRange_killOn_paramRoot;
		public GameObject attackRange_ExpOn_paramRoot;
		public GameObject strength_paramRoot;
		public GameObject strength_killOn_paramRoot;
		public GameObject strength_ExpOn_paramRoot;
		public GameObject strength_LastingBuff_paramRoot;
		public GameObject defense_paramRoot;
		public GameObject defense_killOn_paramRoot;
		public GameObject defense_ExpOn_paramRoot;
		public GameObject defense_LastingBuff_paramRoot;
		public GameObject dexterity_paramRoot;
		public GameObject dexterity_killOn_paramRoot;
		public GameObject dexterity_ExpOn_paramRoot;
		public GameObject dexterity_LastingBuff_paramRoot;
		public GameObject vitality_paramRoot;
		public GameObject vitality_killOn_paramRoot;
		public GameObject vitality_ExpOn_paramRoot;
		public GameObject vitality_LastingBuff_paramRoot;
		public GameObject speed_paramRoot;
		public GameObject speed_killOn_paramRoot;
		public GameObject speed_ExpOn_paramRoot;
		public GameObject special_paramRoot;
		public GameObject special_killOn_paramRoot;
		public GameObject special_ExpOn_paramRoot;

		public GameObject reflect_paramRoot;
		public GameObject leech_paramRoot;

		[Space(inspectorSpace)]
		public GameObject picture_paramRoot;

		[Space(inspectorSpace)]
		public GameObject vitality_Charge_paramRoot;
		public GameObject experience_paramRoot;
		public GameObject gold_paramRoot;

		[Space(inspectorSpace)]
		public GameObject description_paramRoot;

		[Space(inspectorSpace)]
		public GameObject price_paramRoot;

		[Space(inspectorSpace)]
		public CanvasGroup inventoryButtonSet;
		public CanvasGroup tradeFromInventryButtonSet;
		public CanvasGroup storageFromInventryButtonSet;
		public CanvasGroup exceptInventoryOwnerButtonSet;

		[Space(inspectorSpace)]
		public TreasuryBoxController treasuryBox;

		/// <summary>
		/// Compared with the raw special value before scaling, so a raw value of -3600 or lower
		/// shows the no-delay text.
		/// </summary>
		private const float specialNoDelayLimit = -3600.0f;
		private const string specialNoDelayText = "No Delay";

		/// <summary>
		/// Child names are lowercased before comparison, so matching ignores case. "paramlow" and
		/// "paramhigh" also start with "param", and getParamText tells them apart by exact match.
		/// </summary>
		private const string paramTextName = "param";
		private const string unitTextName = "unit";
		private const string paramLowTextName = "paramlow";
		private const string hyphenTextName = "hyphen";
		private const string paramHighTextName = "paramhigh";
		private const string basedOnTextName = "basedon";

		static UIItemInfoPanelController _instance = null;
		public static UIItemInfoPanelController instance {
			get {
				return _instance;
			}
		}
		/// <summary>
		/// init calls close, which calls UIInventoryController.unselectInventorySlot, so that call
		/// must already work when this object wakes.
		/// </summary>
		void Awake() {
			_instance = this;
			init();
		}
		void Start() {
		}

		/// <summary>
		/// Runs close first so the panel starts hidden with no item. The dictionaries are then
		/// filled with Add, which allows each key once and copies the Color values as they stand at
		/// Awake.
		/// </summary>
		void init() {

			close();

			paramColors = new Dictionary<ItemParameterQuality, Color>();
			paramColors.Add(ItemParameterQuality.Normal, normalParamColor);
			paramColors.Add(ItemParameterQuality.Lesser, lesserParamColor);
			paramColors.Add(ItemParameterQuality.Greater, greaterParamColor);

			// Replaces the dictionary created by the field initializer below, so only the entries
			// added here exist.
			markIconList = new Dictionary<ItemType, Sprite>();
			markIconList.Add(ItemType.Other, otherMarkIcon);
			markIconList.Add(ItemType.Reserved, reservedMarkIcon);
			markIconList.Add(ItemType.Potion, potionMarkIcon);
			markIconList.Add(ItemType.Puppet, puppetMarkIcon);
			markIconList.Add(ItemType.Ring, ringMarkIcon);
			markIconList.Add(ItemType.Armor, armorMarkIcon);
			markIconList.Add(ItemType.Helm, helmMarkIcon);
			markIconList.Add(ItemType.Gloves, glovesMarkIcon);
			markIconList.Add(ItemType.Boots, bootsMarkIcon);
			markIconList.Add(ItemType.Sword, swordMarkIcon);
			markIconList.Add(ItemType.Shield, shieldMarkIcon);
			markIconList.Add(ItemType.Axe, axeMarkIcon);
			markIconList.Add(ItemType.Mantle, mantleMarkIcon);
			markIconList.Add(ItemType.Dagger, daggerMarkIcon);
			markIconList.Add(ItemType.Nosave, nosaveMarkIcon);
			markIconList.Add(ItemType.Freshy, freshyMarkIcon);
		}

		/// <summary>
		/// An empty ID means nothing is shown; doDraw does nothing for it, and close resets it.
		/// </summary>
		public string itemID = string.Empty;
		Dictionary<ItemType, Sprite> markIconList = new Dictionary<ItemType, Sprite>();
		/// <summary>
		/// -1 when the panel was not opened from an inventory slot. The slot handlers check for a
		/// value of 0 or more before acting, and onSlotMove updates it after each move.
		/// </summary>
		public int ownerSlotIndex = -1;

		/// <summary>
		/// Treasure box entry point: there is no slot, so the index is -1, and the lock is off.
		/// </summary>
		public void open(string itemID, ItemInfoRequestOwer owner, TreasuryBoxController treasuryBox, bool isCanMove) {
			open(itemID, owner, -1, treasuryBox, isCanMove, false);
		}
		/// <summary>
		/// Inventory entry point; after drawing it also highlights the slot the item came from.
		/// </summary>
		public void open(string itemID, ItemInfoRequestOwer owner, int slotIndex, bool isCanMove, bool isLock) {
			open(itemID, owner, slotIndex, null, isCanMove, isLock);
			UIInventoryController.selectInventorySlot(slotIndex, true);
		}
		/// <summary>
		/// Entry point for owners with neither a slot nor a box, such as shop, trade or storage
		/// lists.
		/// </summary>
		public void open(string itemID, ItemInfoRequestOwer owner, bool isCanMove) {
			open(itemID, owner, -1, null, isCanMove, false);
		}
		/// <summary>
		/// The fields must be set before doDraw, because doDraw and setPrice read itemID and
		/// requestOwner. setButtonMode runs after drawing and reads itemID for the upload check.
		/// Opening while already open just overwrites the state without calling close.
		/// </summary>
		public void open(string itemID, ItemInfoRequestOwer owner, int slotIndex, TreasuryBoxController treasuryBox, bool isCanMove, bool isLock) {
			this.ownerSlotIndex = slotIndex;
			this.treasuryBox = treasuryBox;
			isOpen = true;
			this.itemID = itemID;
			this.requestOwner = owner;
			doDraw();
			setButtonMode(requestOwner, isCanMove, isLock);
			isOpening = false;
		}
		public void close() {
			UIInventoryController.unselectInventorySlot();
			this.itemID = string.Empty;
			this.treasuryBox = null;
			CanvasGroup cg = GetComponent<CanvasGroup>();
			CommonHelper.setEnableCanvasGroup(cg, false);
			isOpen = false;
		}

		/// <summary>
		/// The stats resolved by the last doDraw. doRecordItemCount reads colorOverride from it,
		/// and removeItem clears it.
		/// </summary>
		ItemStatsDataSet itemData;

		/// <summary>
		/// Nothing happens for an empty ID; otherwise the panel is shown after filling even if no
		/// stats entry resolved, in which case the rows keep their earlier contents.
		/// </summary>
		void doDraw() {

			if(!string.IsNullOrEmpty(itemID)) {

				ItemStatsDataSetClassSet itemDataSetClasses = ItemLiblary.instance.items[itemID];

				// Selection order: a common entry wins; otherwise the player's class picks one.
				// Axe takes axe, Dagger takes dagger, and any other class takes sword. If the
				// picked entry is null, or PlayerController.instance is null, itemData stays null
				// and no row is updated.
				itemData = null;
				if(itemDataSetClasses.common != null) {
					itemData = itemDataSetClasses.common;
				} else if(PlayerController.instance != null) {
					switch(PlayerController.instance.playerClass) {
						default: {
							if(itemDataSetClasses.sword != null) {
								itemData = itemDataSetClasses.sword;
							}
							break;
						}
						case Universe.PlayerClass.Axe: {
							if(itemDataSetClasses.axe != null) {
								itemData = itemDataSetClasses.axe;
							}
							break;
						}
						case Universe.PlayerClass.Dagger: {
							if(itemDataSetClasses.dagger != null) {
								itemData = itemDataSetClasses.dagger;
							}
							break;
						}
					}
				}

				if(itemData != null) {

					// The icon loads in a coroutine, so it can appear after the rest of the panel
					// has been filled.
					StartCoroutine(UIRoot.loadItemIcon(itemData.iconName, iconImage));

					setColor(itemID, markImage, nameText, glowImage, itemData.colorOverride);

					// Only the base item's common entry is used for comparison. If the base item
					// has no common entry, every row falls back to the sentinel and shows the
					// Normal colour.
					ItemStatsDataSet baseItemData = null;
					if(!string.IsNullOrEmpty(itemData.baseItemID)) {
						ItemStatsDataSetClassSet baseItemDataSetClasses = ItemLiblary.instance.items[itemData.baseItemID];
						if(baseItemDataSetClasses.common != null) {
							baseItemData = baseItemDataSetClasses.common;
						}
					}

					setupNosave(itemData.itemType);
					// The type first goes through CommonHelper.itemTypeMask with
					// ItemType.NoStorage, and the returned value is the dictionary key.
					markImage.sprite = markIconList[CommonHelper.itemTypeMask(itemData.itemType, ItemType.NoStorage)];
					nameText.text = getItemName(itemData);

					// float.NegativeInfinity stands for "no base item" and makes setupParam use
					// the Normal colour instead of comparing.
					setupParam(itemData.duration, (baseItemData != null ? baseItemData.duration : float.NegativeInfinity), "F0", duration_ParamRoot, paramColors);

					// The kill and experience counters drive the gauges of the kill-based and
					// experience-based rows below.
					EncedLong playerKillResult = PlayerController.instance.stats.kill;
					EncedLong playerExpResult = PlayerController.instance.stats.experience;

					// Damage is a low-high range of ints, so int.MinValue is the no-base sentinel
					// here; setupParam checks only the high bound for it.
					setupParam(	itemData.damageLow, itemData.damageHigh,
								(baseItemData != null ? baseItemData.damageLow : int.MinValue), (baseItemData != null ? baseItemData.damageHigh : int.MinValue),
								"D", damage_paramRoot, paramColors);

					// Colours are inverted because a larger attack time counts as worse. The
					// "#0.#" format prints 0.5 as "0.5" and 2 as "2".
					setupParam(itemData.attackTime, (baseItemData != null ? baseItemData.attackTime : float.NegativeInfinity), 1.0f, "#0.#", attackSpeed_paramRoot, paramColors, true);
					setupBasedOnParam(playerKillResult, itemData.attackTime_killOn, itemData.attackTime_killOn_killMax, attackSpeed_killOn_paramRoot, paramColors, true);
					setupBasedOnParam(playerExpResult, itemData.attackTime_expOn, itemData.attackTime_expOn_expMax, attackSpeed_ExpOn_paramRoot, paramColors, true);

					// Range uses the same "#0.#" format but normal colouring, so a larger value
					// shows as Greater.
					setupParam(itemData.range, (baseItemData != null ? baseItemData.range : float.NegativeInfinity), "#0.#", attackRange_paramRoot, paramColors);
					setupBasedOnParam(playerKillResult, itemData.range_killOn, itemData.range_killOn_killMax, attackRange_killOn_paramRoot, paramColors);
					setupBasedOnParam(playerExpResult, itemData.range_expOn, itemData.range_expOn_expMax, attackRange_ExpOn_paramRoot, paramColors);

					setupParam(itemData.strength, (baseItemData != null ? baseItemData.strength : float.NegativeInfinity), "F0", strength_paramRoot, paramColors);
					setupBasedOnParam(playerKillResult, itemData.strength_killOn, itemData.strength_killOn_killMax, strength_killOn_paramRoot, paramColors);
					setupBasedOnParam(playerExpResult, itemData.strength_expOn, itemData.strength_expOn_expMax, strength_ExpOn_paramRoot, paramColors);

					setupParam(itemData.defense, (baseItemData != null ? baseItemData.defense : float.NegativeInfinity), "F0", defense_paramRoot, paramColors);
					setupBasedOnParam(playerKillResult, itemData.defense_killOn, itemData.defense_killOn_killMax, defense_killOn_paramRoot, paramColors);
					setupBasedOnParam(playerExpResult, itemData.defense_expOn, itemData.defense_expOn_expMax, defense_ExpOn_paramRoot, paramColors);

					setupParam(itemData.dexterity, (baseItemData != null ? baseItemData.dexterity : float.NegativeInfinity), "F0", dexterity_paramRoot, paramColors);
					setupBasedOnParam(playerKillResult, itemData.dexterity_killOn, itemData.dexterity_killOn_killMax, dexterity_killOn_paramRoot, paramColors);
					setupBasedOnParam(playerExpResult, itemData.dexterity_expOn, itemData.dexterity_expOn_expMax, dexterity_ExpOn_paramRoot, paramColors);

					setupParam(itemData.vitality, (baseItemData != null ? baseItemData.vitality : float.NegativeInfinity), "F0", vitality_paramRoot, paramColors);
					setupBasedOnParam(playerKillResult, itemData.vitality_killOn, itemData.vitality_killOn_killMax, vitality_killOn_paramRoot, paramColors);
					setupBasedOnParam(playerExpResult, itemData.vitality_expOn, itemData.vitality_expOn_expMax, vitality_ExpOn_paramRoot, paramColors);

					// Speed is multiplied by 10 for display, so 0.5 prints as "5"; the comparison
					// colour still uses the unscaled values.
					setupParam(itemData.speed, (baseItemData != null ? baseItemData.speed : float.NegativeInfinity), 10.0f, "F0", speed_paramRoot, paramColors, false);
					setupBasedOnParam(playerKillResult, itemData.speed_killOn, itemData.speed_killOn_killMax, speed_killOn_paramRoot, paramColors, false);
					setupBasedOnParam(playerExpResult, itemData.speed_expOn, itemData.speed_expOn_expMax, speed_ExpOn_paramRoot, paramColors, false);

					// special is scaled by 0.0416 and rounded before display and comparison, so
					// 240 shows as 10; raw values at or below -3600 show "No Delay" text instead of
					// a number.
					setupParam(Mathf.Round(itemData.special * 0.0416f), (baseItemData != null ? Mathf.Round(baseItemData.special * 0.0416f) : float.NegativeInfinity), 1.0f, "F0", special_paramRoot, paramColors, true, (itemData.special <= specialNoDelayLimit ? specialNoDelayText : string.Empty));
					// The value is multiplied by the factor while the gauge maximum is divided by
					// it, so their product inside setupBasedOnParam stays close to the raw
					// figures. For example, raw 240 with killMax 5 gives 10 and 120, so max =
					// 1200, the same as 240 × 5.
					setupBasedOnParam(playerKillResult, Mathf.Round(itemData.special_killOn * 0.0416f), Mathf.RoundToInt(itemData.special_killOn_killMax / 0.0416f), special_killOn_paramRoot, paramColors, true);
					setupBasedOnParam(playerExpResult, Mathf.Round(itemData.special_expOn * 0.0416f), Mathf.RoundToInt(itemData.special_expOn_expMax / 0.0416f), special_ExpOn_paramRoot, paramColors, true);

					// Reflect and leech are displayed times 100, so 0.15 prints as "15".
					setupParam(itemData.reflect, (baseItemData != null ? baseItemData.reflect : float.NegativeInfinity), 100.0f, "F0", reflect_paramRoot, paramColors, false);

					setupParam(itemData.leech, (baseItemData != null ? baseItemData.leech : float.NegativeInfinity), 100.0f, "F0", leech_paramRoot, paramColors, false);

					// The "+#;-#;" format gives positives a plus sign and negatives a minus sign,
					// so 5 prints as "+5" and -3 as "-3". Zero would print empty, but a zero row
					// is hidden before formatting.
					setupParam(itemData.sa_vitality_charge, (baseItemData != null ? baseItemData.sa_vitality_charge : float.NegativeInfinity), "+#;-#;", vitality_Charge_paramRoot, paramColors);

					setupParam(itemData.sa_experience, (baseItemData != null ? baseItemData.sa_experience : float.NegativeInfinity), "+#;-#;", experience_paramRoot, paramColors);

					setupParam(itemData.sa_gold, (baseItemData != null ? baseItemData.sa_gold : float.NegativeInfinity), "+#;-#;", gold_paramRoot, paramColors);

					setupParam(itemData.sa_strength, (baseItemData != null ? baseItemData.sa_strength : float.NegativeInfinity), "+#;-#;", strength_LastingBuff_paramRoot, paramColors);

					setupParam(itemData.sa_defense, (baseItemData != null ? baseItemData.sa_defense : float.NegativeInfinity), "+#;-#;", defense_LastingBuff_paramRoot, paramColors);

					setupParam(itemData.sa_dexterity, (baseItemData != null ? baseItemData.sa_dexterity : float.NegativeInfinity), "+#;-#;", dexterity_LastingBuff_paramRoot, paramColors);

					setupParam(itemData.sa_vitality, (baseItemData != null ? baseItemData.sa_vitality : float.NegativeInfinity), "+#;-#;", vitality_LastingBuff_paramRoot, paramColors);

					// The picture, the description and the price are filled last; they depend on
					// item data and owner, not on base-item comparison.
					setupPicture(itemData);

					setupDescription(itemData);

					setPrice(itemData);
				}

				// The canvas is enabled whenever the ID is non-empty, even when itemData stayed
				// null.
				CanvasGroup cg = GetComponent<CanvasGroup>();
				CommonHelper.setEnableCanvasGroup(cg, true);
			}
		}

		/// <summary>
		/// The row shows only when the item names a picture that exists in ItemLiblary.pictures and
		/// a child Image named "image" is found. It is hidden in every other case.
		/// </summary>
		void setupPicture(ItemStatsDataSet itemData) {
			if(picture_paramRoot != null) {

				bool isEnableRoot = false;

				if(!string.IsNullOrEmpty(itemData.picture)) {
						if(ItemLiblary.pictures.ContainsKey(itemData.picture)) {

						Image[] images = picture_paramRoot.GetComponentsInChildren<Image>();
						foreach(Image image in images) {
							if(image.name.ToLower() == "image") {
								image.sprite = ItemLiblary.pictures[itemData.picture];
								isEnableRoot = true;
								break;
							}
						}
					}
				}

				picture_paramRoot.SetActive(isEnableRoot);
			}
		}

		/// <summary>
		/// Japanese uses the Japanese name when it is non-empty, and every other language uses
		/// dispName. This reads Universe.Language, while setupDescription reads
		/// Universe.instance.language.
		/// </summary>
		string getItemName(ItemStatsDataSet itemData) {
			string dispName;
			switch(Universe.Language) {
				case SystemLanguage.Japanese: {
					dispName = (!string.IsNullOrEmpty(itemData.dispName_jp) ? itemData.dispName_jp : itemData.dispName);
					break;
				}
				default: {
					dispName = itemData.dispName;
					break;
				}
			}
			return dispName;
		}

		/// <summary>
		/// The row is shown when CommonHelper.checkItemType matches the type against the combined
		/// Nosave | Freshy flags.
		/// </summary>
		void setupNosave(ItemType itemType) {
			nosave_paramRoot.SetActive(CommonHelper.checkItemType(itemType, ItemType.Nosave | ItemType.Freshy));
		}

		/// <summary>
		/// Each listed language tries its own text first and then the English one, and any other
		/// language uses English only. If all candidates are empty, the row is hidden. The text
		/// found is shown inside double quotes.
		/// </summary>
		void setupDescription(ItemStatsDataSet itemData) {

			SystemLanguage language = Universe.instance.language;
			string description = string.Empty;
			switch(language) {
				case SystemLanguage.French: {
					if(!string.IsNullOrEmpty(itemData.description_fr)) {
						description = itemData.description_fr;
						break;
					}
					if(!string.IsNullOrEmpty(itemData.description_en)) {
						description = itemData.description_en;
						break;
					}
					break;
				}
				case SystemLanguage.German: {
					if(!string.IsNullOrEmpty(itemData.description_de)) {
						description = itemData.description_de;
						break;
					}
					if(!string.IsNullOrEmpty(itemData.description_en)) {
						description = itemData.description_en;
						break;
					}
					break;
				}
				case SystemLanguage.Japanese: {
					if(!string.IsNullOrEmpty(itemData.description_jp)) {
						description = itemData.description_jp;
						break;
					}
					if(!string.IsNullOrEmpty(itemData.description_en)) {
						description = itemData.description_en;
						break;
					}
					break;
				}
				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional: {
					if(!string.IsNullOrEmpty(itemData.description_cn)) {
						description = itemData.description_cn;
						break;
					}
					if(!string.IsNullOrEmpty(itemData.description_en)) {
						description = itemData.description_en;
						break;
					}
					break;
				}
				case SystemLanguage.Spanish: {
					if(!string.IsNullOrEmpty(itemData.description_sp)) {
						description = itemData.description_sp;
						break;
					}
					if(!string.IsNullOrEmpty(itemData.description_en)) {
						description = itemData.description_en;
						break;
					}
					break;
				}
				case SystemLanguage.Russian: {
					if(!string.IsNullOrEmpty(itemData.description_ru)) {
						description = itemData.description_ru;
						break;
					}
					if(!string.IsNullOrEmpty(itemData.description_en)) {
						description = itemData.description_en;
						break;
					}
					break;
				}
				default: {
					if(!string.IsNullOrEmpty(itemData.description_en)) {
						description = itemData.description_en;
					}
					break;
				}
			}

			if(!string.IsNullOrEmpty(description)) {
				Text paramText = getParamText(description_paramRoot);
				paramText.text = '"' + description + '"';
				description_paramRoot.SetActive(true);
			} else {
				description_paramRoot.SetActive(false);
			}
		}

		/// <summary>
		/// The price appears only for Shop or Trade owners, and only while the storage panel is
		/// closed. Shop shows sellPrice times priceMultiplier, in Lesser colour when it exceeds the
		/// player's gold and Greater otherwise. Trade shows the plain sellPrice in Greater. With
		/// the "#,0" format, 12345 prints as "12,345" using the current culture's group separator.
		/// </summary>
		void setPrice(ItemStatsDataSet itemData) {
			if(!((requestOwner == ItemInfoRequestOwer.Shop || requestOwner == ItemInfoRequestOwer.Trade) && !UIStoragePanelController.instance.isOpen)) {
				price_paramRoot.SetActive(false);
				return;
			}

			int price = itemData.sellPrice;
			price_paramRoot.SetActive(true);
			Text text = getParamText(price_paramRoot);

			Color normalColor = paramColors[ItemParameterQuality.Greater];

			if(requestOwner == ItemInfoRequestOwer.Shop) {
				price *= itemData.priceMultiplier;
				if(price > PlayerController.instance.stats.gold.read()) {	//足りない金額
					normalColor = paramColors[ItemParameterQuality.Lesser];
				}
			}
			text.color = normalColor;
			text.text = price.ToString("#,0");
		}

		/// <summary>
		/// Returns the first child Text named "param" in any case; it returns null if there is
		/// none.
		/// </summary>
		Text getParamText(GameObject paramRoot) {
			Text paramText = null;
			Text[] paramTexts = paramRoot.GetComponentsInChildren<Text>();
			foreach(Text text in paramTexts) {
				if(text.name.ToLower() == paramTextName) {
					paramText = text;
					break;
				}
			}
			return paramText;
		}

		/// <summary>
		/// An override of Rare or Artifact wins. Only with the Default override does the lowercased
		/// ID prefix decide: "x" gives Rare and "z" gives Artifact. For example, "X01_150" with
		/// Default gives Rare, "z..." with a Rare override gives Rare, and any other override value
		/// gives Normal.
		/// </summary>
		static ItemQuality getItemQuality(string itemID, ItemQuality colorOverride) {
			ItemQuality itemQuality;
			string lowerItemID = itemID.ToLower();
			if((CommonHelper.stringStartsWith(lowerItemID, "x") && colorOverride == ItemQuality.Default) || colorOverride == ItemQuality.Rare) {
				itemQuality = ItemQuality.Rare;
			} else if((CommonHelper.stringStartsWith(lowerItemID, "z") && colorOverride == ItemQuality.Default) || colorOverride == ItemQuality.Artifact) {
				itemQuality = ItemQuality.Artifact;
			} else {
				itemQuality = ItemQuality.Normal;
			}
			return itemQuality;
		}

		/// <summary>
		/// Static, but it reads the colours through instance, so a panel must have run Awake before
		/// this is called.
		/// </summary>
		static public Color getItemQualityColor(string itemID, ItemQuality colorOverride) {
			Color nameColor;
			switch(getItemQuality(itemID, colorOverride)) {
				case ItemQuality.Rare: {
					nameColor = instance.rareQualityColor;
					break;
				}
				case ItemQuality.Artifact: {
					nameColor = instance.artifactQualityColor;
					break;
				}
				default: {
					nameColor = instance.normalQualityColor;
					break;
				}
			}
			return nameColor;
		}

		/// <summary>
		/// The name and the mark share the quality colour, and the glow gets the matching glow
		/// colour. The parameters shadow the fields of the same names.
		/// </summary>
		void setColor(string itemID, Image markImage, Text nameText, Image glowImage, ItemQuality colorOverride) {
			Color nameColor;
			Color glowColor;
			switch(getItemQuality(itemID, colorOverride)) {
				case ItemQuality.Rare: {
					nameColor = instance.rareQualityColor;
					glowColor = rareGlowColor;
					break;
				}
				case ItemQuality.Artifact: {
					nameColor = instance.artifactQualityColor;
					glowColor = artifactGlowColor;
					break;
				}
				default: {
					nameColor = instance.normalQualityColor;
					glowColor = normalGlowColor;
					break;
				}
			}
			nameText.color = nameColor;
			markImage.color = nameColor;
			glowImage.color = glowColor;
		}

		/// <summary>
		/// Convenience overload with normal, non-inverted colouring.
		/// </summary>
		static void setupBasedOnParam(EncedLong basedOnCounter, float value, float valueMax, GameObject paramRoot, Dictionary<ItemParameterQuality, Color> paramColors) {
			setupBasedOnParam(basedOnCounter, value, valueMax, paramRoot, paramColors, false);
		}
		/// <summary>
		/// A zero value hides the row. Otherwise the gauge fill is the counter divided by value ×
		/// valueMax, clamped to 0..1. For example, value 2, valueMax 50 and 30 kills give 30 / 100
		/// = 0.3. A negative value makes the maximum negative, so a positive count clamps to 0.
		/// Positive values take Greater, and negative ones take Lesser, swapped when isColorInvert
		/// is set.
		/// </summary>
		static void setupBasedOnParam(EncedLong basedOnCounter, float value, float valueMax, GameObject paramRoot, Dictionary<ItemParameterQuality, Color> paramColors, bool isColorInvert) {

			if(value != 0.0f) {
				paramRoot.SetActive(true);

				Text basedOnText = getBasedOnText(paramRoot);
				
				UIBarGaugeController barGaugeController = paramRoot.GetComponentInChildren<UIBarGaugeController>();
				
				long current = basedOnCounter.read();
				float max = (value * valueMax);
				// The long counter is converted to float for the division. With valueMax 0 and a
				// positive count the ratio is infinite and clamps to 1.
				barGaugeController.quantity = Mathf.Clamp01(current / max);

				Color normalColor;
				if(value > 0.0f) {
					normalColor = paramColors[(isColorInvert ? ItemParameterQuality.Lesser : ItemParameterQuality.Greater)];
				} else {
					normalColor = paramColors[(isColorInvert ? ItemParameterQuality.Greater : ItemParameterQuality.Lesser)];
				}

				basedOnText.color = normalColor;
				barGaugeController.bar.color = normalColor;
			} else {
				paramRoot.SetActive(false);
			}
		}

		/// <summary>
		/// Overloads supply a display multiplier of 1, no colour inversion and no zero text.
		/// </summary>
		static void setupParam(float value, float baseValue, string format, GameObject paramRoot, Dictionary<ItemParameterQuality, Color> paramColors) {
			setupParam(value, baseValue, 1.0f, format, paramRoot, paramColors, false);
		}
		static void setupParam(float value, float baseValue, float dispAmp, string format, GameObject paramRoot, Dictionary<ItemParameterQuality, Color> paramColors, bool isColorInvert) {
			setupParam(value, baseValue, dispAmp, format, paramRoot, paramColors, isColorInvert, string.Empty);
		}
		/// <summary>
		/// A zero value hides the row. Otherwise the displayed number is value × dispAmp in the
		/// given format, and the colour compares the unscaled value with the base.
		/// </summary>
		static void setupParam(float value, float baseValue, float dispAmp, string format, GameObject paramRoot, Dictionary<ItemParameterQuality, Color> paramColors, bool isColorInvert, string paramZeroText) {

			if(value != 0.0f) {
				// The root is activated before the child lookup because GetComponentsInChildren
				// without includeInactive skips inactive objects.
				paramRoot.SetActive(true);

				Text paramText;
				Text unitText;
				getParamText(paramRoot, out paramText, out unitText);

				string paramString;

				float disp = value * dispAmp;
				paramString = disp.ToString(format);

				// A zero text, which only the special row passes and only at or below its no-delay
				// limit, replaces the number; the unit label is hidden and nulled so the later unit
				// colouring is skipped.
				if(!string.IsNullOrEmpty(paramZeroText)) {
					paramString = paramZeroText;
					if(unitText != null) {
						unitText.gameObject.SetActive(false);
					}
					unitText = null;
				}

				paramText.text = paramString;

				Color normalColor;
				// Exact float comparison. For example, attack time 0.8 against base 1.0 with
				// inversion falls to the last branch and shows Greater.
				if(float.IsNegativeInfinity(baseValue) == true || baseValue == value) {
					normalColor = paramColors[ItemParameterQuality.Normal];
				} else if(baseValue < value) {
					normalColor = paramColors[(isColorInvert ? ItemParameterQuality.Lesser : ItemParameterQuality.Greater)];
				} else {
					normalColor = paramColors[(isColorInvert ? ItemParameterQuality.Greater : ItemParameterQuality.Lesser)];
				}

				paramText.color = normalColor;

				if(unitText != null) {
					unitText.gameObject.SetActive(true);
					unitText.color = normalColor;
				}
			} else {
				paramRoot.SetActive(false);
			}
		}

		/// <summary>
		/// The row hides only when both bounds are zero. It shows Greater if either bound beats the
		/// base. For example, 3-10 against base 5-8 is Greater because 10 &gt; 8, even though 3
		/// &lt; 5. The "D" format prints 7 as "7".
		/// </summary>
		static void setupParam(int valueLow, int valueHigh, int baseValueLow, int baseValueHigh, string format, GameObject paramRoot, Dictionary<ItemParameterQuality, Color> paramColors) {

			if(valueLow != 0 || valueHigh != 0) {
				paramRoot.SetActive(true);

				Text paramLowText;
				Text hyphenText;
				Text paramHighText;

				getParamText(paramRoot, out paramLowText, out hyphenText, out paramHighText);

				paramLowText.text = valueLow.ToString(format);
				paramHighText.text = valueHigh.ToString(format);

				Color normalColor;
				if(baseValueHigh == int.MinValue || (baseValueLow == valueLow && baseValueHigh == valueHigh)) {
					normalColor = paramColors[ItemParameterQuality.Normal];
				} else if((baseValueLow < valueLow) || (baseValueHigh < valueHigh)) {
					normalColor = paramColors[ItemParameterQuality.Greater];
				} else {
					normalColor = paramColors[ItemParameterQuality.Lesser];
				}

				hyphenText.color = normalColor;
				paramLowText.color = normalColor;
				paramHighText.color = normalColor;
			} else {
				paramRoot.SetActive(false);
			}
		}

		/// <summary>
		/// Single-value rows need only the param and unit texts; the range outputs are discarded.
		/// </summary>
		static void getParamText(GameObject parent, out Text paramText, out Text unitText) {
			Text paramLowText = null;
			Text hyphenText = null;
			Text paramHighText = null;
			getParamText(parent, out paramText, out paramLowText, out hyphenText, out paramHighText, out unitText);
		}
		/// <summary>
		/// Range rows need only the low, hyphen and high texts.
		/// </summary>
		static void getParamText(GameObject parent, out Text paramLowText, out Text hyphenText, out Text paramHighText) {
			Text paramText = null;
			Text unitText = null;
			getParamText(parent, out paramText, out paramLowText, out hyphenText, out paramHighText, out unitText);
		}
		/// <summary>
		/// Every output starts as null and stays null if no child matches. There is no break, so
		/// when two children share a name the later one in hierarchy order wins. A name starting
		/// with "param" that is none of the three exact names is ignored.
		/// </summary>
		static void getParamText(GameObject parent, out Text paramText, out Text paramLowText, out Text hyphenText, out Text paramHighText, out Text unitText) {
			paramText = null;
			paramLowText = null;
			hyphenText = null;
			paramHighText = null;
			unitText = null;
			Text[] texts = parent.GetComponentsInChildren<Text>();
			foreach(Text text in texts) {
				string lowerCaseTextName = text.name.ToLower();
				if(CommonHelper.stringStartsWith(lowerCaseTextName, paramTextName)) {
					if(lowerCaseTextName == paramTextName) {
						paramText = text;
					} else if(lowerCaseTextName == paramLowTextName) {
						paramLowText = text;
					} else if(lowerCaseTextName == paramHighTextName) {
						paramHighText = text;
					}
				} else if(lowerCaseTextName == unitTextName) {
					unitText = text;
				} else if(lowerCaseTextName == hyphenTextName) {
					hyphenText = text;
				}
			}
		}
		/// <summary>
		/// Returns the first child Text named "basedon"; it returns null if there is none.
		/// </summary>
		static Text getBasedOnText(GameObject parent) {
			Text basedOnText = null;
			Text[] basedOnTexts = parent.GetComponentsInChildren<Text>();
			foreach(Text text in basedOnTexts) {
				if(text.name.ToLower() == basedOnTextName) {
					basedOnText = text;
					break;
				}
			}
			return basedOnText;
		}

		/// <summary>
		/// Inventory shows its own set plus the lock toggle, set to isLock. Trade and ToStorage
		/// each show their own set. TreasuryBox, Shop and Storage share the except-inventory set.
		/// An owner value with no case leaves the sets and the toggle as they were.
		/// </summary>
		void setButtonMode(ItemInfoRequestOwer owner, bool isCanMove, bool isLock) {
			isOpening = true;
			switch(owner) {
				case ItemInfoRequestOwer.Inventory: {
					CommonHelper.setEnableCanvasGroup(inventoryButtonSet, true);
					CommonHelper.setEnableCanvasGroup(tradeFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(storageFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(exceptInventoryOwnerButtonSet, false);
					lockButton.isOn = isLock;
					lockButton.gameObject.SetActive(true);
					break;
				}
				case ItemInfoRequestOwer.Trade: {
					CommonHelper.setEnableCanvasGroup(inventoryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(tradeFromInventryButtonSet, true);
					CommonHelper.setEnableCanvasGroup(storageFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(exceptInventoryOwnerButtonSet, false);
					lockButton.gameObject.SetActive(false);
					break;
				}
				case ItemInfoRequestOwer.TreasuryBox: {
					CommonHelper.setEnableCanvasGroup(inventoryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(tradeFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(storageFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(exceptInventoryOwnerButtonSet, true);
					lockButton.gameObject.SetActive(false);
					break;
				}
				case ItemInfoRequestOwer.Shop: {
					CommonHelper.setEnableCanvasGroup(inventoryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(tradeFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(storageFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(exceptInventoryOwnerButtonSet, true);
					lockButton.gameObject.SetActive(false);
					break;
				}
				case ItemInfoRequestOwer.Storage: {
					CommonHelper.setEnableCanvasGroup(inventoryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(tradeFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(storageFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(exceptInventoryOwnerButtonSet, true);
					lockButton.gameObject.SetActive(false);
					break;
				}
				case ItemInfoRequestOwer.ToStorage: {
					CommonHelper.setEnableCanvasGroup(inventoryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(tradeFromInventryButtonSet, false);
					CommonHelper.setEnableCanvasGroup(storageFromInventryButtonSet, true);
					CommonHelper.setEnableCanvasGroup(exceptInventoryOwnerButtonSet, false);
					lockButton.gameObject.SetActive(false);
					break;
				}
			}

			// The first Button under the except-inventory set takes isCanMove as its interactable
			// state, whichever set is shown.
			Button moveButton = exceptInventoryOwnerButtonSet.GetComponentInChildren<Button>();
			if(moveButton != null) {
				moveButton.interactable = isCanMove;
			}

			// While storage is open, the "upload" button is disabled when storage is full or
			// ItemLiblary.checkCantStorageUpload rejects the item for the player's class.
			if(UIStoragePanelController.instance.isOpen) {
				Button[] buttons = storageFromInventryButtonSet.GetComponentsInChildren<Button>();
				foreach(Button button in buttons) {
					if(button.name.ToLower() == "upload") {
						button.interactable = (!(UIStoragePanelController.instance.isFull || ItemLiblary.checkCantStorageUpload(itemID, PlayerController.instance.playerClass)));
					}
				}
			}

			isOpening = false;
		}

		/// <summary>
		/// Shop: the item is bought only if checkCanBuy passes and the inventory accepts it.
		/// Storage: the item leaves storage once it is added, and the character is saved. Other
		/// owners: the item is added and, for a box, pickup records are counted and the box is
		/// emptied. Nothing happens if addItem returns false.
		/// </summary>
		public void onToInventory() {

			if(!string.IsNullOrEmpty(itemID)) {

				if(requestOwner == ItemInfoRequestOwer.Shop) {

					if(UIShopPanelController.instance.checkCanBuy(itemID)) {

						if(UIInventoryController.addItem(itemID) == true) {
							playUISE(toInventoryAudioClipName);
							UIShopPanelController.instance.doBuyShopItem(itemID);
							// close runs before updateGoldAndPrice, so the refreshed shop no
							// longer has this panel open.
							close();
							UIShopPanelController.instance.updateGoldAndPrice();
						}
					}

				} else if(requestOwner == ItemInfoRequestOwer.Storage) {
					if(UIInventoryController.addItem(itemID) == true) {
						playUISE(toInventoryAudioClipName);
						UIStoragePanelController.instance.doMoveToInventryItem(itemID);
						close();
						characterSaveOnUpdateStorage();
					}
				} else {
					if(UIInventoryController.addItem(itemID) == true) {
						playUISE(toInventoryAudioClipName);
						if(treasuryBox != null) {
							// Runs before close because doRecordItemCount reads itemID, which
							// close clears.
							doRecordItemCount();
							UITreasuryBoxViewController.instance.close();
							treasuryBox.emptyEnd();
						}
						close();
					}
				}
			}
		}

		/// <summary>
		/// Skips silently when there is no audio library instance or no clip name.
		/// </summary>
		void playUISE(string clipName) {
			UIAudioLibrary uiAudioLibrary = UIAudioLibrary.instance;
			if(uiAudioLibrary != null && !string.IsNullOrEmpty(clipName)) {
				uiAudioLibrary.doPlay(clipName);
			}
		}

		/// <summary>
		/// Clears itemData, then removes the item from the stored slot and closes the panel.
		/// </summary>
		void removeItem() {
			itemData = null;
			UIInventoryController.removeItem(ownerSlotIndex);
			close();
		}

		//ボタンからのコール
		public void onSlotMove(bool isForward) {
			// moveSlotItem returns the item's new slot, which is stored so that later moves,
			// removal or selling act on the same item.
			if(ownerSlotIndex >= 0) {
				ownerSlotIndex = UIInventoryController.moveSlotItem(ownerSlotIndex, isForward);
				playUISE(moveAudioClipName);
			}
		}
		public void onSlotRemoveItem() {
			if(ownerSlotIndex >= 0) {
				playUISE(removeAudioClipName);
				removeItem();
			}
		}
		/// <summary>
		/// A negative price from getSellPrice means the item cannot be sold and nothing happens.
		/// The price is read before removeItem empties the slot, then recorded and added to the
		/// player's gold.
		/// </summary>
		public void onSlotSellItem() {
			if(ownerSlotIndex >= 0) {
				int sellPrice = UIInventoryController.getSellPrice(ownerSlotIndex);
				if(sellPrice >= 0) {
					playUISE(sellItemAudioClipName);
					CharacterRecordData.doIncPlayerRecordSellItems();
					CharacterRecordData.doAddPlayerRecordSellGold(sellPrice);
					PlayerController.instance.stats.gold.add(sellPrice);
					removeItem();
					UIShopPanelController.instance.updateGoldAndPrice();
				}
			}
		}

		public void onMoveToStorage() {
			// Because && short-circuits, storage is tried only for a valid slot, and the item
			// leaves the inventory only when storage accepted it.
			if(ownerSlotIndex >= 0 && UIStoragePanelController.instance.doMoveFromInventoryItem(itemID)) {
				playUISE(moveAudioClipName);
				removeItem();
				characterSaveOnUpdateStorage();
			}
		}

		/// <summary>
		/// The sound is muted while isOpening, but the toggle state is written to the slot on every
		/// call.
		/// </summary>
		public void onLockButtonChange() {
			if(!isOpening) {
				if(lockButton.isOn) {
					playUISE(lockAudioClipName);
				} else {
					playUISE(unlockAudioClipName);
				}
			}
			ItemController itemController = UIInventoryController.getSlot(ownerSlotIndex);
			itemController.isLock = lockButton.isOn;
		}

		/// <summary>
		/// Builds fresh save data from the player after a storage change, saves it through
		/// Gatekeeper, and shows the saved toast.
		/// </summary>
		void characterSaveOnUpdateStorage() {
			CharacterSaveData data = PlayerController.instance.getUpdatedSaveData();
			Gatekeeper.saveCharacterData(data);
			UISavedToastController.doToast();
		}

		/// <summary>
		/// Cached state starts true, so a first call with true does nothing. The cache is updated
		/// only when the remove button was found, so a missing button is looked up again next time.
		/// </summary>
		bool isRemoveButtonInteractable = true;
		public void setRemoveButtonInteractable(bool isInteractable) {
			if(isRemoveButtonInteractable != isInteractable) {
				Button removeButton = getRemoveButton();
				if(removeButton != null) {
					removeButton.interactable = isInteractable;
					isRemoveButtonInteractable = isInteractable;
				}
			}
		}

		/// <summary>
		/// Lazily caches the child Button named "remove" under the inventory set; while none is
		/// found, every call searches again.
		/// </summary>
		Button _removeButton = null;
		Button getRemoveButton() {
			if(_removeButton == null) {
				Button[] buttons = inventoryButtonSet.GetComponentsInChildren<Button>();
				foreach(Button button in buttons) {
					if(button.name.ToLower() == "remove") {
						_removeButton = button;
						break;
					}
				}
			}
			return _removeButton;
		}

		/// <summary>
		/// Raises one pickup counter chosen by the item's quality, then any per-item counter. It
		/// needs itemData to be set, since it reads its colorOverride.
		/// </summary>
		void doRecordItemCount() {
			CharacterRecordData record = PlayerController.getRecord();
			if(record != null) {
				switch(getItemQuality(itemID, itemData.colorOverride)) {
					case ItemQuality.Rare: {
						record.pickUpRareItems++;
						break;
					}
					case ItemQuality.Artifact: {
						record.pickUpArtifactItems++;
						break;
					}
					default: {
						record.pickUpItems++;
						break;
					}
				}

				recordUniqueItems(record);
			}
		}

		public const string ITEM_ID_Nostrum = "x01_150";
		public const string ITEM_ID_Elixir = "x01_153";
		public const string ITEM_ID_GioGan = "x01_155";
		public const string ITEM_ID_Nectar = "x01_156";
		public const string ITEM_ID_Hydrabrew = "x01_158";

		public const string BNNID = "x01_122";
		public const string RBNNID = "x01_123";
		public const string PISNID = "x01_145";

		const string ITEM_ID_GrandMonkeys = "saru01_106";
		const string ITEM_ID_MartialMonkeys = "saru01_101";
		const string ITEM_ID_ProudMonkeys = "saru01_102";
		const string ITEM_ID_BraveMonkeys = "saru01_103";
		const string ITEM_ID_CunningMonkeys = "saru01_104";
		const string ITEM_ID_GraceMonkeys = "saru01_105";

		const string ITEM_ID_ButterKnife = "x01_111";
		const string ITEM_ID_BusStop = "x01_112";
		const string ITEM_ID_WokWithAnEgg = "x01_113";
		const string ITEM_ID_UsedHighSocks = "x01_114";
		const string ITEM_ID_KitchenPotHolder = "x01_115";
		const string ITEM_ID_DivingGear = "x01_116";
		const string ITEM_ID_ChickenHead = "x12_425";
		const string ITEM_ID_SilkDrawers = "x02_404";

		const string ITEM_ID_SplendidSword = "x01_131";
		const string ITEM_ID_SplendidAxe = "x01_132";
		const string ITEM_ID_SplendidDagger = "x01_133";
		const string ITEM_ID_SplendidArmor = "x01_134";
		const string ITEM_ID_SplendidRing = "x01_135";

		/// <summary>
		/// Static and built lazily on first use, so every panel shares it. It maps exact item IDs
		/// to the case numbers in recordUniqueItems; the capacity of 21 matches the number of
		/// entries added.
		/// </summary>
		static Dictionary<string, int> _ItemDictionary;

		/// <summary>
		/// IDs missing from the table change no counter. The lookup uses the Dictionary's default
		/// case-sensitive comparer, unlike getItemQuality, which lowercases the ID first.
		/// </summary>
		void recordUniqueItems(CharacterRecordData record) {
			if(itemID != null) {
				if(_ItemDictionary == null) {
					_ItemDictionary = new Dictionary<string, int>(21);
					_ItemDictionary.Add(BNNID, 0);
					_ItemDictionary.Add(RBNNID, 1);
					_ItemDictionary.Add(ITEM_ID_GrandMonkeys, 2);
					_ItemDictionary.Add(ITEM_ID_MartialMonkeys, 3);
					_ItemDictionary.Add(ITEM_ID_ProudMonkeys, 4);
					_ItemDictionary.Add(ITEM_ID_BraveMonkeys, 5);
					_ItemDictionary.Add(ITEM_ID_CunningMonkeys, 6);
					_ItemDictionary.Add(ITEM_ID_GraceMonkeys, 7);
					_ItemDictionary.Add(ITEM_ID_ButterKnife, 8);
					_ItemDictionary.Add(ITEM_ID_BusStop, 9);
					_ItemDictionary.Add(ITEM_ID_WokWithAnEgg, 10);
					_ItemDictionary.Add(ITEM_ID_UsedHighSocks, 11);
					_ItemDictionary.Add(ITEM_ID_KitchenPotHolder, 12);
					_ItemDictionary.Add(ITEM_ID_DivingGear, 13);
					_ItemDictionary.Add(ITEM_ID_ChickenHead, 14);
					_ItemDictionary.Add(ITEM_ID_SilkDrawers, 15);
					_ItemDictionary.Add(ITEM_ID_SplendidSword, 16);
					_ItemDictionary.Add(ITEM_ID_SplendidAxe, 17);
					_ItemDictionary.Add(ITEM_ID_SplendidDagger, 18);
					_ItemDictionary.Add(ITEM_ID_SplendidArmor, 19);
					_ItemDictionary.Add(ITEM_ID_SplendidRing, 20);
				}

				int itemIndex;
				// Each index is tied to one record field, so adding an ID means adding both a
				// dictionary entry and a matching case.
				if(_ItemDictionary.TryGetValue(itemID, out itemIndex)) {
					switch(itemIndex) {
						case 0: {
							record.banana++;
							break;
						}
						case 1: {
							record.rottenBanana++;
							break;
						}
						case 2: {
							record.item_GrandMonkeys++;
							break;
						}
						case 3: {
							record.item_MartialMonkeys++;
							break;
						}
						case 4: {
							record.item_ProudMonkeys++;
							break;
						}
						case 5: {
							record.item_BraveMonkeys++;
							break;
						}
						case 6: {
							record.item_CunningMonkeys++;
							break;
						}
						case 7: {
							record.item_GraceMonkeys++;
							break;
						}
						case 8: {
							record.item_ButterKnife++;
							break;
						}
						case 9: {
							record.item_BusStop++;
							break;
						}
						case 10: {
							record.item_WokWithAnEgg++;
							break;
						}
						case 11: {
							record.item_UsedHighSocks++;
							break;
						}
						case 12: {
							record.item_KitchenPotHolder++;
							break;
						}
						case 13: {
							record.item_DivingGear++;
							break;
						}
						case 14: {
							record.item_ChickenHead++;
							break;
						}
						case 15: {
							record.item_SilkDrawers++;
							break;
						}
						case 16: {
							record.item_SplendidSword++;
							break;
						}
						case 17: {
							record.item_SplendidAxe++;
							break;
						}
						case 18: {
							record.item_SplendidDagger++;
							break;
						}
						case 19: {
							record.item_SplendidArmor++;
							break;
						}
						case 20: {
							record.item_SplendidRing++;
							break;
						}
					}
				}
			}
		}
	}
}
