/*
 * Asks UIInventoryController to remove the listed items and fires its event with the match type
 * only when that call reports success.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_ItemRemove : MonoBehaviour
	{
		public	ItemRemoveDataSet[]					itemNameAry;

		[SerializeField]
		protected FlagActionEvent	m_Actions = new FlagActionEvent();		

		protected void actionProc()
		{
			if ( UIInventoryController.removeItems( itemNameAry ) )
			{
				m_Actions.Invoke( FlagControllerActionType.match );
			}
		}

		public void doAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}
	}
}
