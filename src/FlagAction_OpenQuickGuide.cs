/*
 * Opens the quick guide panel through its shared instance and does nothing when no instance
 * exists. Both doAction overloads reach the same path, and the one taking an action type ignores
 * it.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_OpenQuickGuide : MonoBehaviour
	{
		/// <summary>
		/// クイックガイドを開く
		/// </summary>
		private void doOpenQuickGuide()
		{
			if ( UIQuickGuidePanelController.instance != null )
			{
				UIQuickGuidePanelController.instance.doOpen();
			}
		}

		/// <summary>
		/// actions proc.
		/// </summary>
		private void actionProc()
		{
			doOpenQuickGuide();
		}

		/// <summary>
		/// パブリック
		/// </summary>
		public void doAction()
		{
			actionProc();
		}

		/// <summary>
		/// パブリック
		/// </summary>
		public void doAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}
	}
}
