// Stand-in for the GCM client (Google Cloud Messaging): registration gives the install its push id; the device's queue on the server stand-in (DEMENTIA_SERVICE_URL) is fetched and each message goes to the app's GcmServiceBase as an Intent, as Android delivers it.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using Android.Content;

namespace Gcm.Client
{
	public static class Constants
	{
		public const string PERMISSION_GCM_INTENTS = "@PACKAGE_NAME@.permission.C2D_MESSAGE";
		public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
		public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
		public const string INTENT_FROM_GCM_RETRY = "com.google.android.gcm.intent.RETRY";
	}

	public abstract class GcmBroadcastReceiverBase<TService> : Java.Lang.Object where TService : GcmServiceBase
	{
	}

	public abstract class GcmServiceBase : Android.App.Service
	{
		protected GcmServiceBase(params string[] pSenderIds) { }

		protected internal abstract void OnRegistered(Context context, string registrationId);
		protected internal abstract void OnUnRegistered(Context context, string registrationId);
		protected internal abstract void OnMessage(Context context, Intent intent);
		protected internal abstract void OnError(Context context, string errorId);
		protected internal virtual bool OnRecoverableError(Context context, string errorId) { return true; }
	}

	public static class GcmClient
	{
		static readonly HttpClient _Http = new HttpClient();
		static Timer _Poll;

		public static void CheckDevice(Context pContext) { }

		// The manifest must let the app receive its push messages.
		public static void CheckManifest(Context pContext)
		{
			string lPermission = Constants.PERMISSION_GCM_INTENTS.Replace("@PACKAGE_NAME@", pContext.PackageName);
			if (!File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Contains(lPermission))
				throw new InvalidOperationException("Application does not define permission " + lPermission);
		}

		public static void Register(Context pContext, params string[] pSenderIds)
		{
			var lService = CreateService();
			string lId = RegistrationId();
			ThreadPool.QueueUserWorkItem(s =>
			{
				lService.OnRegistered(pContext, lId);
				if (_Poll == null)
					_Poll = new Timer(t => Fetch(lService, pContext, lId), null, 0, Timeout.Infinite);
			});
		}

		// The service of the receiver that the app declares.
		static GcmServiceBase CreateService()
		{
			var lReceiver = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => !t.IsAbstract && t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>));
			return (GcmServiceBase)Activator.CreateInstance(lReceiver.BaseType.GetGenericArguments()[0]);
		}

		// One push id per install, kept in the app's files.
		static string RegistrationId()
		{
			string lPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gcm_id");
			if (!File.Exists(lPath))
				File.WriteAllText(lPath, Guid.NewGuid().ToString("N"));
			return File.ReadAllText(lPath);
		}

		static void Fetch(GcmServiceBase pService, Context pContext, string pId)
		{
			string lJson = "[]";
			try
			{
				lJson = _Http.GetStringAsync(new Uri(new Uri(Environment.GetEnvironmentVariable("DEMENTIA_SERVICE_URL")), "push/" + pId)).Result;
			}
			catch (Exception)
			{
				// no connection now: the queue waits on the server
			}
			_Poll.Change(1000, Timeout.Infinite);
			foreach (var lMessage in JsonDocument.Parse(lJson).RootElement.EnumerateArray())
			{
				var lIntent = new Intent(Constants.INTENT_FROM_GCM_MESSAGE);
				foreach (var lField in lMessage.EnumerateObject().Where(f => f.Value.ValueKind != JsonValueKind.Null))
					lIntent.PutExtra(lField.Name, lField.Value.ValueKind == JsonValueKind.String ? lField.Value.GetString() : lField.Value.GetRawText());
				pService.OnMessage(pContext, lIntent);
			}
		}
	}
}
