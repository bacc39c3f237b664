/*
 * Resolves combat between CommonStats objects and applies the results to vitality. The main Judge
 * overload takes the attacker's strength roll plus base damage, times the special multiplier if
 * used, subtracts the defender's defense net of the attacker's dexterity, and applies at least 1.
 * It then nets reflection against leech on the attacker's vitality. The other overloads apply
 * fixed or percentage damage with no attacker. Static events tell listeners about each hit and
 * about attackers emptied by reflection.
 */
using UnityEngine;

namespace SyvoNo.Triglav
{
    /// <summary>
    /// ダメージ計算処理
    /// </summary>
    public class Judgement
    {
        // ダメージ計算等のイベントはこれ使ってUIとかに表示させるのがいいだろう
        public static event OnJudgeEventHandler OnJudgeEvent;
        /// <summary>
        /// 反射死時に実行するイベント
        /// </summary>
        public static event OnJudgeEventHandler OnReflectKillingEvent;
        //-----------------------------------
        /// <summary>
        /// 攻撃実行
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defander"></param>
        /// <returns></returns>
        public static bool Judge(CommonStats attacker, CommonStats defander, bool isSpecialAttack, out long exp)
        {
            return Judge(attacker, defander, isSpecialAttack, true, out exp);
        }
        /// <summary>
        /// 攻撃実行
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defander"></param>
        /// <returns></returns>
        public static bool Judge(CommonStats attacker, CommonStats defander, bool isSpecialAttack, bool isJudgeEvent, out long exp)
        {
            // exp is filled before the dead-attacker check, so it holds the defender's experience
            // even when no attack happens; the return value, not exp, reports whether the defender
            // died.
            exp = defander.experience.read();
            // 攻撃者が死んでいたら
            if (attacker != null && attacker.isDead)
            {
                return false;
            }
            // base
            var damage = mathDamage(attacker, isSpecialAttack);
            // Example: strength 6 rolls between 3 and 6; with base damage 0 and a roll of 4.5 the
            // damage is 4.5. Defender defense 10 against attacker dexterity 6 gives recovery 4,
            // leaving 0.5, which mathFinalDamage raises to 1.
            var recovery = mathDamageRecovery(attacker, defander);
            // real
            damage = mathFinalDamage(damage, recovery, false);
            // damage
            defander.vitality.diffCharged(-damage);
            // reflect <> leech
            mathReflectAndLeech(attacker, defander, damage);
            // 互いが死んだ判定
            var attackerIsDead = attacker.vitality.getCharged() <= 0.0f || attacker.isDead;
            // Checked after reflection and leech are applied, so a reflected hit that empties the
            // attacker fires OnReflectKillingEvent, as does an attacker already flagged isDead.
            if (attackerIsDead && OnReflectKillingEvent != null)
                OnReflectKillingEvent(attacker, defander);
            // 攻撃イベントを発生させる
            if (isJudgeEvent && OnJudgeEvent != null)
                OnJudgeEvent(attacker, defander);
            // 防御した後、そのオブジェクトが存在し生きているかを判断
            var death = defander.vitality.getCharge() <= 0.0f || defander.isDead;
            // The defender counts as dead if its charge is at or below zero or isDead is set; the
            // handlers above have already seen the post-hit state.
            return death;
        }
        /// <summary>
        /// 攻撃実行
        /// </summary>
        /// <param name="defander"></param>
        /// <param name="damageSet"></param>
        public static bool Judge(CommonStats defander, DamageBase damageSet)
        {
            // Absolute damage wins: percentDamage is used only when damage is not positive, and
            // its 0–100 value is divided by 100 before diffCharge, so 25 becomes 0.25. Neither
            // path applies defense or the minimum of 1.
            if (damageSet.damage > 0.0f)
            {
                defander.vitality.diffCharged(-damageSet.damage);
            }
            else if (damageSet.percentDamage > 0.0f)
            {
                defander.vitality.diffCharge(-(damageSet.percentDamage / 100.0f));
            }
            // 攻撃イベントを発生させる
            if (OnJudgeEvent != null)
                OnJudgeEvent(null, defander);
            return defander.vitality.getCharge() <= 0.0f;
        }
        /// <summary>
        /// 攻撃実行 カスタムした一部の場合に使えるかも。
        /// </summary>
        /// <param name="defander"></param>
        /// <param name="damage"></param>
        public static bool Judge(CommonStats defander, float damage)
        {
            // The raw amount is applied with no defense, minimum or reflection; a negative amount
            // arrives as a positive change.
            defander.vitality.diffCharged(-damage);
            // 攻撃イベントを発生させる
            if (OnJudgeEvent != null)
                OnJudgeEvent(null, defander);
            return defander.vitality.getCharge() <= 0.0f;
        }
        //-----------------------------------
        /// <summary>
        /// 最終ダメージ地点
        /// <para>反射時（isRefrect = true）は最小値 0、それ以外は最小値 1 になる。</para>
        /// </summary>
        private static float mathFinalDamage(float damage, float recovery, bool isRefrect)
        {
            var dam = damage - recovery;
            var limit = isRefrect ? 0 : 1;
            // Example: damage 3 minus recovery 5 gives −2, clamped to 1 for a normal hit and to 0
            // for a reflection.
            return Mathf.Clamp(dam, limit, float.MaxValue);
        }
        /// <summary>
        /// 攻撃力測定
        /// </summary>
        /// <param name="stats"></param>
        /// <returns></returns>
        private static float mathDamage(CommonStats stats, bool isSpecialAttack)
        {
            // 筋力によるダメージ
            var str = stats.strength.mathTotal();
            // Random.Range with floats can return either bound, so strength 8 adds between 4 and 8
            // inclusive.
            str = Random.Range((str / 2.0f), str);
            // プレイヤーが考えるダメージ地点
            var dam = stats.damage.mathTotal() + str;
            // 必殺技
            if (isSpecialAttack)
            {
                // The multiplier applies to the sum of base damage and strength roll, e.g. (2 + 6)
                // × 1.5 = 12.
                dam *= stats.specialDamageAmp.mathTotal();
            }
            return dam;
        }
        /// <summary>
        /// ダメージ軽減値計算
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defander"></param>
        /// <returns></returns>
        private static float mathDamageRecovery(CommonStats attacker, CommonStats defander)
        {
            // 防御側の防御力から攻撃側の器用度を引く
            var defDex = defander.defense.mathTotal();
            var dex = attacker.dexterity.mathTotal();
            // The clamp keeps high dexterity from turning the reduction into a bonus.
            return Mathf.Clamp(defDex - dex, 0.0f, float.MaxValue);
        }
        /// <summary>
        /// 反射と吸収の計算
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defander"></param>
        /// <param name="damage"></param>
        private static void mathReflectAndLeech(CommonStats attacker, CommonStats defander, float damage)
        {
            var defReflect = defander.reflect.mathTotal();
            float reflected = damage * defReflect;
            // reflect
            float recovery = mathDamageRecovery(defander, attacker);
            reflected = mathFinalDamage(reflected, recovery, true);
            // leech
            var leech = damage * attacker.leech.mathTotal();
            // Leech and reflection become one change: with damage 10, reflect 0.2 and leech 0.5,
            // the reflected 2 (before reduction) leaves the attacker a gain of 5 − 2 = 3; a
            // negative result is a net loss.
            var final = leech - reflected;
            if (final != 0) attacker.vitality.diffCharged(final);
        }
    }
}
