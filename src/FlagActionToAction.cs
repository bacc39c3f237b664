/*
 * Turns a parameterless doAction call into an invocation of the serialized flag action event,
 * always passing the enter action type.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagActionToAction : MonoBehaviour
	{
		[SerializeField]
		private FlagActionEvent	m_Actions = new FlagActionEvent();

		/// <summary>
		///	起動
		/// </summary>
		public void doAction()
		{
			m_Actions.Invoke( FlagControllerActionType.enter );
		}
	}
}
