// Stand-in for UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Audio and
// UnityEngine.SceneManagement: the members the game calls, with the widgets' values and events (no drawing).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>
	/// Persistent calls are the ones the inspector wires (UnityEditor.Events.UnityEventTools adds them): they are
	/// copied by Instantiate with their targets mapped into the copy. Runtime listeners (AddListener) are not.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<KeyValuePair<Object, MethodInfo>> persistent = new List<KeyValuePair<Object, MethodInfo>>();
		[NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

		internal void addPersistent(Delegate call) { persistent.Add(new KeyValuePair<Object, MethodInfo>((Object)call.Target, call.Method)); }

		internal UnityEventBase cloneFor(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)MemberwiseClone();
			copy.runtime = new List<Delegate>();
			copy.persistent = persistent.Select(p => new KeyValuePair<Object, MethodInfo>(p.Key != null && map.TryGetValue(p.Key, out var m) ? m : p.Key, p.Value)).ToList();
			return copy;
		}

		protected void invoke(object[] args)
		{
			try
			{
				foreach (var p in persistent.ToArray())
				{
					if (p.Key) p.Value.Invoke(p.Key, p.Value.GetParameters().Length == 0 ? null : args);
				}
				foreach (var d in runtime.ToArray()) d.DynamicInvoke(args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { runtime.Add(call); }
		public void RemoveListener(UnityAction call) { runtime.Remove(call); }
		public void Invoke() { invoke(new object[0]); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { runtime.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { runtime.Remove(call); }
		public void Invoke(T0 arg0) { invoke(new object[] { arg0 }); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { runtime.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { runtime.Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { invoke(new object[] { arg0, arg1 }); }
	}
}

namespace UnityEditor.Events
{
	using UnityEngine.Events;

	/// <summary>The editor's way of wiring an event as the inspector does (a persistent call).</summary>
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.addPersistent(call); }
		public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.addPersistent(call); }
		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) { unityEvent.addPersistent(call); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
	}

	public class UIBehaviour : MonoBehaviour { }

}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class MaskableGraphic : Graphic { }


	public class Text : MaskableGraphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		/// <summary>Setting a new value raises onValueChanged, as a click would.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f;
		public float maxValue = 1f;
		public bool wholeNumbers;
		[SerializeField] float m_Value;
		public float value
		{
			get { return m_Value; }
			set
			{
				var v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
		/// <summary>
		/// Clamps but never rounds, even with wholeNumbers set; Unity's Slider rounds here as its
		/// setter does.
		/// </summary>
		public void SetValueWithoutNotify(float input) { m_Value = Mathf.Clamp(input, minValue, maxValue); }
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		[Serializable]
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}
		public DropdownEvent onValueChanged = new DropdownEvent();
		public List<OptionData> options = new List<OptionData>();
		[SerializeField] int m_Value;
		public int value
		{
			get { return m_Value; }
			set
			{
				var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
		/// <summary>
		/// Stores the index unclamped; Unity's Dropdown clamps it to 0..options.Count - 1.
		/// </summary>
		public void SetValueWithoutNotify(int input) { m_Value = input; }
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}

}

namespace UnityEngine
{

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}

	/// <summary>Keeps the exposed parameters' values.</summary>
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		/// <summary>
		/// Accepts any name and returns true; Unity's AudioMixer returns false for a name that is
		/// not an exposed parameter.
		/// </summary>
		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}


	/// <summary>Records the scene asked for; the host builds scenes itself (EngineHost), so no scene file is read.</summary>
	public static class SceneManager
	{
		static Scene active = new Scene { name = string.Empty };
		public static Scene GetActiveScene() { return active; }
		/// <summary>
		/// The name changes at once and nothing is loaded; Unity loads the scene in the next frame,
		/// so its GetActiveScene still names the old scene until then.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			active = new Scene { name = sceneName };
		}
		/// <summary>Host side: names the scene being run (as the engine does when a scene is opened).</summary>
		public static void SetActiveSceneName(string sceneName) { active = new Scene { name = sceneName }; }
	}
}
