// Stand-in for the Unity engine (UnityEngine): the Android Java bridge (AndroidJavaObject/Class, AndroidJNI,
// AndroidJNIHelper, jvalue). There is no Java here: the bridge answers exactly the Java classes and
// methods that MOGAController reaches (UnityPlayer.currentActivity and the MOGA SDK's Controller and
// listener), backed by the stand-in MOGA device (MogaDevice). Raw pointers are handles into a table.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct jvalue
	{
		public bool z;
		public int i;
		public long j;
		public float f;
		public double d;
		public IntPtr l;
	}

	public class AndroidJavaObject : IDisposable
	{
		internal string m_ClassName;
		internal IntPtr m_Handle;

		internal AndroidJavaObject(string className, bool isClass)
		{
			m_ClassName = className;
			m_Handle = isClass ? JavaRuntime.ClassHandle(className) : JavaRuntime.Register(this);
		}

		public AndroidJavaObject(string className, params object[] args) : this(className, false)
		{
			JavaRuntime.Construct(this, args);
		}

		public void Call(string methodName, params object[] args) { JavaRuntime.Invoke(this, methodName, args); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return (ReturnType)JavaRuntime.Invoke(this, methodName, args); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)JavaRuntime.InvokeStatic(m_ClassName, methodName, args); }
		public FieldType GetStatic<FieldType>(string fieldName) { return (FieldType)JavaRuntime.GetStatic(m_ClassName, fieldName); }
		public IntPtr GetRawObject() { return m_Handle; }
		public IntPtr GetRawClass() { return JavaRuntime.ClassHandle(m_ClassName); }
		/// <summary>
		/// This does nothing in this stub, while Unity's Dispose releases the Java reference that
		/// the object holds.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	public sealed class AndroidJNI
	{
		/// <summary>
		/// The signature is ignored here, so every overload of one name shares a handle, while
		/// Unity looks the method up by name and signature.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { return JavaRuntime.MethodHandle(clazz, name); }

		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			object[] values = new object[args != null ? args.Length : 0];
			// Every argument is read as an object handle here, so numbers and booleans arrive as
			// null, while Unity passes each jvalue to Java as it is.
			for (int i = 0; i < values.Length; i++) values[i] = JavaRuntime.Lookup(args[i].l);
			JavaRuntime.Invoke(JavaRuntime.Lookup(obj), JavaRuntime.MethodName(methodID), values);
		}
	}

	public sealed class AndroidJNIHelper
	{
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] result = new jvalue[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				object a = args[i];
				// A string or any other type is left as an empty jvalue in this stub, while Unity
				// turns a string into a Java string.
				if (a is AndroidJavaObject) result[i].l = ((AndroidJavaObject)a).m_Handle;
				else if (a is bool) result[i].z = (bool)a;
				else if (a is int) result[i].i = (int)a;
				else if (a is long) result[i].j = (long)a;
				else if (a is float) result[i].f = (float)a;
				else if (a is double) result[i].d = (double)a;
			}
			return result;
		}

		// The array holds no references of its own here (objects are handles into the table).
		public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs) { }
	}

	// The Java side: object and method handles, and the classes MOGAController talks to.
	internal static class JavaRuntime
	{
		const string UnityPlayer = "com.unity3d.player.UnityPlayer";
		const string Controller = "com.bda.controller.Controller";
		const string Listener = "com.bda.controller.example.unity.listen.plugin.ExampleActivity$ExampleControllerListener";

		static Dictionary<IntPtr, AndroidJavaObject> s_Objects = new Dictionary<IntPtr, AndroidJavaObject>();
		static Dictionary<string, IntPtr> s_Classes = new Dictionary<string, IntPtr>();
		static List<string> s_Methods = new List<string>();
		static long s_Next = 1;

		internal static IntPtr Register(AndroidJavaObject o)
		{
			IntPtr h = new IntPtr(s_Next++);
			s_Objects[h] = o;
			return h;
		}

		internal static IntPtr ClassHandle(string className)
		{
			IntPtr h;
			if (!s_Classes.TryGetValue(className, out h))
			{
				h = new IntPtr(s_Next++);
				s_Classes[className] = h;
			}
			return h;
		}

		internal static AndroidJavaObject Lookup(IntPtr handle)
		{
			AndroidJavaObject o;
			return s_Objects.TryGetValue(handle, out o) ? o : null;
		}

		internal static IntPtr MethodHandle(IntPtr clazz, string name)
		{
			int i = s_Methods.IndexOf(name);
			if (i < 0)
			{
				s_Methods.Add(name);
				i = s_Methods.Count - 1;
			}
			return new IntPtr(i + 1);
		}

		internal static string MethodName(IntPtr methodID) { return s_Methods[(int)methodID - 1]; }

		static Exception Missing(string what) { return new InvalidOperationException("java.lang.NoSuchMethodError: " + what + " (not in the Android stand-in)"); }

		internal static void Construct(AndroidJavaObject o, object[] args)
		{
			if (o.m_ClassName != Listener) throw Missing(o.m_ClassName + ".<init>");
		}

		internal static object GetStatic(string className, string field)
		{
			if (className == UnityPlayer && field == "currentActivity") return new AndroidJavaObject("android.app.Activity", false);
			throw Missing(className + "." + field);
		}

		internal static object InvokeStatic(string className, string method, object[] args)
		{
			if (className == Controller && method == "getInstance") return new AndroidJavaObject(Controller, false);
			throw Missing(className + "." + method);
		}

		internal static object Invoke(AndroidJavaObject o, string method, object[] args)
		{
			if (o == null || o.m_ClassName != Controller) throw Missing((o != null ? o.m_ClassName : "null") + "." + method);
			switch (method)
			{
				case "init": return true;
				case "onResume": MogaDevice.s_Paused = false; return null;
				case "onPause": MogaDevice.s_Paused = true; return null;
				case "exit": MogaDevice.s_Listening = false; return null;
				case "setListener": MogaDevice.s_Listening = args.Length > 0 && args[0] != null; return null;
				case "getKeyCode": return MogaDevice.KeyCodeOf((int)args[0]);
				case "getState": return MogaDevice.StateOf((int)args[0]);
				case "getInfo": return MogaDevice.InfoOf((int)args[0]);
				case "getAxisValue": return MogaDevice.AxisOf((int)args[0]);
			}
			throw Missing(Controller + "." + method);
		}
	}
}
