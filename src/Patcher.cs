/*
 * Keeps the most recently awakened Patcher as a static instance, whose patch list doPatch hands to
 * Gatekeeper for all characters; also declares a serializable save container keyed by string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SyvoNo.Triglav {
  public class Patcher : MonoBehaviour {
    public PatchDataSet[] patchList;
    static Patcher _instance;
    public static Patcher instance { get { return _instance; } }
    void Awake() {
      _instance = this;
    }
    public static void doPatch() {
      // Requires an awakened Patcher; a null or empty list is skipped.
      if (_instance.patchList != null && _instance.patchList.Length > 0) {
        Gatekeeper.allCharacterFlagsPatch(_instance.patchList);
      }
    }
  }
  [Serializable]
  public class SaveDataSet {
    public Dictionary<string, CharacterSummary> characters = new Dictionary<string, CharacterSummary>();
  }
}
