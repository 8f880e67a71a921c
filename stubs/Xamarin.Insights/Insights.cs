// Stand-in for Xamarin.Insights: prints each report and event instead of sending it.
using System;
using System.Collections.Generic;

namespace Xamarin
{
	public static class Insights
	{
		public enum Severity
		{
			Warning,
			Error
		}

		static void Print(string pText)
		{
			Console.WriteLine("[insights] " + pText);
		}

		public static void Initialize(string pApiKey, Android.Content.Context pContext, bool pEnsureDatabase = true)
		{
			Print("initialized");
		}

		public static void Report(Exception pException, Severity pSeverity = Severity.Error)
		{
			Print(pSeverity + ": " + pException);
		}

		public static void Report(Exception pException, string pKey, string pValue, Severity pSeverity = Severity.Error)
		{
			Print(pSeverity + " (" + pKey + "=" + pValue + "): " + pException);
		}

		public static void Report(Exception pException, IDictionary<string, string> pExtra, Severity pSeverity = Severity.Error)
		{
			Print(pSeverity + " (" + string.Join(", ", pExtra ?? new Dictionary<string, string>()) + "): " + pException);
		}

		/// <summary>
		/// pExtra is dropped in this stub, as in TrackTime and Identify, while Insights sends such
		/// values with the event.
		/// </summary>
		public static void Track(string pName, IDictionary<string, string> pExtra = null)
		{
			Print("track " + pName);
		}

		public static void TrackTime(string pName, IDictionary<string, string> pExtra)
		{
			Print("time " + pName);
		}

		public static void Identify(string pUser, IDictionary<string, string> pExtra)
		{
			Print("identify " + pUser);
		}
	}
}
