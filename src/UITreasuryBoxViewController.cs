using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// The panel showing an opened treasury box's item; touching the item shows it in the item info
	/// panel, from where it goes to the inventory.
	/// </summary>
	public class UITreasuryBoxViewController : MonoBehaviour
	{
		public Image iconImage;
		public Text nameText;

		public bool isOpen = false;

		TreasuryBoxController treasuryBox;

		static UITreasuryBoxViewController _instance;
		public static UITreasuryBoxViewController instance {
			get {
				return _instance;
			}
		}

		void Awake()
		{
			_instance = this;
			close();
		}

		public void open(TreasuryBoxController treasuryBox)
		{
			this.treasuryBox = treasuryBox;
			ItemStatsDataSet itemStats = ItemLiblary.instance.getItemStats(treasuryBox.itemID);
			if(itemStats != null) {
				if(iconImage != null) {
					iconImage.sprite = UIRoot.loadItemIcon(itemStats.iconName);
				}
				if(nameText != null) {
					ItemLiblary.setItemDispName(nameText, itemStats);
				}
			}
			CommonHelper.setEnableCanvasGroup(GetComponent<CanvasGroup>(), true);
			isOpen = true;
		}

		public void close()
		{
			treasuryBox = null;
			CommonHelper.setEnableCanvasGroup(GetComponent<CanvasGroup>(), false);
			isOpen = false;
		}

		/// <summary>
		/// Called by the item's button: the item can be taken while the inventory has room.
		/// </summary>
		public void onTouchItem()
		{
			if(treasuryBox != null) {
				bool isEmptySlot = UIInventoryController.getEmptySlotIndex() >= 0;
				UIItemInfoPanelController.instance.open(treasuryBox.itemID, ItemInfoRequestOwer.TreasuryBox, treasuryBox, isEmptySlot);
			}
		}
	}
}
