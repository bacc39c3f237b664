using UnityEngine;

namespace SyvoNo.Triglav
{
	/// <summary>
	/// The frame of the game's stage on the screen.
	/// </summary>
	public class UIFrameFitter : MonoBehaviour
	{
		/// <summary>
		/// The stage's area; touches inside it belong to the game, not the UI around it.
		/// </summary>
		public RectTransform stageTouchArea;

		static UIFrameFitter _instance;
		public static UIFrameFitter instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		/// <summary>
		/// The stage's area in screen coordinates.
		/// </summary>
		public Rect windowRect
		{
			get {
				Vector3[] corners = new Vector3[4];
				stageTouchArea.GetWorldCorners(corners);
				return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
			}
		}
	}
}
