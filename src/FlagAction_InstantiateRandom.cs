/*
 * Fills a randomly ordered list of spawn points with prefabs and reports when the whole spawned
 * tree has finished. Awake randomizes the position order, and the prefab order too when there are
 * more prefabs than positions, then sorts the weighted defaults. actionProc puts prefab i at
 * position i and a weighted random default at each position past the end of the prefab list. Any
 * spawner of this type found in a spawned object is linked back as a child. Completion moves
 * upward through onCompleteInstantiateRandom, firing the actions gathered in Start with the match
 * type.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_InstantiateRandom : MonoBehaviour
	{
		/// <summary>
		/// Set by the spawner that created this object, which this one notifies on completion;
		/// stays null on a top-level spawner.
		/// </summary>
		[HideInInspector]
		public FlagAction_InstantiateRandom			parentInstantiateRandom = null;

		/// <summary>
		/// Root whose IFlagAction components, inactive ones included, are gathered in Start and
		/// fired on completion.
		/// </summary>
		public Transform							onCompleteActions;
		protected List<FlagController.IFlagAction>	_onCompleteActions;

		public List<FlagController_InstantiationPositionSet>	positions;
		/// <summary>
		/// Entry i goes to position i; when the prefabs outnumber the positions they are shuffled
		/// too, so a random subset is spawned.
		/// </summary>
		public List<FlagController_ShufflePrefabSet>			prefabs;
		public List<FlagController_RandomPrefabSet>			defaultPrefabs;


		protected int			defaultsFullWeight;
		protected int			childInstantiateRandomCount = 0;

		public bool				isComplete = false;

		protected int			onCompleteCallbackCount = 0;

		protected void Awake()
		{
			positionsShuffle( positions );

			// With no more prefabs than positions the prefab order stays as set, and only the
			// positions move.
			if ( prefabs != null && prefabs.Count > positions.Count )
			{
				prefabsShuffle( prefabs );
			}
			
			defaultsFullWeight = init_defaultRandomPrefabs( defaultPrefabs );
		}

		protected void Start()
		{
			_onCompleteActions = new List<FlagController.IFlagAction>();
			FlagController.getFlagActions( onCompleteActions, _onCompleteActions );
		}

		private static void positionsShuffle( List<FlagController_InstantiationPositionSet> positions )
		{
			if ( positions != null && positions.Count > 0 )
			{
				foreach ( FlagController_InstantiationPositionSet positionSet in positions )
				{
					// Integer Random.Range excludes its maximum, so each key lies in 0 to
					// int.MaxValue - 1; sorting by these random keys gives a random order.
					positionSet.weight = Random.Range( 0, int.MaxValue );
				}

				positions.Sort( new FlagController_InstantiationPositionSet.Comparer() );		
			}
		}

		private static void prefabsShuffle( List<FlagController_ShufflePrefabSet> prefabs )
		{
			if ( prefabs != null && prefabs.Count > 0 )
			{
				foreach ( FlagController_ShufflePrefabSet prefabSet in prefabs )
				{
					prefabSet.weight = Random.Range( 0, int.MaxValue );
				}

				prefabs.Sort( new FlagController_ShufflePrefabSet.Comparer() );		
			}
		}

		private static int init_defaultRandomPrefabs( List<FlagController_RandomPrefabSet> defaultPrefabs )
		{
			int defaultFullWeight = 0;

			if ( defaultPrefabs != null && defaultPrefabs.Count > 0 )
			{
				defaultPrefabs.Sort( new FlagController_RandomPrefabSet.Comparer() );

				for ( int defaultPrefabIndex = 0; defaultPrefabIndex < defaultPrefabs.Count; defaultPrefabIndex++ )
				{
					defaultFullWeight += defaultPrefabs[ defaultPrefabIndex ].weight;
				}
			}
			return defaultFullWeight;
		}

		/// <summary>
		/// Weighted pick that walks from the heaviest entry down. Returns null for an empty list,
		/// and the caller then leaves that position empty.
		/// </summary>
		private static FlagController_RandomPrefabSet randomPrefabSetSelect( List<FlagController_RandomPrefabSet> prefabs, int fullWeight )
		{
			int selectIndex = prefabs.Count - 1;

			if ( selectIndex == 0 )
			{
				return prefabs[ selectIndex ];
			}
			else if ( selectIndex > 0 )
			{
				// With weights 1, 3, 6 (sum 10), Random.Range(1, 11) gives 1..10. The walk leaves
				// 5, then 2, then 1, so index 2 wins for 5..10, index 1 for 2..4 and index 0 for
				// 1, which is 6, 3 and 1 out of 10.
				fullWeight++;
				int restWeight = fullWeight;
				int randomWeight = Random.Range( 1, fullWeight );

				for ( int index = prefabs.Count - 1; index >= 0; index -- )
				{
					restWeight -= prefabs[ index ].weight;
					if ( restWeight <= randomWeight )
					{
						selectIndex = index;
						break;
					}
				}

				return prefabs[ selectIndex ];
			}

			return null;
		}

		
		protected void actionProc()
		{
			isComplete = false;

			bool hasChild = false;

			for ( int index = 0; index < positions.Count; index++ )
			{
				GameObject target;
				if ( prefabs != null && prefabs.Count > index )
				{
					// The parent is null, so the spawn ends up at the scene root, placed at the
					// position's transform or at this transform when that is missing.
					target = FlagController.InstantiationPrefab( prefabs[ index ].prefab, positions[ index ].instName, positions[ index ].transform, null, transform, positions[ index ].worldPositionStays );
				}
				else
				{
					FlagController_RandomPrefabSet defaultPrefab = randomPrefabSetSelect( defaultPrefabs, defaultsFullWeight );
					if ( defaultPrefab == null )
					{
						continue;
					}
					target = FlagController.InstantiationPrefab( defaultPrefab.prefab, positions[ index ].instName, positions[ index ].transform, null, transform, positions[ index ].worldPositionStays );
				}
				// GetComponentsInChildren skips inactive objects, so only active nested spawners,
				// the spawned object itself included, are linked and counted.
				FlagAction_InstantiateRandom[] instantiateRandomSets = target.GetComponentsInChildren<FlagAction_InstantiateRandom>();

				foreach ( FlagAction_InstantiateRandom instantiateRandomSet in instantiateRandomSets )
				{
					if ( instantiateRandomSet != null )
					{
						instantiateRandomSet.parentInstantiateRandom = this;
						hasChild = true;
						childInstantiateRandomCount++;
					}
				}
			}

			// Nothing to wait for, so completion fires now; with a child count of zero the check
			// in onCompleteInstantiateRandom passes at once.
			if ( hasChild == false )
			{
				onCompleteInstantiateRandom();
			}
		}

		/// <summary>
		/// Counts calls from child spawners until every one of the childInstantiateRandomCount
		/// children has reported, then fires the actions, notifies the parent, and resets
		/// both counters for the next run.
		/// </summary>
		public void onCompleteInstantiateRandom()
		{
			// With three linked children, the first two calls raise the callback count to 1 and
			// then 2; the third sees 2 + 1 >= 3 and completes.
			if ( onCompleteCallbackCount + 1 >= childInstantiateRandomCount )
			{
				FlagController.doFlagActionDispatch( _onCompleteActions, FlagControllerActionType.match );
				// Unity's object truth test is false for a destroyed parent as well as a null one.
				if ( parentInstantiateRandom )
				{
					parentInstantiateRandom.onCompleteInstantiateRandom();
				}
				
				isComplete = true;

				childInstantiateRandomCount = 0;
				onCompleteCallbackCount = 0;
			}
			else
			{
				onCompleteCallbackCount++;
			}
		}

		public void doInstantiateRandomAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}
	}


	[System.Serializable]
	public class FlagController_ShufflePrefabSet
	{
		public GameObject	prefab;
		public int			itemDropGroupID;

		[HideInInspector]
		public int weight;

		public class Comparer : IComparer<FlagController_ShufflePrefabSet>
		{
			public int Compare( FlagController_ShufflePrefabSet a, FlagController_ShufflePrefabSet b )
			{
				// Sorts ascending; shuffle keys lie in 0..int.MaxValue - 1, so the difference
				// stays inside int range.
				return a.weight - b.weight;
			}
		}
	}

	[System.Serializable]
	public class FlagController_RandomPrefabSet
	{
		public GameObject	prefab;
		public int			itemDropGroupID;
		public int			weight;

		public class Comparer : IComparer<FlagController_RandomPrefabSet>
		{

			public int Compare( FlagController_RandomPrefabSet a, FlagController_RandomPrefabSet b )
			{
				return a.weight - b.weight;
			}
		}
	}


}
