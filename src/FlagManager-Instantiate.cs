using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Sirenix.OdinInspector;
using Sirenix.Serialization;



namespace SyvoNo.Triglav
{
	/// <summary>
	/// Settings for one prefab instantiation made through FlagController.InstantiationPrefab.
	/// </summary>
	[Serializable]
	public class FlagController_InstantiationSet
	{
		public GameObject prefab;
		public Transform parent;

		public Transform position;

		public bool worldPositionStays;

		public string instanceName = string.Empty;
	}

	/// <summary>
	/// Settings for spawning a treasury box by item ID.
	/// </summary>
	[Serializable]
	public class FlagController_InstantiationTreasuryBoxSet
	{
		public string itemID;
		public Transform parent;

		public Transform position;
	}

	/// <summary>
	/// A spawn point for FlagAction_InstantiateRandom. The hidden weight field is only a random
	/// sort key used for shuffling.
	/// </summary>
	[Serializable]
	public class FlagController_InstantiationPositionSet
	{
		public string instName;
		public Transform transform;
		public bool worldPositionStays;

		[HideInInspector]
		public int weight;

		public class Comparer : IComparer<FlagController_InstantiationPositionSet>
		{
			public int Compare( FlagController_InstantiationPositionSet a, FlagController_InstantiationPositionSet b )
			{
				return a.weight - b.weight;
			}
		}
	}
}


namespace SyvoNo.Triglav
{
	public static partial class FlagController
	{
		/// <summary>
		/// Spawns the set's prefab under its parent at its position (the caller when none).
		/// </summary>
		public static GameObject InstantiationPrefab( FlagController_InstantiationSet set, Transform caller )
		{
			return InstantiationPrefab( set.prefab, set.instanceName, set.position, set.parent, caller, set.worldPositionStays );
		}

		/// <summary>
		/// Spawns prefab at position (the caller stands in for a missing one) and puts it under parent
		/// (the scene root when null), keeping its place. As with Unity's Instantiate, worldPositionStays
		/// keeps the prefab's own world position instead of placing it relative to position.
		/// A non-empty instName renames the instance.
		/// </summary>
		public static GameObject InstantiationPrefab( GameObject prefab, string instName, Transform position, Transform parent, Transform caller, bool worldPositionStays )
		{
			Transform anchor = position != null ? position : caller;

			GameObject instance = UnityEngine.Object.Instantiate( prefab, anchor, worldPositionStays );
			instance.transform.SetParent( parent, true );

			if ( string.IsNullOrEmpty( instName ) == false )
			{
				instance.name = instName;
			}
			return instance;
		}

		/// <summary>
		/// Makes a treasury box holding the set's item, under the set's parent at the set's position
		/// (the caller's when none).
		/// </summary>
		public static GameObject InstantiationTreasuryBox( FlagController_InstantiationTreasuryBoxSet set, Transform caller )
		{
			Transform anchor = set.position != null ? set.position : caller;

			GameObject box = new GameObject( "TreasuryBox" );
			box.AddComponent<TreasuryBoxController>().itemID = set.itemID;
			box.transform.SetParent( set.parent, false );
			box.transform.position = anchor.position;
			return box;
		}
	}
}
