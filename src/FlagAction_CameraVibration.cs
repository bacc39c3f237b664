/*
 * Shakes the camera through the shared CameraVibrationController instance with the three inspector
 * values, and does nothing when no controller instance exists.
 */
using UnityEngine;
using UnityEngine.Events;

using Sirenix.OdinInspector;
using Sirenix.Serialization;


namespace SyvoNo.Triglav
{
	public class FlagAction_CameraVibration : MonoBehaviour
	{
		public float		power = 10.0f;
		public int			vibrato = 60;
		public float		duration = 5.0f;


		/// <summary>
		/// カメラ振動
		/// </summary>
		private void doVibrate()
		{
			if ( CameraVibrationController.instance != null )
			{
				CameraVibrationController.instance.doImpact( power, vibrato, duration );
			}
		}

		/// <summary>
		/// パブリック
		/// </summary>
		public void doAction()
		{
			doVibrate();
		}
	}
}
