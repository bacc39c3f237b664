using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// The cover shown while waiting on something outside the game (a purchase).
	/// </summary>
	public class UIWaitCoverController : MonoBehaviour
	{
		bool _isOpen = false;
		public bool isOpen
		{
			get { return _isOpen; }
			set {
				_isOpen = value;
				CommonHelper.setEnableCanvasGroup(GetComponent<CanvasGroup>(), value);
			}
		}

		static UIWaitCoverController _instance;
		public static UIWaitCoverController instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}
	}
}
