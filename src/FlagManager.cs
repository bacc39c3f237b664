using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Sirenix.OdinInspector;


namespace SyvoNo.Triglav
{
	/// <summary>
	/// One 16-bit flag word for a designer: flagN holds bit N, and useBitN marks whether that bit
	/// takes part in a pattern.
	/// </summary>
	[Serializable]
	public class FlagController_FlagDataSet
	{
		/// <summary>
		/// Which flag word this set refers to; its meaning depends on the FlagController method the
		/// set is passed to.
		/// </summary>
		public int index;

		/// <summary>
		/// Use toggles are laid out from bit 15 down to bit 0 so the inspector row reads like a
		/// binary number.
		/// </summary>
		[LabelText( "Use" )]
		[LabelWidth( 32 )]
		[HorizontalGroup( "Use" )]
		public bool useBit15 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit14 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit13 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit12 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit11 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit10 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit9 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit8 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit7 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit6 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit5 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit4 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit3 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit2 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit1 = false;

		[HideLabel]
		[HorizontalGroup( "Use" )]
		public bool useBit0 = false;



		/// <summary>
		/// Each flag field has an OnValueChanged hook, so turning a flag on in the inspector also
		/// turns its use toggle on.
		/// </summary>
		[LabelText( "Flags" )]
		[LabelWidth( 32 )]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange15" )]
		public bool flag15 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange14" )]
		public bool flag14 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange13" )]
		public bool flag13 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange12" )]
		public bool flag12 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange11" )]
		public bool flag11 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange10" )]
		public bool flag10 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange9" )]
		public bool flag9 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange8" )]
		public bool flag8 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange7" )]
		public bool flag7 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange6" )]
		public bool flag6 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange5" )]
		public bool flag5 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange4" )]
		public bool flag4 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange3" )]
		public bool flag3 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange2" )]
		public bool flag2 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange1" )]
		public bool flag1 = false;

		[HideLabel]
		[HorizontalGroup( "flags" )]
		[OnValueChanged( "onFlagChange0" )]
		public bool flag0 = false;



		public FlagController_FlagDataSet()
		{
		}

		/// <summary>
		/// Unpacks the low 16 bits of bits into flag0..flag15 and leaves every use toggle false.
		/// For example, bits = 5 sets flag0 and flag2 only. Higher bits are ignored.
		/// </summary>
		public FlagController_FlagDataSet( int index, int bits )
		{
			this.index = index;

			flag0 = ( bits & 1 ) > 0;
			flag1 = ( bits & 2 ) > 0;
			flag2 = ( bits & 4 ) > 0;
			flag3 = ( bits & 8 ) > 0;
			flag4 = ( bits & 16 ) > 0;
			flag5 = ( bits & 32 ) > 0;
			flag6 = ( bits & 64 ) > 0;
			flag7 = ( bits & 128 ) > 0;
			flag8 = ( bits & 256 ) > 0;
			flag9 = ( bits & 512 ) > 0;
			flag10 = ( bits & 1024 ) > 0;
			flag11 = ( bits & 2048 ) > 0;
			flag12 = ( bits & 4096 ) > 0;
			flag13 = ( bits & 8192 ) > 0;
			flag14 = ( bits & 16384 ) > 0;
			flag15 = ( bits & 32768 ) > 0;
		}

		/// <summary>
		/// Inspector callbacks. Turning a flag on forces its use bit on, so a set flag never goes
		/// unused. Turning a flag off leaves the use bit as it is, so the bit can still be matched
		/// as a required zero.
		/// </summary>
		void onFlagChange0()
		{
			if ( flag0 )
			{
				useBit0 = true;
			}
		}

		void onFlagChange1()
		{
			if ( flag1 )
			{
				useBit1 = true;
			}
		}

		void onFlagChange2()
		{
			if ( flag2 )
			{
				useBit2 = true;
			}
		}

		void onFlagChange3()
		{
			if ( flag3 )
			{
				useBit3 = true;
			}
		}

		void onFlagChange4()
		{
			if ( flag4 )
			{
				useBit4 = true;
			}
		}

		void onFlagChange5()
		{
			if ( flag5 )
			{
				useBit5 = true;
			}
		}

		void onFlagChange6()
		{
			if ( flag6 )
			{
				useBit6 = true;
			}
		}

		void onFlagChange7()
		{
			if ( flag7 )
			{
				useBit7 = true;
			}
		}

		void onFlagChange8()
		{
			if ( flag8 )
			{
				useBit8 = true;
			}
		}

		void onFlagChange9()
		{
			if ( flag9 )
			{
				useBit9 = true;
			}
		}

		void onFlagChange10()
		{
			if ( flag10 )
			{
				useBit10 = true;
			}
		}

		void onFlagChange11()
		{
			if ( flag11 )
			{
				useBit11 = true;
			}
		}

		void onFlagChange12()
		{
			if ( flag12 )
			{
				useBit12 = true;
			}
		}

		void onFlagChange13()
		{
			if ( flag13 )
			{
				useBit13 = true;
			}
		}

		void onFlagChange14()
		{
			if ( flag14 )
			{
				useBit14 = true;
			}
		}

		void onFlagChange15()
		{
			if ( flag15 )
			{
				useBit15 = true;
			}
		}
	}


	/// <summary>
	/// Pattern sets for matching against the main and work flag words, in an OR group and an AND
	/// group.
	/// </summary>
	[Serializable]
	public class FlagController_FlagPatternSet
	{
		public FlagController_FlagDataSet[] OR_FlagsPattern;
		public FlagController_FlagDataSet[] OR_WorkFlagsPattern;

		public FlagController_FlagDataSet[] AND_FlagsPattern;
		public FlagController_FlagDataSet[] AND_WorkFlagsPattern;

		/// <summary>
		/// Start with empty arrays instead of null, so code that loops over them needs no null
		/// check.
		/// </summary>
		public FlagController_FlagPatternSet()
		{
			OR_FlagsPattern = new FlagController_FlagDataSet[0];
			OR_WorkFlagsPattern = new FlagController_FlagDataSet[0];

			AND_FlagsPattern = new FlagController_FlagDataSet[0];
			AND_WorkFlagsPattern = new FlagController_FlagDataSet[0];
		}
	}
}
