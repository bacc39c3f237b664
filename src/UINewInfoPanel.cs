/*
 * Slides a panel with DOTween between its authored anchored position and a y of zero. Setting
 * isOpen starts the move. Awake records the starting position, which serves as the closed spot.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SyvoNo.Triglav
{
    public class UINewInfoPanel : MonoBehaviour
    {
        public Universe.PlayerClass playerClass;

        private bool isOpened = false;
        private Vector2 defaultAnchorPosition = Vector2.zero;

        public bool isOpen
        {
            get { return isOpened; }
            set { isOpened = value; doOpenClose(isOpened); }
        }

        void Awake()
        {
            var baseRect = transform as RectTransform;
            defaultAnchorPosition = baseRect.anchoredPosition;
        }

        private void doOpenClose(bool isOpen)
        {
            var baseRect = transform as RectTransform;
            // Killing any running tween first stops an open and a close animation from fighting
            // over the same position.
            baseRect.DOKill();

            if (isOpen)
            {
                var moveTo = new Vector2(defaultAnchorPosition.x, 0);
                baseRect.DOAnchorPos(moveTo, 0.8f).SetEase(Ease.InOutBounce);
            }
            else
            {
                baseRect.DOAnchorPos(defaultAnchorPosition, 0.8f).SetEase(Ease.InOutExpo);
            }
        }
    }
}
