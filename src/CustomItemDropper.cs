/*
 * Picks the item ID an enemy dropper emits and passes it to the base class's doDrop. The boss
 * variant checks the OR and AND flag patterns against the global and work flags, optionally
 * inverts that result, and drops fixedItemID when the final outcome is true. Otherwise the boss,
 * like the mob variant, rolls an ID through itemDropper.
 */
using UnityEngine;
using SyvoNo.Utility;
using SyvoNo.Triglav;
using Universe = SyvoNo.Triglav.Universe;

namespace SyvoNo.Triglav
{
    public class CustomItemDropperForBoss : CustomItemDropperBase
    {
        //全てTRUEの時使用するフラグ
        public FlagController_FlagDataSet[] AND_FlagsPattern;
        public FlagController_FlagDataSet[] AND_WorkFlagsPattern;

        //どれか一つでもTRUEの時使用するフラグ。
        public FlagController_FlagDataSet[] OR_FlagsPattern;
        public FlagController_FlagDataSet[] OR_WorkFlagsPattern;
        public bool isLogicInvert;
        public string fixedItemID = string.Empty;
        public override void doCustonDrop()
        {
            string itemID = string.Empty;

            bool isDropFixItem = FlagController.CheckFlags(FlagController.flags, FlagController.flags_work, OR_FlagsPattern, OR_WorkFlagsPattern, AND_FlagsPattern, AND_WorkFlagsPattern);
            //※論理条件の結果を反転する。
            if (isDropFixItem != isLogicInvert)
            {
                itemID = fixedItemID;
            }
            else
            {
                itemID = itemDropper.doItemRoll();
            }

            doDrop(itemID);
        }
    }
    public class CustomItemDropperForMob : CustomItemDropperBase
    {
        public override void doCustonDrop()
        {
            string itemID = itemDropper.doItemRoll();
            doDrop(itemID);
        }
    }
}
