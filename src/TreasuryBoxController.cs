using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// A treasury box in the world holding one item.
	/// </summary>
	public class TreasuryBoxController : MonoBehaviour
	{
		public string itemID = string.Empty;

		/// <summary>
		/// Shows the box's item in the treasury box view.
		/// </summary>
		public void doOpen()
		{
			UITreasuryBoxViewController.instance.open(this);
		}

		/// <summary>
		/// The item was taken: the box is emptied and goes.
		/// </summary>
		public void emptyEnd()
		{
			itemID = string.Empty;
			Destroy(gameObject);
		}
	}
}
