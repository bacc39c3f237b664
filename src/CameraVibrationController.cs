using System.Collections.Generic;

using UnityEngine;


namespace SyvoNo.Triglav
{
	/// <summary>
	/// Shakes the camera it sits on. Each fixed step the local position is put back at rest and
	/// offset by a random shake from the running impacts (fading over their duration) and the
	/// registered sources (their powerMax, fading to nothing at their radius from the camera).
	/// </summary>
	public class CameraVibrationController : MonoBehaviour
	{
		/// <summary>
		/// A random direction that changes vibrato times a second.
		/// </summary>
		class Shaker
		{
			public int vibrato;
			float _timer;
			Vector2 _direction;

			public Shaker( int vibrato )
			{
				this.vibrato = vibrato;
			}

			public Vector2 step( float deltaTime )
			{
				_timer -= deltaTime;
				if ( _timer <= 0.0f )
				{
					_direction = new Vector2( Random.Range( -1.0f, 1.0f ), Random.Range( -1.0f, 1.0f ) );
					_timer = vibrato > 0 ? 1.0f / vibrato : 0.0f;
				}
				return _direction;
			}
		}

		class Impact
		{
			public float power;
			public float duration;
			public float time;
			public Shaker shaker;
		}

		static CameraVibrationController _instance;
		public static CameraVibrationController instance { get { return _instance; } }

		Vector3 _restPosition;
		List<Impact> _impacts = new List<Impact>();
		Dictionary<VibrationForceBase, Shaker> _vibrators = new Dictionary<VibrationForceBase, Shaker>();

		void Awake()
		{
			_instance = this;
			_restPosition = transform.localPosition;
		}

		/// <summary>
		/// Starts a shake of power that fades to nothing over duration seconds.
		/// </summary>
		public void doImpact( float power, int vibrato, float duration )
		{
			Impact impact = new Impact();
			impact.power = power;
			impact.duration = duration;
			impact.shaker = new Shaker( vibrato );
			_impacts.Add( impact );
		}

		public void addVibratior( VibrationForceBase vibrator )
		{
			if ( _vibrators.ContainsKey( vibrator ) == false )
			{
				_vibrators.Add( vibrator, new Shaker( vibrator.vibrato ) );
			}
		}

		public void removeVibratior( VibrationForceBase vibrator )
		{
			_vibrators.Remove( vibrator );
		}

		void FixedUpdate()
		{
			float deltaTime = Time.fixedDeltaTime;
			transform.localPosition = _restPosition;

			Vector2 shake = Vector2.zero;

			for ( int i = _impacts.Count - 1; i >= 0; i-- )
			{
				Impact impact = _impacts[ i ];
				impact.time += deltaTime;
				if ( impact.time >= impact.duration )
				{
					_impacts.RemoveAt( i );
					continue;
				}
				shake += impact.shaker.step( deltaTime ) * impact.power * ( 1.0f - impact.time / impact.duration );
			}

			Vector2 cameraPosition = transform.position;
			foreach ( KeyValuePair<VibrationForceBase, Shaker> vibrator in _vibrators )
			{
				float distance = Vector2.Distance( vibrator.Key.transform.position, cameraPosition );
				if ( distance < vibrator.Key.radius )
				{
					shake += vibrator.Value.step( deltaTime ) * vibrator.Key.powerMax * ( 1.0f - distance / vibrator.Key.radius );
				}
			}

			transform.localPosition = _restPosition + (Vector3)shake;
		}
	}
}
