// Stand-in for the script runtimes the decompiled scripts call (UnityScript.Lang, Boo.Lang.Runtime): plain.
using System;
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
	// The script language's growable array of objects.
	public class Array : IEnumerable
	{
		internal readonly ArrayList items = new ArrayList();

		public Array() { }

		public int Push(object value) { items.Add(value); return items.Count; }
		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }

		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}

		public IEnumerator GetEnumerator() { return new Enumerator(items); }

		internal sealed class Enumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;
			internal Enumerator(IList list) { this.list = list; }
			public bool MoveNext() { return ++index < list.Count; }
			public object Current { get { return list[index]; } }
			public void Reset() { index = -1; }
			internal void Set(object value) { if (index >= 0 && index < list.Count) list[index] = value; }
		}
	}

	public static class Extensions
	{
		public static int get_length(System.Array a) { return a.Length; }
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj == null) return new object[0].GetEnumerator();
			IList list = obj as IList;
			if (list != null && !(obj is System.Array)) return new Array.Enumerator(list);
			Array a = obj as Array;
			if (a != null) return a.GetEnumerator();
			IEnumerable e = obj as IEnumerable;
			if (e != null) return e.GetEnumerator();
			return new object[] { obj }.GetEnumerator();
		}

		// Writes the loop variable back into the collection being walked.
		public static void Update(IEnumerator e, object newValue)
		{
			Array.Enumerator ae = e as Array.Enumerator;
			if (ae != null) ae.Set(newValue);
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static string Str(object o)
		{
			if (o == null) return "";
			IFormattable f = o as IFormattable;
			return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : o.ToString();
		}

		public static string op_Addition(object lhs, string rhs) { return Str(lhs) + rhs; }
		public static string op_Addition(string lhs, object rhs) { return lhs + Str(rhs); }
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		public static bool ToBool(object o)
		{
			if (o == null) return false;
			if (o is bool) return (bool)o;
			if (o is UnityEngine.Object) return (bool)(UnityEngine.Object)o;
			if (o is string) return ((string)o).Length > 0;
			if (o is IConvertible && !(o is char))
			{
				TypeCode tc = ((IConvertible)o).GetTypeCode();
				if (tc >= TypeCode.SByte && tc <= TypeCode.Decimal) return Convert.ToDouble(o, CultureInfo.InvariantCulture) != 0;
			}
			return true;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(string) || toType == typeof(decimal)))
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType + ".");
		}
	}
}
