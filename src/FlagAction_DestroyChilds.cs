/*
 * When the action fires, destroys the children of every listed Transform through
 * CommonHelper.AllDestroyChilds; a null or empty list does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace SyvoNo.Triglav
{
	public class FlagAction_DestroyChilds : MonoBehaviour
	{
		public Transform[]	targets;

		protected void actionProc()
		{
			if ( targets != null && targets.Length > 0 )
			{
				foreach ( Transform target in targets )
				{
					CommonHelper.AllDestroyChilds( target );
				}
			}
		}

		public void doDestroyAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}
	}

	
}
