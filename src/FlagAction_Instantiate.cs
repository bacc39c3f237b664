/*
 * Spawns each configured prefab set through FlagController.InstantiationPrefab, passing this
 * object's transform as the position to use when a set has none.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_Instantiate : MonoBehaviour
	{
		[SerializeField]
		public	FlagController_InstantiationSet[]		prefabs;


		protected void actionProc()
		{
			foreach ( FlagController_InstantiationSet instance in prefabs )
			{
				FlagController.InstantiationPrefab( instance, transform );
			}
		}

		public void doInstantiateAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}

	}
}
