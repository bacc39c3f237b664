using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// Marks an enemy character; CharacterAnimationController looks for it to size the colliders.
	/// </summary>
	public class EnemyController : MonoBehaviour
	{
	}
}
