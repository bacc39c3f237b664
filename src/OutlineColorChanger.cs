/*
 * Cycles a sprite material's color through one gradient from the shared SpriteOutlineColors list,
 * chosen by colorIndex, advancing each physics step; without a SpriteRenderer the component
 * removes itself.
 */
namespace SyvoNo.Triglav {
  using UnityEngine;

  public class OutlineColorChanger : MonoBehaviour {
    public int colorIndex;
    float _t;
    Material material;
    void Awake() {
      var spriteRenderer = GetComponent<SpriteRenderer>();
      if (spriteRenderer != null) {
        material = spriteRenderer.material;
      } else {
        Destroy(this);
      }
    }
    void FixedUpdate() {
      if (material != null && SpriteOutlineColors.instance != null && SpriteOutlineColors.instance.colors.Length > colorIndex) {
        // Example: duration 2 with a 0.02 step adds 0.01 per step, and Mathf.Repeat wraps _t into
        // 0..1 so the gradient loops.
        _t += Time.fixedDeltaTime / SpriteOutlineColors.instance.colors[colorIndex].duration;
        material.color = SpriteOutlineColors.instance.colors[colorIndex].gradient.Evaluate(Mathf.Repeat(_t, 1));
      }
    }
  }
}
