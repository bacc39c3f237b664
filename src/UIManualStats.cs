/*
 * Panel shown and hidden by toggling its CanvasGroup through CommonHelper; Awake stores the latest
 * instance in a static property so the options panel can open it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav
{
	public class UIManualStats : MonoBehaviour
	{
		private static UIManualStats _instance;

		public static UIManualStats instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
		}

		public void doOpen()
		{
			var canvasGroup = GetComponent<CanvasGroup> ();
			CommonHelper.setEnableCanvasGroup (canvasGroup, true);
		}

		public void doClose()
		{
			var canvasGroup = GetComponent<CanvasGroup> ();
			CommonHelper.setEnableCanvasGroup (canvasGroup, false);
		}
	}
}
