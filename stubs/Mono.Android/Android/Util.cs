// Stand-in for Android.Util: Log writes to the console; DisplayMetrics of the device profile.
using System;

namespace Android.Util
{
	public static class Log
	{
		public static int Info(string pTag, string pMsg) { Console.WriteLine("I/" + pTag + ": " + pMsg); return 0; }
		public static int Debug(string pTag, string pMsg) { Console.WriteLine("D/" + pTag + ": " + pMsg); return 0; }
		public static int Error(string pTag, string pMsg) { Console.WriteLine("E/" + pTag + ": " + pMsg); return 0; }
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels;
		public int HeightPixels;
		public float Density = 1;
	}
}

namespace Android.Runtime
{
	// Names the app's generated Resource class, as the Android build marks it.
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string pFullName) { FullName = pFullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }

		internal static System.Reflection.FieldInfo Find(string pKind, string pName)
		{
			foreach (var lAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (ResourceDesignerAttribute lAttr in lAssembly.GetCustomAttributes(typeof(ResourceDesignerAttribute), false))
				{
					var lKind = lAssembly.GetType(lAttr.FullName + "+" + char.ToUpperInvariant(pKind[0]) + pKind.Substring(1));
					var lField = lKind?.GetField(pName);
					if (lField != null)
						return lField;
				}
			}
			return null;
		}

		internal static string NameOf(string pKind, int pId)
		{
			foreach (var lAssembly in AppDomain.CurrentDomain.GetAssemblies())
				foreach (ResourceDesignerAttribute lAttr in lAssembly.GetCustomAttributes(typeof(ResourceDesignerAttribute), false))
					foreach (var lField in lAssembly.GetType(lAttr.FullName + "+" + char.ToUpperInvariant(pKind[0]) + pKind.Substring(1))?.GetFields() ?? new System.Reflection.FieldInfo[0])
						if ((int)lField.GetValue(null) == pId)
							return lField.Name;
			return null;
		}
	}
}
