// Stand-in for the Java.Lang, Java.IO and Java.Util classes that the app's Android layer calls.
using System;
using System.Globalization;
using System.Linq;

namespace Java.Lang
{
	public class Exception : System.Exception
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}

	public class Runnable : Object
	{
		readonly Action _Action;
		public Runnable(Action handler) { _Action = handler; }
		public void Run() { _Action(); }
	}

	public sealed class Integer : Object
	{
		readonly int _Value;
		public Integer(int value) { _Value = value; }
		public int IntValue() { return _Value; }
	}

	public partial class Object
	{
		public static explicit operator int(Object value) { return ((Integer)value).IntValue(); }
	}

	public static class Math
	{
		public static double Floor(double a) { return System.Math.Floor(a); }
		public static double Ceil(double a) { return System.Math.Ceiling(a); }
		public static int Round(float a) { return (int)System.Math.Floor(a + 0.5f); }
		public static float Abs(float a) { return System.Math.Abs(a); }
	}
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message) { }
	}
}

namespace Java.Util
{
	public sealed class Locale : Java.Lang.Object
	{
		readonly string _Language, _Country;

		public Locale(string language, string country) { _Language = language; _Country = country; }

		// The device's language; the host sets it from its device profile.
		public static Locale Default { get; set; } = new Locale("en", "US");

		public string Language { get { return _Language; } }
		public string DisplayLanguage { get { return new CultureInfo(_Language).DisplayName; } }

		/// <summary>
		/// Unlike Java, which lists the runtime's own locales, this stub builds them from .NET's
		/// specific cultures. It takes the country as everything after the first hyphen of the
		/// culture name.
		/// </summary>
		public static Locale[] GetAvailableLocales()
		{
			return CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => new Locale(c.TwoLetterISOLanguageName, c.Name.Contains('-') ? c.Name.Substring(c.Name.IndexOf('-') + 1) : "")).ToArray();
		}

		public override string ToString() { return string.IsNullOrEmpty(_Country) ? _Language : _Language + "_" + _Country; }
	}
}
