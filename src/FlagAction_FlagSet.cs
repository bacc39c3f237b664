/*
 * Writes its two patterns into the saved and work flag words through FlagController.SetFlags, and
 * each call notifies the checkers.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_FlagSet : FlagSetBase
	{
		public FlagController_FlagDataSet[] flagsPattern;
		public FlagController_FlagDataSet[] workFlagsPattern;

		/// <summary>
		/// This Start hides the base one, so calling base.Start keeps this component registered as
		/// a flag trigger.
		/// </summary>
		protected new void Start()
		{
			base.Start();
		}

		protected void actionProc()
		{
			FlagController.SetFlags( FlagController.flags, flagsPattern );
			FlagController.SetFlags( FlagController.flags_work, workFlagsPattern );
		}

		public void doSetFlagsAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}
	}
}
