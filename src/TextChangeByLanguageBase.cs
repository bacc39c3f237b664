using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// A text in every language the game offers; a language without its own text uses the English
	/// one.
	/// </summary>
	public abstract class TextChangeByLanguageBase : MonoBehaviour
	{
		[Multiline] public string english;
		[Multiline] public string japanese;
		[Multiline] public string chineseSimplified;
		[Multiline] public string chineseTraditional;
		[Multiline] public string french;
		[Multiline] public string polish;
		[Multiline] public string portuguese;
		[Multiline] public string russian;
		[Multiline] public string spanish;

		/// <summary>
		/// The language the text was last picked for.
		/// </summary>
		protected SystemLanguage oldLang;

		protected string textSelect(SystemLanguage language)
		{
			string text;
			switch(language) {
				case SystemLanguage.Japanese:
					text = japanese;
					break;
				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified:
					text = chineseSimplified;
					break;
				case SystemLanguage.ChineseTraditional:
					text = chineseTraditional;
					break;
				case SystemLanguage.French:
					text = french;
					break;
				case SystemLanguage.Polish:
					text = polish;
					break;
				case SystemLanguage.Portuguese:
					text = portuguese;
					break;
				case SystemLanguage.Russian:
					text = russian;
					break;
				case SystemLanguage.Spanish:
					text = spanish;
					break;
				default:
					text = english;
					break;
			}
			return string.IsNullOrEmpty(text) ? english : text;
		}
	}
}
