// Stands in for Unity's AndroidJavaObject / AndroidJavaClass: the bridge to the device's Java side.
// A Java class name reaches the C# class of the same full name in the AndroidDevice assembly;
// members are found by reflection by their Java names.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		const BindingFlags Field = BindingFlags.GetField | BindingFlags.GetProperty;
		const BindingFlags SetField = BindingFlags.SetField | BindingFlags.SetProperty;
		readonly Type type;
		readonly object obj;

		internal AndroidJavaObject(Type type, object obj)
		{
			this.type = type;
			this.obj = obj;
		}

		public AndroidJavaObject(string className, params object[] args) : this(FindClass(className), null)
		{
			try { obj = Activator.CreateInstance(type, Unwrap(args)); }
			catch (MissingMethodException e) { throw new AndroidJavaException(e.Message); }
		}

		internal static Type FindClass(string className)
		{
			Type t = Type.GetType(className + ", AndroidDevice");
			if (t == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return t;
		}

		static object[] Unwrap(object[] args)
		{
			object[] a = (object[])(args ?? new object[0]).Clone();
			for (int i = 0; i < a.Length; i++)
				if (a[i] is AndroidJavaObject) a[i] = ((AndroidJavaObject)a[i]).obj;
			return a;
		}

		object Invoke(string name, BindingFlags how, bool isStatic, object[] args)
		{
			how |= BindingFlags.Public | BindingFlags.DoNotWrapExceptions | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			try { return type.InvokeMember(name, how, null, isStatic ? null : obj, Unwrap(args)); }
			catch (MissingMemberException e) { throw new AndroidJavaException(e.Message); }
		}

		static T Wrap<T>(object v)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(v == null ? null : new AndroidJavaObject(v.GetType(), v));
			return (T)v;
		}

		public T GetStatic<T>(string name) { return Wrap<T>(Invoke(name, Field, true, null)); }
		public void SetStatic<T>(string name, T value) { Invoke(name, SetField, true, new object[] { value }); }
		public T Get<T>(string name) { return Wrap<T>(Invoke(name, Field, false, null)); }
		public void Set<T>(string name, T value) { Invoke(name, SetField, false, new object[] { value }); }
		public T CallStatic<T>(string name, params object[] args) { return Wrap<T>(Invoke(name, BindingFlags.InvokeMethod, true, args)); }
		public void CallStatic(string name, params object[] args) { Invoke(name, BindingFlags.InvokeMethod, true, args); }
		public T Call<T>(string name, params object[] args) { return Wrap<T>(Invoke(name, BindingFlags.InvokeMethod, false, args)); }
		public void Call(string name, params object[] args) { Invoke(name, BindingFlags.InvokeMethod, false, args); }

		/// <summary>
		/// Dispose does nothing in this stub, unlike Unity, where it releases the Java object
		/// reference that the wrapper holds.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null) { }
	}
}
