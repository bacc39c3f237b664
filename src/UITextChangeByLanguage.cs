/*
 * Fills the attached Text with language-specific text: once Universe finishes initializing it sets
 * the text, then checks every physics step and rewrites it only when the language has changed.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

namespace SyvoNo.Triglav {

public class UITextChangeByLanguage : TextChangeByLanguageBase {

	private Text text;

	private void Awake() {
		text = GetComponent<Text> ();
	}

	private IEnumerator Start() {	
		while (!Universe.initialized)
			yield return null;

		doUpdate (true);
	}

	private void FixedUpdate() {
		doUpdate (false);
	}

	private void doUpdate(bool isForceUpdate) {
		var lang = Universe.instance.language;
		if (isForceUpdate || oldLang != lang) {
			text.text = textSelect (lang);
			oldLang = lang;
		}
	}
}

}
