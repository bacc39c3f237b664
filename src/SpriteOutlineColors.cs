/*
 * Holds an inspector-editable list of outline gradients, each with a cycle duration in seconds,
 * exposed through a static instance set by the most recently awakened component.
 */
namespace SyvoNo.Triglav {
  using UnityEngine;
  using Sirenix.OdinInspector;

  [System.Serializable]
  public class SpriteOutlineColorDataSet {
    public Gradient gradient;
    public float duration = 1;
  }
  [System.Serializable]
  public class SpriteOutlineColors : MonoBehaviour {
    [ListDrawerSettings(ShowIndexLabels = true)]
    public SpriteOutlineColorDataSet[] colors;
    static SpriteOutlineColors _instance;
    public static SpriteOutlineColors instance { get { return _instance; } }
    void Awake() {
      _instance = this;
    }
  }
}
