/*
 * Shows the application version in the attached Text once, on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav {
public class UITextApplicationVersion : MonoBehaviour {

	void Awake() {
		Text t = GetComponent<Text> ();
		t.text = Application.version;
	}
}

}
