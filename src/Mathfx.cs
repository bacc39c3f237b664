using UnityEngine;

namespace SyvoNo.Triglav
{
	public static class Mathfx
	{
		/// <summary>
		/// The direction of a vector by its larger axis: 1 up, 2 right, 3 down, 4 left
		/// (the vertical axis wins a tie). A zero vector gives zeroResult.
		/// </summary>
		public static int VectorToDir4(Vector2 v, int zeroResult)
		{
			if (v.x == 0f && v.y == 0f)
			{
				return zeroResult;
			}
			if (Mathf.Abs(v.x) > Mathf.Abs(v.y))
			{
				return v.x > 0f ? 2 : 4;
			}
			return v.y > 0f ? 1 : 3;
		}
	}
}
