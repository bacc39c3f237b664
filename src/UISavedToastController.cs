using UnityEngine;
using DG.Tweening;

namespace SyvoNo.Triglav
{
	public class UISavedToastController : MonoBehaviour
	{
		private static bool isToasting = false;
		private static Vector2 startPosition;
		private static UISavedToastController _instance;

		public static void doToast()
		{
			// Repeat calls during a running toast are dropped instead of restarting it; isToasting
			// clears after the fade out, or when a newly loaded toast wakes.
			if( isToasting ) return;
			isToasting = true;

			CanvasGroup canvasGroup = _instance.GetComponent<CanvasGroup>();
			// Kills leftover tweens so a stale OnComplete cannot reset the position or flag
			// mid-toast.
			_instance.transform.DOKill(false);
			canvasGroup.DOKill(false);
			_instance.transform.localPosition = startPosition;
			float seconds= 2.0f;
			// Rises 5 world units over 2 s while fading in, then fades out in 0.5 s and snaps back
			// to the position captured in Awake.
			_instance.transform.DOMoveY(5, seconds).SetRelative(true).SetLoops(0).SetEase(Ease.OutQuad);
			canvasGroup.DOFade( 1.0f, seconds ).SetLoops(0).SetEase(Ease.OutQuad).OnComplete(()=>{
				float fadeOutTime= 0.5f;
				canvasGroup.DOFade( 0.0f, fadeOutTime ).SetLoops(0).SetEase(Ease.OutQuad).OnComplete(()=>{
					_instance.transform.localPosition = startPosition;
					isToasting = false;
				});
			});
		}

	public static UISavedToastController instance {get{return _instance;}}
	void Awake()
	{	
		_instance = this;
		isToasting = false;

		startPosition = transform.localPosition;
	}
	}
}
