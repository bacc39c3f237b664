/*
 * Checks the inventory against an OR list and an AND list through
 * UIInventoryController.checkItems, and fires its event with the match type only when the check
 * passes. The incoming action type is ignored.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_ItemToAction : MonoBehaviour
	{
		public	ItemCheckDataSet[]					andItemNameAry;
		public	ItemCheckDataSet[]					orItemNameAry;

		[SerializeField]
		protected FlagActionEvent	m_Actions = new FlagActionEvent();		

		protected void actionProc()
		{
			if ( UIInventoryController.checkItems( orItemNameAry, andItemNameAry ) )
			{
				m_Actions.Invoke( FlagControllerActionType.match );
			}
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
