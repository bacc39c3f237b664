/*
 * Each frame after other updates, and in the editor too, copies the parent RectTransform's width
 * and/or height into this object's sizeDelta, keeping the unselected dimension unchanged.
 */
using UnityEngine;

namespace SyvoNo.Triglav
{
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class UILinkFitter : MonoBehaviour
    {
        public RectTransform parent;
        public bool isFitScaleWidth;
        public bool isFitScalHeight;

        private void LateUpdate()
        {
            var thisRect = transform as RectTransform;
            thisRect.sizeDelta = new Vector2(isFitScaleWidth ? parent.sizeDelta.x : thisRect.sizeDelta.x, isFitScalHeight ? parent.sizeDelta.y : thisRect.sizeDelta.y);
        }
    }
}
