/*
 * Plays every AudioSource on each listed target, with optional random pitch and volume within set
 * ranges and an optional delayed start. Each DataSet acts only on the sources of its own
 * transform; sources on its children are not touched.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_PlayAudioSource : MonoBehaviour
	{
		[System.Serializable]
		public class DataSet
		{
			public Transform 	target;
			public float		delay;

			[Range( 0.0f, 1.0f )]
			public float		volumeScaleMin = 1.0f;
			[Range( 0.0f, 1.0f )]
			public float		volumeScaleMax = 1.0f;


			[Range( -3.0f, 3.0f )]
			public float		pitchMin = 1.0f;
			[Range( -3.0f, 3.0f )]
			public float		pitchMax = 1.0f;

			public DataSet()
			{
				volumeScaleMin = 1.0f;
				volumeScaleMax = 1.0f;
			
				pitchMin = 1.0f;
				pitchMax = 1.0f;
			}
		}
		public DataSet[] target;


		protected void actionProc()
		{
			if ( target != null && target.Length > 0 )
			{
				foreach ( DataSet targetData in target )
				{
					if ( targetData.target != null )
					{
						AudioSource[] audioSources = targetData.target.GetComponents<AudioSource>();

						if ( audioSources != null && audioSources.Length > 0 )
						{
							foreach ( AudioSource audioSource in audioSources )
							{
								// With both bounds at 1 the source keeps its own pitch; otherwise
								// float Random.Range picks a value from min to max, both ends
								// included.
								if ( targetData.pitchMin != 1.0d || targetData.pitchMax != 1.0d )
								{
									audioSource.pitch = Random.Range( targetData.pitchMin, targetData.pitchMax );
								}

								if ( targetData.volumeScaleMin != 1.0d || targetData.volumeScaleMax != 1.0d )
								{
									// The volume is set outright to a value in the range; it is
									// not scaled from the source's current volume.
									audioSource.volume = Random.Range( targetData.volumeScaleMin, targetData.volumeScaleMax );
								}

								// A zero or negative delay plays the source at once.
								if ( targetData.delay > 0.0f )
								{
									audioSource.PlayDelayed( targetData.delay );
								}
								else
								{
									audioSource.Play();
								}
							}
						}
					}
				}
			}
		}

		public void doPlayAudioSourceAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}

	}
}
