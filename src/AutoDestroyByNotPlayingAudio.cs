namespace SyvoNo.Triglav {
  using UnityEngine;

  public class AutoDestroyByNotPlayingAudio : MonoBehaviour {
    bool played;
    void FixedUpdate() {
      var ac = GetComponent<AudioSource>();
      if (ac != null) {
        // The first tick with an AudioSource only marks it as seen, so a clip that has not started
        // yet is not destroyed at once.
        if (played && !ac.isPlaying) {
          Destroy(this.gameObject);
        } else {
          played = true;
        }
      }

    }
  }
}
