// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector, Sirenix.Serialization): they only
// shape the editor's inspector, so here they carry nothing.
using System;

namespace Sirenix.OdinInspector
{
	/// <summary>
	/// These constructors ignore their arguments and keep nothing, unlike Odin, whose attributes
	/// store them as public members for its inspector to read.
	/// </summary>
	public class PropertyOrderAttribute : Attribute { public PropertyOrderAttribute(float order = 0) { } }
	public class HorizontalGroupAttribute : Attribute { public HorizontalGroupAttribute(string group = "", float width = 0) { } }
	public class HideLabelAttribute : Attribute { }
	public class LabelTextAttribute : Attribute { public LabelTextAttribute(string text) { } }
	public class LabelWidthAttribute : Attribute { public LabelWidthAttribute(float width) { } }
	public class OnValueChangedAttribute : Attribute { public OnValueChangedAttribute(string action) { } }
	public class HideInEditorModeAttribute : Attribute { }
	public class MinValueAttribute : Attribute { public MinValueAttribute(double minValue) { } }
	public class MaxValueAttribute : Attribute { public MaxValueAttribute(double maxValue) { } }
	public class TitleAttribute : Attribute { public TitleAttribute(string title, string subtitle = null) { } }
	public class ListDrawerSettingsAttribute : Attribute { public bool ShowIndexLabels; }
}

namespace Sirenix.Serialization
{
	public class OdinSerializeAttribute : Attribute { }
}
