using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// The dialog that asks before leaving the game.
	/// </summary>
	public class UIExitDialogController : MonoBehaviour
	{
		public bool isOpen = false;

		static UIExitDialogController _instance;
		public static UIExitDialogController instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		public void doOpenDialog()
		{
			isOpen = true;
			CommonHelper.setEnableCanvasGroup(GetComponent<CanvasGroup>(), true);
		}
	}
}
