// Stand-in for UnityScript's runtime helpers (Boo.Lang.Runtime.RuntimeServices and
// UnityScript.Lang.UnityRuntimeServices) that compiled UnityScript calls: conversions and the
// enumeration of a collection whose current element the loop may write back.
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			if (toType == typeof(string))
				return value.ToString();
			return Convert.ChangeType(value, toType);
		}

		public static float UnboxSingle(object value) => Convert.ToSingle(value);
		public static int UnboxInt32(object value) => Convert.ToInt32(value);
	}
}

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		/// <summary>Walks a list by index, so that Update can store a new value at the current place.</summary>
		sealed class ListEnumerator : IEnumerator
		{
			internal readonly IList list;
			internal int index = -1;

			public ListEnumerator(IList list) { this.list = list; }

			public object Current => list[index];
			public bool MoveNext() => ++index < list.Count;
			public void Reset() => index = -1;
		}

		public static IEnumerator GetEnumerator(object obj)
		{
			return obj is IList list ? new ListEnumerator(list) : ((IEnumerable)obj).GetEnumerator();
		}

		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListEnumerator l && !l.list.IsReadOnly && !Equals(l.list[l.index], newValue))
				l.list[l.index] = newValue;
		}
	}
}
