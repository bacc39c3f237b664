/*
 * Watches the global flags: while enabled, each checker is registered with FlagController's
 * listener list, and each flag change tests the OR and AND patterns against the flags and work
 * flags. The result is sent to the same object as a "flagMatching" or "flagUnmatching" message.
 * actionType decides whether the checker fires once and unregisters, fires only on a new match, or
 * unregisters after its first check. A FlagCheckerBase on an object that also has a FlagChecker
 * starts unmatched and waits for those messages.
 */
namespace SyvoNo.Triglav {
  using System.Collections;
  using UnityEngine;
  using UnityEngine.Events;
  using static FlagController;

  [System.Serializable]
  public class FlagActionEvent : UnityEvent<FlagControllerActionType> {
  }
  [System.Serializable]
  public class FlagChecker : MonoBehaviour {
    public enum InstantiationType {
      onetime,
      onEdge,
      repeat,
      onStart,
    }
    public InstantiationType actionType;
    public FlagController_FlagDataSet[] AND_FlagsPattern;
    public FlagController_FlagDataSet[] AND_WorkFlagsPattern;
    public FlagController_FlagDataSet[] OR_FlagsPattern;
    public FlagController_FlagDataSet[] OR_WorkFlagsPattern;
    [HideInInspector]
    public Component owner;
    protected bool isEnableDone;
    protected bool initialized;

    protected void Start() {
      if (initialized) {
        return;
      }
      // repeat behaves like onEdge, so a match fires again only after an unmatch resets
      // isEnableDone.
      if (actionType == InstantiationType.repeat) {
        actionType = InstantiationType.onEdge;
      }
      // If the patterns fail FlagPatternCheck, the checker unregisters itself.
      if (!FlagPatternCheck(OR_FlagsPattern, OR_WorkFlagsPattern, AND_FlagsPattern, AND_WorkFlagsPattern)) {
        OnDisable();
      }
      initialized = true;
    }
    protected void OnEnable() {
      flagCheckerList.addListener(this);
      addFlagTrigger(this);
      // If FlagController is already initialized, check at once; otherwise the first change
      // notification does the first check.
      if (FlagController.initialized) {
        onChangeFlags();
      }
    }
    protected void OnDisable() {
      flagCheckerList.removeListener(this);
      removeFlagTrigger(this);
    }
    public void onChangeFlags() { // フラグが変更になったときの処理
      if (CheckFlags(flags, flags_work, OR_FlagsPattern, OR_WorkFlagsPattern, AND_FlagsPattern, AND_WorkFlagsPattern)) {
        // Example: with onEdge, two matching changes in a row send flagMatching once; an
        // unmatching change in between lets it fire again.
        if (!isEnableDone || actionType != InstantiationType.onEdge) { // エッジ処理なら二回目以降はしない
          sendFlagMatchingMessage();
          if (actionType == InstantiationType.onetime) {
            OnDisable();
          }
          isEnableDone = true;
        }
      } else {
        sendFlagUnmatchingMessage();
        isEnableDone = false;
      }
      if (actionType == InstantiationType.onStart) { // スタートで完了するつもりなら無効にしておく
        OnDisable();
      }
    }
    protected virtual void sendFlagMatchingMessage() {
      SendMessage("flagMatching", SendMessageOptions.DontRequireReceiver);
    }
    protected virtual void sendFlagUnmatchingMessage() {
      SendMessage("flagUnmatching", SendMessageOptions.DontRequireReceiver);
    }
  }
  [System.Serializable]
  public class FlagCheckerBase : MonoBehaviour {
    /// <summary>
    /// Starts true so that objects without a FlagChecker run immediately.
    /// </summary>
    protected bool isMatching = true;
    protected void Awake() {
      var fc = GetComponent<FlagChecker>(); // フラグチェッカーコンポーネントが付いていたら
      if (fc != null) {
        isMatching = false; // はじめはマッチングを切っておく
      }
    }
    protected void Start() {
      StartCoroutine(StartLoop());
    }
    /// <summary>
    /// Yields one frame at a time while isMatching is false, and ends as soon as it is true.
    /// </summary>
    protected virtual IEnumerator StartLoop() {
      while (true) {
        if (!isMatching) {
          yield return null;
        } else {
          yield break;
        }
      }
    }
    public void flagMatching() {
      isMatching = true;
    }
    public void flagUnmatching() {
      isMatching = false;
    }
  }
}
