/*
 * Keeps a spot sprite centered on the player every physics step and sizes it to lowSize or
 * highSize, resizing only when isHigh changes. When itemName is set, isHigh reflects whether that
 * item is in the inventory, and the item's unload event rechecks it.
 */
namespace SyvoNo.Triglav {
  using UnityEngine;
  using UnityEngine.UI;

  public class PlayerSpotController : MonoBehaviour {
    public bool isHigh;
    public SpriteRenderer spot;
    public string itemName;
    public int lowSize = 128;
    public int highSize = 512;
    bool isCurrentHigh;
    void Start() {
      init();
    }
    void FixedUpdate() {
      doUpdate();
    }
    void init() {
      if (!string.IsNullOrEmpty(itemName)) { // エフェクトを切り替えるアイテムが登録されている
        isHigh = checkItemAndAddEvent();
      }
      sizeUpdate();
      positionUpdate();
    }
    void doUpdate() {
      positionUpdate();
      if (isHigh != isCurrentHigh) {
        sizeUpdate();
      }
    }
    void onRemoveItem() { // アイテムを外したときのイベント
      isHigh = checkItemAndAddEvent();
    }
    void positionUpdate() {
      transform.position = PlayerController.instance.transform.position;
    }
    void sizeUpdate() {
      if (spot != null) {
        var size = isHigh? highSize : lowSize;
        spot.size = new Vector2(size, size);
        // The transform is cast to RectTransform so that its sizeDelta matches the sprite size.
        var rt = spot.transform as RectTransform;
        rt.sizeDelta = new Vector2(size, size);
      }
      isCurrentHigh = isHigh;
    }
    bool checkItemAndAddEvent() {
      bool isFound = false;
      var slotIndex = UIInventoryController.getItemByName(itemName);
      if (slotIndex >= 0) {
        var item = UIInventoryController.instance.slotItems[slotIndex];
        // Removing the item triggers a recheck; with the item gone, getItemByName returns a
        // negative index and isHigh becomes false.
        item.m_onUnload += onRemoveItem;
        isFound = true;
      }
      return isFound;
    }
  }
}
