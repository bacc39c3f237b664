namespace SyvoNo.Triglav
{
	/// <summary>
	/// An item's data: class-independent (common) or one set per player class.
	/// </summary>
	[System.Serializable]
	public class ItemStatsDataSetClassSet
	{
		public ItemStatsDataSet common;
		public ItemStatsDataSet sword;
		public ItemStatsDataSet axe;
		public ItemStatsDataSet dagger;

		/// <summary>
		/// common when set, else the class's own set (sword for any other class); null when that
		/// set is missing.
		/// </summary>
		public ItemStatsDataSet getItemStats(Universe.PlayerClass playerClass)
		{
			if(common != null) {
				return common;
			}
			switch(playerClass) {
				case Universe.PlayerClass.Axe: {
					return axe;
				}
				case Universe.PlayerClass.Dagger: {
					return dagger;
				}
				default: {
					return sword;
				}
			}
		}
	}
}
