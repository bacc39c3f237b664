using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SyvoNo.Triglav
{
	public static class CommonHelper
	{
		/// <summary>
		/// Shows (alpha 1, usable) or hides (alpha 0, passed through) a panel.
		/// </summary>
		public static void setEnableCanvasGroup(this CanvasGroup cg, bool isEnable)
		{
			cg.alpha = isEnable ? 1.0f : 0.0f;
			cg.interactable = isEnable;
			cg.blocksRaycasts = isEnable;
		}

		/// <summary>
		/// Lets a panel be used or not, leaving how it looks.
		/// </summary>
		public static void setEnableInteractableCanvasGroup(CanvasGroup cg, bool isEnable)
		{
			cg.interactable = isEnable;
			cg.blocksRaycasts = isEnable;
		}

		/// <summary>
		/// Fades a panel in (alpha to 1) or out (alpha to 0). Whether it can be used and whether it
		/// ignores its parent groups are set as the fade starts; the caller changes them when the
		/// returned tween completes.
		/// </summary>
		public static Tween canvasGroupFader(CanvasGroup cg, bool isFadeIn, bool isInteractable, bool isIgnoreParentGroups, float duration, Ease ease)
		{
			cg.DOKill();
			cg.interactable = isInteractable;
			cg.blocksRaycasts = isInteractable;
			cg.ignoreParentGroups = isIgnoreParentGroups;
			return cg.DOFade(isFadeIn ? 1.0f : 0.0f, duration).SetEase(ease);
		}

		public static void AllDestroyChilds(Transform parent)
		{
			for(int i = parent.childCount - 1; i >= 0; i--) {
				UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// Plays a UI sound on a one-shot source under the given transform.
		/// </summary>
		public static void audioUIPlayOneShot(AudioClip clip, Transform parent)
		{
			AudioSource source = createOneShotSource(clip);
			source.transform.SetParent(parent, false);
			source.Play();
		}

		/// <summary>
		/// Plays a sound effect on a one-shot source at the given transform's place; the source
		/// stays there even if the transform goes.
		/// </summary>
		public static IEnumerator audioSEPlayOneShot(AudioClip clip, Transform at)
		{
			AudioSource source = createOneShotSource(clip);
			source.transform.position = at.position;
			source.Play();
			yield break;
		}

		/// <summary>
		/// A source on a new object that AutoDestroyByNotPlayingAudio removes once it has played.
		/// </summary>
		static AudioSource createOneShotSource(AudioClip clip)
		{
			GameObject go = new GameObject("OneShotAudio_" + clip.name);
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			go.AddComponent<AutoDestroyByNotPlayingAudio>();
			return source;
		}

		/// <summary>
		/// The hold pointer at a position, filled to the hold's progress (0..1).
		/// </summary>
		public static void updateHoldPointer(Image pointer, bool visible, Vector2 position, float progress)
		{
			pointer.enabled = visible;
			pointer.transform.position = position;
			pointer.fillAmount = progress;
		}

		/// <summary>
		/// The same with the position given in the rectTransform's local space.
		/// </summary>
		public static void updateHoldPointer(Image pointer, RectTransform rectTransform, Vector2 pos, bool visible, float progress)
		{
			updateHoldPointer(pointer, visible, rectTransform.TransformPoint(pos), progress);
		}

		/// <summary>
		/// The type without the mask's bits.
		/// </summary>
		public static ItemType itemTypeMask(ItemType itemType, ItemType mask)
		{
			return itemType & ~mask;
		}

		/// <summary>
		/// Whether the type has any of the check's bits.
		/// </summary>
		public static bool checkItemType(ItemType itemType, ItemType check)
		{
			return (itemType & check) != 0;
		}

		public static bool stringStartsWith(string str, string value)
		{
			return str.StartsWith(value, StringComparison.Ordinal);
		}
	}
}
