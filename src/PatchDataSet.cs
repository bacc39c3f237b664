using System;


namespace SyvoNo.Triglav
{
	/// <summary>
	/// One save patch: the flag sets written into every saved character's flags.
	/// </summary>
	[Serializable]
	public class PatchDataSet
	{
		public FlagController_FlagDataSet[] flagsPattern;
	}
}
