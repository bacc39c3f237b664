/*
 * Toggles the used bits of the saved and work flag words named by its two pattern arrays. Each
 * InvertFlags call skips an empty pattern and otherwise notifies every flag checker.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_FlagInvert : FlagSetBase
	{
		public FlagController_FlagDataSet[] flagsPattern;
		public FlagController_FlagDataSet[] workFlagsPattern;

		protected void actionProc()
		{
			FlagController.InvertFlags( FlagController.flags, flagsPattern );
			FlagController.InvertFlags( FlagController.flags_work, workFlagsPattern );
		}

		public void doFlagInvertAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}
	}
}
