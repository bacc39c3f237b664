using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// A storage chest in the world; the storage panel swaps its SpriteRenderer's sprite when it
	/// opens and closes.
	/// </summary>
	public class StorageController : MonoBehaviour
	{
		public void doOpenStorage()
		{
			UIStoragePanelController.instance.doOpen(this);
		}
	}
}
