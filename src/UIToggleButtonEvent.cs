using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// Marks a UI button that works as a toggle (the heal and special buttons).
	/// </summary>
	public class UIToggleButtonEvent : MonoBehaviour
	{
	}
}
