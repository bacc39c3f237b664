namespace SyvoNo.Triglav
{
	/// <summary>
	/// What a shopper sells: its name and the ranks its stock is picked from.
	/// </summary>
	[System.Serializable]
	public class ShopRequestDataSet
	{
		public string shopName = string.Empty;
		/// <summary>
		/// Marketing items of rankMin..rankMax (both included) may be stocked.
		/// </summary>
		public int rankMin = 0;
		public int rankMax = 0;
		/// <summary>
		/// How many of those are picked at random; necessary items come on top.
		/// </summary>
		public int itemCount = 6;
	}
}
