// Stand-in for Unity's UnityScript runtime (Boo.Lang and UnityScript.Lang), which NuGet does not serve:
// the helpers that scripts converted from UnityScript call.
using System;
using System.Collections;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		/// <summary>UnityScript's "+": string concatenation here.</summary>
		public static string op_Addition(string left, object right) { return left + right; }
		public static object Coerce(object value, Type toType) { return toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType); }
	}
}

namespace UnityScript.Lang {
	/// <summary>UnityScript's growable Array.</summary>
	public class Array : ArrayList {
		public int Push(object value) {
			Add(value);
			return Count;
		}
	}

	public static class UnityRuntimeServices {
		public static IEnumerator GetEnumerator(object obj) { return ((IEnumerable)obj).GetEnumerator(); }
		/// <summary>Writes a changed value-type loop variable back; the loops here only hold references.</summary>
		public static void Update(IEnumerator e, object newValue) {}
	}
}
