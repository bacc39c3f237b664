/*
 * A vibration source that either registers with the camera vibration list whenever it is enabled
 * or, with isCheckMove, polls its position each physics interval and stays registered only while
 * it is moving.
 */
namespace SyvoNo.Triglav {
  using UnityEngine;

  public class VibrationForce : VibrationForceBase {
    public bool isCheckMove;
    Vector2 oldPosition;
    void OnEnable() {
      if (!isCheckMove) {
        startAddVibrationForceList();
      } else {
        InvokeRepeating("doCheck", 0, Time.fixedDeltaTime);
      }
    }
    void Awake() {
      oldPosition = transform.position;
    }
    void Start() {

    }
    void OnDisable() {
      removeVibrationForceList();
      if (IsInvoking("doCheck")) {
        // With no arguments, CancelInvoke stops every invoke on this component.
        CancelInvoke();
      }
    }
    void doCheck() {
      if (isAdded) {
        // Registered but stationary since the last check, so it leaves the list.
        if (transform.position.x == oldPosition.x && transform.position.y == oldPosition.y) {
          removeVibrationForceList();
        }
      } else {
        if (transform.hasChanged && (transform.position.x != oldPosition.x || transform.position.y != oldPosition.y)) {
          startAddVibrationForceList();
        }
      }
      // Stores the position for the next comparison.
      oldPosition = transform.position;
    }
  }
}
