using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// A shopkeeper: opens the shop panel with its stock.
	/// </summary>
	public class ShopperController : MonoBehaviour
	{
		public ShopRequestDataSet shopParams = new ShopRequestDataSet();
		/// <summary>
		/// A bought item stays in the stock.
		/// </summary>
		public bool isInfinitySupply = false;

		public void doOpenShop()
		{
			UIShopPanelController.instance.doOpen(shopParams, this);
		}
	}
}
