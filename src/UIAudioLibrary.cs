using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// The UI's sounds, played by clip name.
	/// </summary>
	public class UIAudioLibrary : MonoBehaviour
	{
		public AudioClip[] clips;

		static UIAudioLibrary _instance;
		public static UIAudioLibrary instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		/// <summary>
		/// Plays the first clip of that name; an unknown name plays nothing.
		/// </summary>
		public void doPlay(string clipName)
		{
			foreach(AudioClip clip in clips) {
				if(clip.name == clipName) {
					CommonHelper.audioUIPlayOneShot(clip, transform);
					return;
				}
			}
		}
	}
}
