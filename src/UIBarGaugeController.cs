using UnityEngine;
using UnityEngine.UI;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// A gauge drawn as the bar image's fill.
	/// </summary>
	public class UIBarGaugeController : MonoBehaviour
	{
		public Image bar;

		float _quantity = 0.0f;
		/// <summary>
		/// 0 (empty) to 1 (full).
		/// </summary>
		public float quantity
		{
			get { return _quantity; }
			set {
				_quantity = value;
				bar.fillAmount = value;
			}
		}
	}
}
