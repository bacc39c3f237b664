/*
 * Registers a component with CameraVibrationController, waiting frame by frame until the
 * controller exists; isAddLoop marks a pending wait and isAdded a finished registration.
 */
namespace SyvoNo.Triglav {
  using System.Collections;
  using UnityEngine;

  public class VibrationForceBase : MonoBehaviour {
    protected bool isAdded;
    protected bool isAddLoop;
    public float powerMax = 10;
    public int vibrato = 100;
    public float radius = 450f;
    protected void startAddVibrationForceList() {
      isAddLoop = true;
      StartCoroutine(doAddVibrationForceList());
    }
    protected IEnumerator doAddVibrationForceList() {
      while (CameraVibrationController.instance == null) {
        yield return null;
        // Stops waiting if removal was requested in the meantime.
        if (!isAddLoop) {
          yield break;
        }
      }
      CameraVibrationController.instance.addVibratior(this);
      isAdded = true;
      isAddLoop = false;
    }
    protected void removeVibrationForceList() {
      // A pending wait is cancelled rather than removed, because nothing has been added yet; the
      // coroutine exits at its next check.
      if (isAddLoop) {
        isAddLoop = false;
      } else if (CameraVibrationController.instance != null) {
        CameraVibrationController.instance.removeVibratior(this);
        isAdded = false;
      }
    }
  }
}
