/*
 * Records panel that, each time doOpen runs, rebuilds all of its text fields from the current
 * character's data and then shows its CanvasGroup. Floor milestones come from FlagController
 * flags, and everything else comes from the CharacterRecordData returned by
 * PlayerController.getRecord. Counters are written with thousands grouping, yes/no achievements
 * and owned items as coloured check or dash marks, and the top-floor time as hours, minutes and
 * seconds. Awake registers the instance in a static property that the pause panel uses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav
{
    public class UIRecordPanelController : MonoBehaviour
    {
        private bool _isOpen = false;
        /// <summary>
        /// These Text fields are assigned in the Inspector and every one is written in
        /// doUpdateParams, so a missing reference throws there and stops the rest of the update.
        /// </summary>
        public Text nameText;
        public Text floor10Param;
        public Text floor20Param;
        public Text floor30Param;
        public Text floor40Param;
        public Text floor50Param;
        public Text floor50TimeParam;
        public Text floor50KillParam;
        public Text nomissParam;
        public Text goldTotanParam;
        public Text itemBuyParam;
        public Text itemSellParam;
        public Text normalItemParam;
        public Text rareItemParam;
        public Text artifactItemParam;
        public Text usePuppetParam;
        public Text usePotionParam;
        public Text usePoisonParam;
        public Text boostUpCpuntParam;
        public Text nostrumParam;
        public Text elixirParam;
        public Text gioganParam;
        public Text nectarParam;
        public Text hydrabrewParam;
        public Text splendidItemTradeParam;
        public Text craftRingParam;
        public Text craftHelmParam;
        public Text bananaParam;
        public Text eatBananaParam;
        public Text tradeBananaParam;
        public Text rottenBananaParam;
        public Text specialAttackParam;
        public Text mimicKillParam;
        public Text arenaClearParam;
        public Text mirrorClearParam;
        public Text lastBossKillParam;
        public Text kaiseiKillParam;
        public Text fatmanUltraKillParam;
        public Text syenKillParam;
        public Text lunaticKillParam;
        public Text itemSplendidSwordParam;
        public Text itemSplendidAxeParam;
        public Text itemSplendidDaggerParam;
        public Text itemSplendidArmorParam;
        public Text itemSplendidRingParam;
        public Text itemGrandMonkeysParam;
        public Text itemMartialMonkeysParam;
        public Text itemProudMonkeysParam;
        public Text itemBraveMonkeysParam;
        public Text itemCunningMonkeysParam;
        public Text itemGraceMonkeysParam;
        public Text itemButterKnifeParam;
        public Text itemBusStopParam;
        public Text itemWokWithAnEggParam;
        public Text itemUsedHighSocksParam;
        public Text itemKitchenPotHolderParam;
        public Text itemDivingGearParam;
        public Text itemChickenHeadParam;
        public Text itemSilkDrawersParam;

        private static UIRecordPanelController _instance;

        /// <summary>
        /// Prefix placed before the character's display name in nameText.
        /// </summary>
        const string nameHeadText = "成就之路 ";
        /// <summary>
        /// Rich-text mark for achieved rows, with uncheckMarkStr below for the rest; the Text
        /// components need rich text enabled or the colour tags show literally.
        /// </summary>
        const string checkMarkStr = "<color=#FFD12FFF>✔</color>";
        const string uncheckMarkStr = "<color=#FFFFF6FF>-</color>";

        public bool isOpen
        {
            get { return _isOpen; }
        }

        public static UIRecordPanelController instance
        {
            get { return _instance; }
        }

        void Awake()
        {
            // Registers the instance that UIPauseController checks for null before opening the
            // panel; a later Awake replaces it.
            _instance = this;
            init();
        }

        private void init()
        {

        }

        public void doOpen()
        {
            // Refreshing before showing means the panel never appears with values from an earlier
            // opening.
            doUpdateParams();

            var canvasGroup = GetComponent<CanvasGroup>();

            CommonHelper.setEnableCanvasGroup(canvasGroup, true);

            // _isOpen becomes true only after the panel is filled and shown; doClose clears it
            // after hiding.
            _isOpen = true;
        }

        public void doClose()
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            CommonHelper.setEnableCanvasGroup(canvasGroup, false);

            _isOpen = false;
        }

        private void doUpdateParams()
        {
            // Needs PlayerController.instance and its stats; without them this throws before any
            // field is updated.
            nameText.text = nameHeadText + PlayerController.instance.stats.dispName;

            // Floor rows depend only on whether the given flag is set in FlagController, not on
            // the record read below.
            floor10Param.text = FlagController.CheckFlag(160) ? checkMarkStr : uncheckMarkStr;
            floor20Param.text = FlagController.CheckFlag(320) ? checkMarkStr : uncheckMarkStr;
            floor30Param.text = FlagController.CheckFlag(480) ? checkMarkStr : uncheckMarkStr;
            floor40Param.text = FlagController.CheckFlag(640) ? checkMarkStr : uncheckMarkStr;
            floor50Param.text = FlagController.CheckFlag(800) ? checkMarkStr : uncheckMarkStr;

            // Every remaining row reads from this one record.
            CharacterRecordData record = PlayerController.getRecord();

            // Time is shown as total hours, minutes and seconds, with days folded into hours; e.g.
            // 93784 seconds is 1 day 2 h 3 min 4 s and shows 26:03:04. Zero or a negative time
            // shows the dash mark instead.
            if(record.onTopOfTriglavTime > 0.0f)
            {
                TimeSpan time = TimeSpan.FromSeconds(record.onTopOfTriglavTime);
                floor50TimeParam.text = string.Format("{0:00}:{1:D2}:{2:D2}", (time.Days * 24) + time.Hours, time.Minutes, time.Seconds);
            }
            else
            {
                floor50TimeParam.text = uncheckMarkStr;
            }

            // The #,0 format groups thousands with the current culture's separator and shows zero
            // as 0; e.g. 12345 prints as 12,345 under an English culture.
            floor50KillParam.text = record.onTopOfTriglavKills.ToString("#,0");

            // nomissClear is a yes/no flag, so it gets a mark rather than a number.
            nomissParam.text = record.nomissClear ? checkMarkStr : uncheckMarkStr;
            goldTotanParam.text = record.totalGold.ToString("#,0");
            itemBuyParam.text = record.buyItems.ToString("#,0");
            itemSellParam.text = record.sellItems.ToString("#,0");
            normalItemParam.text = record.pickUpItems.ToString("#,0");
            rareItemParam.text = record.pickUpRareItems.ToString("#,0");
            artifactItemParam.text = record.pickUpArtifactItems.ToString("#,0");
            usePuppetParam.text = record.usePuppet.ToString("#,0");
            usePotionParam.text = record.usePotion.ToString("#,0");
            usePoisonParam.text = record.usePoison.ToString("#,0");

            // The boost-up row shows the sum of the five counters listed after it; e.g. 2, 1, 0, 3
            // and 0 give 6.
            var boostUpTotal = record.useNostrum + record.useElixir + record.useGiogan + record.useNectar + record.useHydrabrew;

            boostUpCpuntParam.text = boostUpTotal.ToString("#,0");
            nostrumParam.text = record.useNostrum.ToString("#,0");
            elixirParam.text = record.useElixir.ToString("#,0");
            gioganParam.text = record.useGiogan.ToString("#,0");
            nectarParam.text = record.useNectar.ToString("#,0");
            hydrabrewParam.text = record.useHydrabrew.ToString("#,0");
            bananaParam.text = record.banana.ToString("#,0");
            eatBananaParam.text = record.bananaEat.ToString("#,0");
            tradeBananaParam.text = record.bananaTrade.ToString("#,0");
            rottenBananaParam.text = record.rottenBanana.ToString("#,0");
            // The splendid item trade row is filled from record.gamble.
            splendidItemTradeParam.text = record.gamble.ToString("#,0");
            craftRingParam.text = record.craftRing.ToString("#,0");
            craftHelmParam.text = record.craftHelm.ToString("#,0");

            specialAttackParam.text = record.specialAttacks.ToString("#,0");

            // Kill and clear counters use the same grouped number format.
            mimicKillParam.text = record.mimicKills.ToString("#,0");
            arenaClearParam.text = record.arenaClear.ToString("#,0");
            mirrorClearParam.text = record.mirrorClear.ToString("#,0");
            lastBossKillParam.text = record.lastBossKill.ToString("#,0");
            kaiseiKillParam.text = record.kaiseiKills.ToString("#,0");
            fatmanUltraKillParam.text = record.fatmanUltraKill.ToString("#,0");
            syenKillParam.text = record.syenKill.ToString("#,0");
            lunaticKillParam.text = record.lunaticKills.ToString("#,0");

            // Item rows only show whether the count is above zero: counts of 1 and 3 both give the
            // check mark, and zero or less gives the dash.
            itemSplendidSwordParam.text = record.item_SplendidSword > 0 ? checkMarkStr : uncheckMarkStr;
            itemSplendidAxeParam.text = record.item_SplendidAxe > 0 ? checkMarkStr : uncheckMarkStr;
            itemSplendidDaggerParam.text = record.item_SplendidDagger > 0 ? checkMarkStr : uncheckMarkStr;
            itemSplendidArmorParam.text = record.item_SplendidArmor > 0 ? checkMarkStr : uncheckMarkStr;
            itemSplendidRingParam.text = record.item_SplendidRing > 0 ? checkMarkStr : uncheckMarkStr;
            itemGrandMonkeysParam.text = record.item_GrandMonkeys > 0 ? checkMarkStr : uncheckMarkStr;
            itemMartialMonkeysParam.text = record.item_MartialMonkeys > 0 ? checkMarkStr : uncheckMarkStr;
            itemProudMonkeysParam.text = record.item_ProudMonkeys > 0 ? checkMarkStr : uncheckMarkStr;
            itemBraveMonkeysParam.text = record.item_BraveMonkeys > 0 ? checkMarkStr : uncheckMarkStr;
            itemCunningMonkeysParam.text = record.item_CunningMonkeys > 0 ? checkMarkStr : uncheckMarkStr;
            itemGraceMonkeysParam.text = record.item_GraceMonkeys > 0 ? checkMarkStr : uncheckMarkStr;
            itemButterKnifeParam.text = record.item_ButterKnife > 0 ? checkMarkStr : uncheckMarkStr;
            itemBusStopParam.text = record.item_BusStop > 0 ? checkMarkStr : uncheckMarkStr;
            itemWokWithAnEggParam.text = record.item_WokWithAnEgg > 0 ? checkMarkStr : uncheckMarkStr;
            itemUsedHighSocksParam.text = record.item_UsedHighSocks > 0 ? checkMarkStr : uncheckMarkStr;
            itemKitchenPotHolderParam.text = record.item_KitchenPotHolder > 0 ? checkMarkStr : uncheckMarkStr;
            itemDivingGearParam.text = record.item_DivingGear > 0 ? checkMarkStr : uncheckMarkStr;
            itemChickenHeadParam.text = record.item_ChickenHead > 0 ? checkMarkStr : uncheckMarkStr;
            itemSilkDrawersParam.text = record.item_SilkDrawers > 0 ? checkMarkStr : uncheckMarkStr;
        }
    }
}
