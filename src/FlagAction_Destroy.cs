/*
 * Destroys each configured target GameObject, either at once or after its delay. When no direct
 * reference is set, it finds the target by path under a root. Targets that resolve to nothing are
 * skipped without a message.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;

namespace SyvoNo.Triglav
{
	[System.Serializable]
	public class FlagAction_Destroy : MonoBehaviour
	{
		[System.Serializable]
		public struct FlagAction_Destroy_DataSet
		{
			public GameObject	target;
			public string		targetPath;
			public Transform	targetFindRoot;

			public float 		delay;

		}
		public FlagAction_Destroy_DataSet[]	targets;

		protected void actionProc()
		{
			if ( targets != null && targets.Length > 0 )
			{
				foreach ( FlagAction_Destroy_DataSet targetSet in targets )
					doDestroy( targetSet );
			}
		}

		protected static void doDestroy( FlagAction_Destroy_DataSet targetSet )
		{
			GameObject target = targetSet.target;

			// The direct reference wins; the path lookup runs only when target is null and both a
			// root and a non-empty path are given.
			if ( target == null && targetSet.targetFindRoot != null && string.IsNullOrEmpty( targetSet.targetPath ) == false )
			{
				Transform transform = targetSet.targetFindRoot.Find( targetSet.targetPath );
				if ( transform != null )
				{
					target = transform.gameObject;
				}
			}

			if ( target != null )
			{
				// A delay of exactly zero takes the plain Destroy overload; any other value goes
				// to the timed one.
				if ( targetSet.delay == 0.0f )
				{
					GameObject.Destroy( target );
				}
				else
				{
					GameObject.Destroy( target, targetSet.delay );
				}
			}
		}

		public void doDestroyAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}

	}

	
}
