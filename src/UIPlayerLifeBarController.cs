/*
 * Animates a life bar's right anchor toward the static quantity, a 0 to 1 fraction set elsewhere;
 * changes are found by polling in FixedUpdate.
 */
using UnityEngine;
using DG.Tweening;

namespace SyvoNo.Triglav
{
    public class UIPlayerLifeBarController : MonoBehaviour
    {
        public RectTransform bar;
        public Ease upEase = Ease.OutExpo;
        public Ease downEase = Ease.OutExpo;
        public float duration = 0.3f;

        /// <summary>
        /// Starts at 0 while quantity starts at 1, so the first FixedUpdate tweens the bar to full.
        /// </summary>
        private float oldQuantity = 0.0f;
        public static float quantity = 1.0f;

        private void OnDestroy()
        {
            bar.DOKill();
        }

        private void FixedUpdate()
        {
            doUpdate();
        }

        private void doUpdate()
        {
            if (oldQuantity != quantity)
            {
                bar.DOKill();
                // Rising values use upEase and falling values use downEase.
                var ease = quantity > oldQuantity ? upEase : downEase;
                bar.DOAnchorMax(new Vector2(Mathf.Clamp01(quantity), bar.anchorMax.y), duration).SetEase(ease);
                oldQuantity = quantity;
            }
        }
    }
}
