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

		/// <summary>
		/// The leave answer: the game ends.
		/// </summary>
		public void doExit()
		{
			Application.Quit();
		}

		/// <summary>
		/// The stay answer: the dialog closes and the game goes on.
		/// </summary>
		public void doCloseDialog()
		{
			isOpen = false;
			CommonHelper.setEnableCanvasGroup(GetComponent<CanvasGroup>(), false);
		}
	}
}
