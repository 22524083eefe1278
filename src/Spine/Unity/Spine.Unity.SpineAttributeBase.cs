/*
 * Base for Spine field attributes, allowed once per field and inherited; holds a data field name,
 * a startsWith string and includeNone, which is true by default.
 */
using System;

namespace Spine.Unity {
	/// <summary>
	/// Spine attribute base for spine asset fields.</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : UnityEngine.PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	}
}
