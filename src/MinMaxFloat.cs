namespace SyvoNo.Triglav
{
	/// <summary>
	/// A float range set in the inspector.
	/// </summary>
	[System.Serializable]
	public struct MinMaxFloat
	{
		public float min;
		public float max;
	}
}
