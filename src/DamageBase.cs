using Sirenix.OdinInspector;
using UnityEngine;

namespace SyvoNo.Triglav
{
    /// <summary>
    /// ゲーム内で扱うダメージ値のセット
    /// </summary>
    [System.Serializable]
    public class DamageBase
    {
        /// <summary>
        /// ダメージ
        /// </summary>
        [MinValue(0)]
        public float damage;
        /// <summary>
        /// 割合ダメージ（%）
        /// </summary>
        [MinValue(0), MaxValue(100)]
        public float percentDamage;
    }
}
