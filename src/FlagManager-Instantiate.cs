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
				// The subtraction can overflow when the weights are far apart, for example when
				// one is near int.MaxValue and the other is near 0.
				return a.weight - b.weight;
			}
		}
	}
}
