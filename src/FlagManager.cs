/*
 * Holds the flag bits as two arrays of 64 sixteen-bit words, one filled by init from a given array
 * and one cleared by init, plus the helpers that test and change them. FlagController_FlagDataSet
 * describes one word: useBit marks which bits matter and flagN gives their wanted values, which
 * useMask and flagMask pack into ints. CheckFlags compares words against OR and AND groups of such
 * sets. SetFlags and InvertFlags write words and then tell every registered checker, as init does
 * after loading. The same class gathers IFlagAction components under a transform and dispatches an
 * action type to them.
 */
using System;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Sirenix.OdinInspector;


namespace SyvoNo.Triglav
{
	[Serializable]
	public class FlagController_FlagDataSet
	{
		/// <summary>
		/// The word position in flags or flags_work must lie in 0..63, since the arrays are indexed
		/// with it directly.
		/// </summary>
		public int index;

		/// <summary>
		/// Marks which bits of the word this set reads or writes; every check and every write
		/// ignores the unmarked bits.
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
		/// The wanted value for each bit, used only where the matching useBit is set; ticking one
		/// in the inspector also ticks its useBit.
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



		/// <summary>
		/// Leaves index 0 and every bit unused and false, so the set matches any word 0 and
		/// SetFlags changes nothing through it.
		/// </summary>
		public FlagController_FlagDataSet()
		{
		}

		/// <summary>
		/// Builds a set from a packed word: bits 5 (binary 101) turns on flag0 and flag2. The
		/// useBit fields stay false, so isMatch passes for any word and SetFlags writes nothing
		/// until some are marked.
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
		/// Marks the bit as used when the flag is ticked; unticking leaves useBit0 as it is, so a
		/// false value can still be required.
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


	[Serializable]
	public class FlagController_FlagPatternSet
	{
		public FlagController_FlagDataSet[] OR_FlagsPattern;
		public FlagController_FlagDataSet[] OR_WorkFlagsPattern;

		public FlagController_FlagDataSet[] AND_FlagsPattern;
		public FlagController_FlagDataSet[] AND_WorkFlagsPattern;

		/// <summary>
		/// Starts with empty arrays, which CheckFlags treats as no condition and FlagPatternCheck
		/// as no pattern.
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


namespace SyvoNo.Triglav
{
	using System.Collections.Generic;

	/// <summary>
	/// How a flag action is fired: by entering (a plain call) or by a flag match.
	/// </summary>
	public enum FlagControllerActionType
	{
		enter,
		match,
	}

	/// <summary>
	/// The flag words of the character (saved) and of the session (work), the checkers told of each
	/// change, and the helpers the flag actions share.
	/// Flag id N is word N / 16, bit N % 16.
	/// </summary>
	public static partial class FlagController
	{
		/// <summary>
		/// 64 words of 16 bits give flag ids 0 to 1023.
		/// </summary>
		const int FLAG_WORD_COUNT = 64;

		/// <summary>
		/// An action that a flag event or a spawner's completion can fire.
		/// </summary>
		public interface IFlagAction
		{
			void doAction( FlagControllerActionType actionsType );
		}

		/// <summary>
		/// The checkers told after every flag change. The same checker is kept once.
		/// </summary>
		public class FlagCheckerList
		{
			List<FlagChecker> _checkers = new List<FlagChecker>();

			public void addListener( FlagChecker checker )
			{
				if ( _checkers.Contains( checker ) == false )
				{
					_checkers.Add( checker );
				}
			}

			public void removeListener( FlagChecker checker )
			{
				// Removing a checker that is not listed does nothing.
				_checkers.Remove( checker );
			}

			/// <summary>
			/// Tells a copy of the list, since a checker may unregister itself while told.
			/// </summary>
			public void doChangeFlags()
			{
				foreach ( FlagChecker checker in _checkers.ToArray() )
				{
					checker.onChangeFlags();
				}
			}
		}

		/// <summary>
		/// The saved words, loaded by init; flags_work holds the session words, which init clears.
		/// </summary>
		public static ushort[] flags = new ushort[ FLAG_WORD_COUNT ];
		public static ushort[] flags_work = new ushort[ FLAG_WORD_COUNT ];
		/// <summary>
		/// Becomes true on the first init call and stays true.
		/// </summary>
		public static bool initialized = false;

		public static FlagCheckerList flagCheckerList = new FlagCheckerList();

		/// <summary>
		/// Components registered by FlagSetBase while enabled; the HashSet keeps each one once.
		/// </summary>
		static HashSet<Component> _flagTriggers = new HashSet<Component>();

		/// <summary>
		/// Loads the character's saved words (all zero when null), clears the work words and tells
		/// every checker.
		/// </summary>
		public static void init( ushort[] savedFlags )
		{
			// Clearing first means words past the end of a short save read as zero. A 10-word save
			// fills words 0..9 and leaves 10..63 at 0; a longer one is cut off at 64.
			Array.Clear( flags, 0, flags.Length );
			if ( savedFlags != null )
			{
				Array.Copy( savedFlags, flags, Math.Min( savedFlags.Length, flags.Length ) );
			}
			Array.Clear( flags_work, 0, flags_work.Length );

			initialized = true;
			// This is set before the checkers are told, so any checker that reads initialized sees
			// true.
			flagCheckerList.doChangeFlags();
		}

		/// <summary>
		/// Adding a component that is already registered leaves the set unchanged.
		/// </summary>
		public static void addFlagTrigger( Component trigger )
		{
			_flagTriggers.Add( trigger );
		}

		public static void removeFlagTrigger( Component trigger )
		{
			_flagTriggers.Remove( trigger );
		}

		/// <summary>
		/// Whether saved flag id is on (word id / 16, bit id % 16).
		/// </summary>
		public static bool CheckFlag( int id )
		{
			// For id 37, 37 >> 4 = 2 and 37 & 15 = 5, so word 2 is tested with mask 32. The id
			// must be in 0..1023.
			return ( flags[ id >> 4 ] & ( 1 << ( id & 15 ) ) ) != 0;
		}

		/// <summary>
		/// The OR group (sets on the saved and the work words) needs one matching set, the AND group
		/// needs all of them; an empty group is no condition.
		/// </summary>
		public static bool CheckFlags( ushort[] flags, ushort[] flags_work,
			FlagController_FlagDataSet[] OR_FlagsPattern, FlagController_FlagDataSet[] OR_WorkFlagsPattern,
			FlagController_FlagDataSet[] AND_FlagsPattern, FlagController_FlagDataSet[] AND_WorkFlagsPattern )
		{
			// With both OR arrays empty, isOR starts true. With OR sets given, it becomes true
			// only when anyMatch finds one, since anyMatch returns false for an empty array.
			bool isOR = isEmpty( OR_FlagsPattern ) && isEmpty( OR_WorkFlagsPattern );
			isOR = isOR || anyMatch( flags, OR_FlagsPattern ) || anyMatch( flags_work, OR_WorkFlagsPattern );

			// allMatch is true for an empty array, so an empty AND group passes too; both groups
			// must pass.
			bool isAND = allMatch( flags, AND_FlagsPattern ) && allMatch( flags_work, AND_WorkFlagsPattern );

			return isOR && isAND;
		}

		/// <summary>
		/// Whether any pattern is given at all.
		/// </summary>
		public static bool FlagPatternCheck(
			FlagController_FlagDataSet[] OR_FlagsPattern, FlagController_FlagDataSet[] OR_WorkFlagsPattern,
			FlagController_FlagDataSet[] AND_FlagsPattern, FlagController_FlagDataSet[] AND_WorkFlagsPattern )
		{
			return !( isEmpty( OR_FlagsPattern ) && isEmpty( OR_WorkFlagsPattern ) && isEmpty( AND_FlagsPattern ) && isEmpty( AND_WorkFlagsPattern ) );
		}

		/// <summary>
		/// Writes flagN into each used bit of the sets' words, then tells every checker.
		/// </summary>
		public static void SetFlags( ushort[] words, FlagController_FlagDataSet[] sets )
		{
			// Returns before notifying, so an empty pattern tells no checker.
			if ( isEmpty( sets ) )
			{
				return;
			}
			foreach ( FlagController_FlagDataSet set in sets )
			{
				// Word 0b1010, use 0b0110 and flags 0b0100 give word & ~use = 0b1000 and flags &
				// use = 0b0100, so the result is 0b1100; bits outside use keep their values.
				int use = useMask( set );
				words[ set.index ] = (ushort)( ( words[ set.index ] & ~use ) | ( flagMask( set ) & use ) );
			}
			// Checkers are told once per call, after all sets are written, so they never see a
			// pattern that is only partly applied.
			flagCheckerList.doChangeFlags();
		}

		/// <summary>
		/// Toggles each used bit of the sets' words, then tells every checker.
		/// </summary>
		public static void InvertFlags( ushort[] words, FlagController_FlagDataSet[] sets )
		{
			if ( isEmpty( sets ) )
			{
				return;
			}
			foreach ( FlagController_FlagDataSet set in sets )
			{
				// XOR with the use mask: word 0b1010 with use 0b0011 gives 0b1001. The flagN
				// values play no part here.
				words[ set.index ] = (ushort)( words[ set.index ] ^ useMask( set ) );
			}
			flagCheckerList.doChangeFlags();
		}

		/// <summary>
		/// Adds every IFlagAction under root (root included, inactive ones too) to actions.
		/// </summary>
		public static void getFlagActions( Transform root, List<IFlagAction> actions )
		{
			if ( root == null )
			{
				return;
			}
			// Appends without clearing, so calling twice with one list adds each action twice; a
			// null root adds nothing.
			actions.AddRange( root.GetComponentsInChildren<IFlagAction>( true ) );
		}

		public static void doFlagActionDispatch( List<IFlagAction> actions, FlagControllerActionType actionsType )
		{
			// Calls the actions in list order with the same action type; the list must not change
			// during the loop, or the foreach throws.
			foreach ( IFlagAction action in actions )
			{
				action.doAction( actionsType );
			}
		}

		static bool isEmpty( FlagController_FlagDataSet[] sets )
		{
			return sets == null || sets.Length == 0;
		}

		static bool isMatch( ushort[] words, FlagController_FlagDataSet set )
		{
			int use = useMask( set );
			// Only used bits are compared. Word 0b0110, use 0b0011 and flags 0b0010 give 0b0010 ==
			// 0b0010, which is a match even though bit 2 is on.
			return ( words[ set.index ] & use ) == ( flagMask( set ) & use );
		}

		static bool anyMatch( ushort[] words, FlagController_FlagDataSet[] sets )
		{
			if ( isEmpty( sets ) )
			{
				return false;
			}
			foreach ( FlagController_FlagDataSet set in sets )
			{
				if ( isMatch( words, set ) )
				{
					return true;
				}
			}
			return false;
		}

		static bool allMatch( ushort[] words, FlagController_FlagDataSet[] sets )
		{
			if ( isEmpty( sets ) )
			{
				return true;
			}
			foreach ( FlagController_FlagDataSet set in sets )
			{
				if ( isMatch( words, set ) == false )
				{
					return false;
				}
			}
			return true;
		}

		static int useMask( FlagController_FlagDataSet set )
		{
			// The argument order puts useBit0 at bit 0 and useBit15 at bit 15, matching the
			// constructor's decoding.
			return bitsOf( set.useBit0, set.useBit1, set.useBit2, set.useBit3, set.useBit4, set.useBit5, set.useBit6, set.useBit7,
				set.useBit8, set.useBit9, set.useBit10, set.useBit11, set.useBit12, set.useBit13, set.useBit14, set.useBit15 );
		}

		static int flagMask( FlagController_FlagDataSet set )
		{
			return bitsOf( set.flag0, set.flag1, set.flag2, set.flag3, set.flag4, set.flag5, set.flag6, set.flag7,
				set.flag8, set.flag9, set.flag10, set.flag11, set.flag12, set.flag13, set.flag14, set.flag15 );
		}

		/// <summary>
		/// Packs bit 0 first.
		/// </summary>
		static int bitsOf( params bool[] bits )
		{
			// bitsOf(true, false, true) gives 1 | 4 = 5.
			int result = 0;
			for ( int i = 0; i < bits.Length; i++ )
			{
				if ( bits[ i ] )
				{
					result |= 1 << i;
				}
			}
			return result;
		}
	}
}
