using UnityEngine;

using SyvoNo.Utility;


namespace SyvoNo.Triglav
{
	/// <summary>
	/// An enemy's item drop: the subclass picks the item when the enemy dies (doCustonDrop), and
	/// doDrop leaves a treasury box holding it where the dropper stands.
	/// </summary>
	public abstract class CustomItemDropperBase : MonoBehaviour
	{
		public ItemDropper itemDropper = new ItemDropper();

		public abstract void doCustonDrop();

		/// <summary>
		/// An empty id drops nothing.
		/// </summary>
		protected void doDrop( string itemID )
		{
			if ( string.IsNullOrEmpty( itemID ) )
			{
				return;
			}

			FlagController_InstantiationTreasuryBoxSet boxSet = new FlagController_InstantiationTreasuryBoxSet();
			boxSet.itemID = itemID;
			FlagController.InstantiationTreasuryBox( boxSet, transform );
		}
	}
}
