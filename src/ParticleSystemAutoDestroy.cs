/*
 * Destroys the game object in the first physics step in which its ParticleSystem is no longer
 * alive.
 */
namespace SyvoNo.Triglav {
  using UnityEngine;

  public class ParticleSystemAutoDestroy : MonoBehaviour {
    void Start() {

    }
    void FixedUpdate() {
      checkParticleSystem();
    }
    void checkParticleSystem() {
      var particle = GetComponent<ParticleSystem>();
      if (!particle.IsAlive()) {
        Destroy(this.gameObject);
      }
    }
  }
}
