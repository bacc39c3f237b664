namespace SyvoNo.Triglav
{
	/// <summary>
	/// An item to take out of the inventory, by its id.
	/// </summary>
	[System.Serializable]
	public class ItemRemoveDataSet
	{
		public string itemName = string.Empty;
	}

	/// <summary>
	/// An item looked for in the inventory, by its id.
	/// </summary>
	[System.Serializable]
	public class ItemCheckDataSet
	{
		public string itemName = string.Empty;
	}
}
