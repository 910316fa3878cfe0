// Stand-in for the Phalanger runtime's PHP.Core: the script context, the PHP call stack, PHP values
// (arrays, resources) and PHP's conversion and comparison rules, with only the members that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

namespace PHP.Core
{
	/// <summary>
	/// DefineConstant returns false for a name defined already, but prints nothing; PHP's define()
	/// also raises a notice that the constant is already defined.
	/// </summary>
	public delegate object MainRoutineDelegate(ScriptContext context);

	public interface IPhpScript { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ScriptAttribute : Attribute
	{
		public ScriptAttribute(long sourceTimestamp, string relativePath) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ScriptDeclaresAttribute : Attribute
	{
		public ScriptDeclaresAttribute(int[] declaredTypes) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ImplementsTypeAttribute : Attribute { }

	public enum CopyReason { PassedByCopy, Assigned }

	/// <summary>The value of an optional argument that the caller did not pass.</summary>
	public sealed class Arg
	{
		public static readonly Arg Default = new Arg();
		private Arg() { }
	}

	public sealed class ScriptContext
	{
		[ThreadStatic] static ScriptContext current;
		readonly Dictionary<string, object> constants = new Dictionary<string, object>();
		readonly Dictionary<string, Reflection.PhpRoutineDesc> functions = new Dictionary<string, Reflection.PhpRoutineDesc>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Reflection.DTypeDesc> types = new Dictionary<string, Reflection.DTypeDesc>(StringComparer.OrdinalIgnoreCase);

		public ScriptContext() { Stack = new PhpStack(this); }

		public static ScriptContext CurrentContext
		{
			get { return current ?? (current = new ScriptContext()); }
			set { current = value; }
		}

		public PhpStack Stack { get; private set; }

		/// <summary>The folder of the running script.</summary>
		public string WorkingDirectory { get; set; }

		/// <summary>PHP's define(); false when the constant is defined already.</summary>
		public bool DefineConstant(string name, object value)
		{
			if (constants.ContainsKey(name)) return false;
			constants[name] = value;
			return true;
		}

		/// <summary>An undefined constant stands for its own name, as in PHP.</summary>
		public object GetConstantValue(string name, string fallbackName)
		{
			object value;
			if (constants.TryGetValue(name, out value) || (fallbackName != null && constants.TryGetValue(fallbackName, out value)))
				return value;
			// An undefined constant gives its own name here with no message, whereas PHP also
			// raises a notice that it assumed the name.
			return name;
		}

		public void DeclareFunction(Reflection.PhpRoutineDesc routine, string name) { functions[name] = routine; }

		public void DeclareType(Reflection.DTypeDesc type, string name) { types[name] = type; }

		public static void Echo(object value, ScriptContext context)
		{
			Console.Out.Write(Convert.ObjectToString(value));
		}

		/// <summary>Makes the context, declares the script's functions and types, then runs its main routine.</summary>
		public static void RunApplication(MainRoutineDelegate main, string relativeSourcePath, string sourceRoot)
		{
			ScriptContext context = CurrentContext = new ScriptContext();
			context.WorkingDirectory = sourceRoot;
			main.Method.DeclaringType.GetMethod("Declare", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { context });
			main(context);
			Console.Out.Flush();
		}
	}

	/// <summary>Frames of arguments: the caller pushes them with AddFrame, the callee peeks them (from 1) and removes its frame.</summary>
	public sealed class PhpStack
	{
		readonly List<object[]> frames = new List<object[]>();

		internal PhpStack(ScriptContext context) { Context = context; }

		public ScriptContext Context { get; private set; }

		public string CalleeName { get; set; }

		public void AddFrame(params object[] args) { frames.Add(args); }

		public object PeekValue(int i)
		{
			object[] frame = frames[frames.Count - 1];
			if (i <= frame.Length) return frame[i - 1];
			PhpException.Throw("Missing argument " + i + " for " + CalleeName + "()");
			return null;
		}

		public object PeekValueOptional(int i)
		{
			object[] frame = frames[frames.Count - 1];
			return i <= frame.Length ? frame[i - 1] : Arg.Default;
		}

		public void RemoveFrame() { frames.RemoveAt(frames.Count - 1); }
	}

	[Serializable]
	public abstract class DObject
	{
		[NonSerialized] protected internal Reflection.DTypeDesc typeDesc;
	}

	[Serializable]
	public class PhpObject : DObject
	{
		public PhpObject(ScriptContext context, bool newInstance) { }

		protected PhpObject(SerializationInfo info, StreamingContext context) { }
	}

	public class PhpResource
	{
		static int lastId;
		readonly int id = ++lastId;

		public override string ToString() { return "Resource id #" + id; }
	}

	public interface IPhpEnumerable
	{
		IDictionaryEnumerator GetForeachEnumerator(bool keyed, bool aliasedValues, Reflection.DTypeDesc caller);
	}

	/// <summary>PHP's ordered array with integer and string keys.</summary>
	[Serializable]
	public sealed class PhpArray : IPhpEnumerable
	{
		readonly OrderedDictionary<object, object> items = new OrderedDictionary<object, object>();
		int nextIndex;

		public PhpArray() { }

		public PhpArray(int intCapacity, int stringCapacity) { }

		public int Count { get { return items.Count; } }

		public object this[object key]
		{
			get { object value; return items.TryGetValue(ToKey(key), out value) ? value : null; }
			set
			{
				key = ToKey(key);
				items[key] = value;
				if (key is int && (int)key >= nextIndex) nextIndex = (int)key + 1;
			}
		}

		public void AddToEnd(object value) { this[nextIndex] = value; }

		/// <summary>PHP's key rule: integers and strings of a plain integer become int keys, anything else a string.</summary>
		static object ToKey(object key)
		{
			if (key is int) return key;
			// System.Convert rounds a double key to the nearest integer, half to even, where PHP
			// truncates it: key 1.7 gives 2 here and 1 in PHP.
			if (key is bool || key is long || key is double) return System.Convert.ToInt32(key, CultureInfo.InvariantCulture);
			string s = Convert.ObjectToString(key);
			int n;
			return int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n) && n.ToString(CultureInfo.InvariantCulture) == s ? (object)n : s;
		}

		/// <summary>A copy of the array and of the arrays in it, as PHP's value semantics give.</summary>
		public PhpArray DeepCopy()
		{
			PhpArray copy = new PhpArray();
			foreach (KeyValuePair<object, object> item in items)
				copy.items.Add(item.Key, PhpVariable.Copy(item.Value, CopyReason.Assigned));
			copy.nextIndex = nextIndex;
			return copy;
		}

		/// <summary>foreach by value walks the array as it was when the loop began.</summary>
		public IDictionaryEnumerator GetForeachEnumerator(bool keyed, bool aliasedValues, Reflection.DTypeDesc caller)
		{
			// The three arguments are ignored, so even a foreach by reference walks a snapshot of
			// the values and can't change the array, as it can in PHP.
			return new Enumerator(new List<KeyValuePair<object, object>>(items));
		}

		sealed class Enumerator : IDictionaryEnumerator
		{
			readonly List<KeyValuePair<object, object>> list;
			int index = -1;

			public Enumerator(List<KeyValuePair<object, object>> list) { this.list = list; }

			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }
			public object Key { get { return list[index].Key; } }
			public object Value { get { return list[index].Value; } }
			public DictionaryEntry Entry { get { return new DictionaryEntry(Key, Value); } }
			public object Current { get { return Entry; } }
		}
	}

	public static class PhpVariable
	{
		public static object Copy(object value, CopyReason reason)
		{
			PhpArray array = value as PhpArray;
			return array != null ? array.DeepCopy() : value;
		}

		public static bool IsEmpty(object value) { return !Convert.ObjectToBoolean(value); }
	}

	public static class PhpVariables
	{
		public static bool IsArray(object value) { return value is PhpArray; }
	}

	/// <summary>PHP's warnings: printed, and the script goes on.</summary>
	public static class PhpException
	{
		public static void Throw(string message) { Console.Out.Write("\nWarning: " + message + "\n"); }

		public static void InvalidImplicitCast(object value, string targetType, string functionName)
		{
			Throw(functionName + "() expects parameter to be " + targetType + ", " + Convert.TypeName(value) + " given");
		}

		public static void InvalidForeachArgument() { Throw("Invalid argument supplied for foreach()"); }
	}

	public static class Convert
	{
		public static string ObjectToString(object value)
		{
			if (value == null) return "";
			if (value is bool) return (bool)value ? "1" : "";
			if (value is double) return ((double)value).ToString("G14", CultureInfo.InvariantCulture);
			if (value is PhpArray) return "Array";
			IFormattable number = value as IFormattable;
			return number != null ? number.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
		}

		public static bool ObjectToBoolean(object value)
		{
			if (value == null) return false;
			if (value is bool) return (bool)value;
			if (IsNumber(value)) return ObjectToDouble(value) != 0;
			string s = value as string;
			if (s != null) return s != "" && s != "0";
			PhpArray array = value as PhpArray;
			return array == null || array.Count > 0;
		}

		internal static bool IsNumber(object value) { return value is int || value is long || value is double; }

		/// <summary>A number, or the numeric prefix of a string (0 when there is none), as PHP converts it.</summary>
		internal static double ObjectToDouble(object value)
		{
			if (IsNumber(value)) return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
			if (value is bool) return (bool)value ? 1 : 0;
			string s = ObjectToString(value).Trim();
			int end = 0;
			while (end < s.Length && ("+-.eE".IndexOf(s[end]) >= 0 || char.IsDigit(s[end]))) end++;
			for (; end > 0; end--)
			{
				double d;
				if (double.TryParse(s.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
			}
			return 0;
		}

		internal static bool IsNumericString(string s)
		{
			double d;
			// double.TryParse also reads "NaN" and "Infinity", so those strings count as numeric
			// here, though PHP never treats them as numbers.
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}

		internal static string TypeName(object value)
		{
			if (value == null) return "null";
			if (value is string) return "string";
			if (value is bool) return "boolean";
			if (value is PhpArray) return "array";
			// A PhpResource is named "object" here, where PHP names it "resource".
			return IsNumber(value) ? (value is double ? "double" : "integer") : "object";
		}
	}

	public static class Operators
	{
		public static string Concat(params object[] values)
		{
			return string.Concat(Array.ConvertAll(values, Convert.ObjectToString));
		}

		public static object Append(object x, object y) { return Convert.ObjectToString(x) + Convert.ObjectToString(y); }

		public static object Prepend(object x, string prefix) { return prefix + Convert.ObjectToString(x); }

		public static object Increment(object x)
		{
			if (x == null) return 1;
			if (x is int && (int)x < int.MaxValue) return (int)x + 1;
			if (x is int || x is long) return System.Convert.ToInt64(x) + 1;
			// A string that is not a number becomes its numeric prefix plus one, as a double: "a"
			// gives 1.0 here, where PHP increments the letters and gives "b".
			return Convert.ObjectToDouble(x) + 1;
		}

		/// <summary>$array[$key] = $value; an unset or empty variable becomes a new array.</summary>
		public static void SetItem(object value, object key, ref object array)
		{
			if (PhpVariable.IsEmpty(array) && !(array is PhpArray)) array = new PhpArray();
			PhpArray target = array as PhpArray;
			if (target != null) target[key] = value;
			else PhpException.Throw("Cannot use a scalar value as an array");
		}
	}

	/// <summary>PHP's loose comparison (==, &lt;, &gt;).</summary>
	public static class PhpComparer
	{
		public static bool CompareEq(object x, object y) { return CompareOp(x, y, false) == 0; }

		public static int CompareOp(object x, object y, bool throwOnIncomparable)
		{
			if (x is bool || y is bool || (x == null && !(y is string)) || (y == null && !(x is string)))
				return Convert.ObjectToBoolean(x).CompareTo(Convert.ObjectToBoolean(y));
			string sx = x as string ?? (x == null ? "" : null), sy = y as string ?? (y == null ? "" : null);
			if (sx != null && sy != null && !(Convert.IsNumericString(sx) && Convert.IsNumericString(sy)))
				return Math.Sign(string.CompareOrdinal(sx, sy));
			// An array compared with a string or a number reaches this line and counts as 0, since
			// its string is "Array"; PHP instead ranks an array above any scalar, and compares two
			// arrays by count and then item by item.
			return Convert.ObjectToDouble(x).CompareTo(Convert.ObjectToDouble(y));
		}
	}
}
