/*
 * Registers the component as a flag trigger in Start and on every enable, and unregisters it on
 * disable; the trigger set ignores the repeated add.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagSetBase : MonoBehaviour
	{
		protected void Start()
		{
			FlagController.addFlagTrigger( this );
		}

		protected void OnEnable()
		{
			FlagController.addFlagTrigger( this );
		}

		protected void OnDisable()
		{
			FlagController.removeFlagTrigger( this );
		}
	}
}
