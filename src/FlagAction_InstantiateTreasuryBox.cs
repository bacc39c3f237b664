/*
 * Makes a treasury box for each configured item set through
 * FlagController.InstantiationTreasuryBox, using this object's transform as the position when a
 * set has none.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_InstantiateTreasuryBox : MonoBehaviour
	{
		[SerializeField]
		public	FlagController_InstantiationTreasuryBoxSet[]		prefabs;


		protected void actionProc()
		{
			foreach ( FlagController_InstantiationTreasuryBoxSet instance in prefabs )
			{
				FlagController.InstantiationTreasuryBox( instance, transform );
			}
		}

		public void doInstantiateAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}

	}
}
