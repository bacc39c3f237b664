using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	/// <summary>
	/// Replaces renderer materials slot by slot. A target is either a direct Renderer or a path
	/// found under a root transform.
	/// </summary>
	public class FlagAction_ChangeMaterial : MonoBehaviour, FlagController.IFlagAction
	{
		[System.Serializable]
		public struct FlagAction_ChangeMaterial_DataSet
		{
			public Renderer	target;
			public Transform	targetFindRoot;
			public string		targetPath;
			
			public Material[]	materials;
		}
		public FlagAction_ChangeMaterial_DataSet[]	targets;

		protected void actionProc()
		{
			foreach ( FlagAction_ChangeMaterial_DataSet targetSet in targets )
			{
				// A direct target takes priority, and the root and path are only used when it is
				// null.
				if ( targetSet.target != null )
				{
					setMaterials( targetSet.target, targetSet );
				}
				else if ( targetSet.targetFindRoot != null && string.IsNullOrEmpty( targetSet.targetPath ) == false )
				{
					Transform transform = targetSet.targetFindRoot.Find( targetSet.targetPath );
					if ( transform != null )
					{
						// GetComponent can return null here, and setMaterials reads
						// target.materials with no null check.
						Renderer renderer = transform.GetComponent<Renderer>();
						setMaterials( renderer, targetSet );
					}
					else
					{
						Debug.LogWarning( "FlagAction_ChangeMaterial not found the target path : " + targetSet.targetPath );
					}
				}
			}
		}
		
		/// <summary>
		/// Only slots that have a non-null replacement are changed. Extra replacements beyond the
		/// renderer's slot count are ignored. Each replacement is copied into a new Material
		/// instance, and the renderer's own copy it replaces is destroyed.
		/// </summary>
		protected static void setMaterials( Renderer target, FlagAction_ChangeMaterial_DataSet targetSet )
		{
			Material[] materials = target.materials;

			for ( int i = 0; i < materials.Length; i++ )
			{
				if ( i < targetSet.materials.Length && targetSet.materials[i] != null )
				{
					Destroy( materials[ i ] );
					materials[ i ] = new Material( targetSet.materials[i] );
				}
			}

	        // Renderer.materials returns a copy, so the array has to be assigned back for the
	        // change to apply.
	        target.materials = materials;
		}
		
		public void doAction( FlagControllerActionType actionsType )
		{
			actionProc();
		}

	}
}
