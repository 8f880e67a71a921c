// Stand-in for Akavache: the Secure and LocalMachine caches, kept for real in JSON files under HOME, on System.Reactive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using Akavache.Sqlite3;
using Newtonsoft.Json;

namespace Akavache
{
	/// <summary>
	/// Both caches are built lazily, one per name. Each Insert, Get or Vacuum reloads and rewrites
	/// the whole JSON file under a lock. The mixins store objects and logins as UTF-8 JSON, with
	/// logins under "login:" plus the host.
	/// </summary>
	public interface IBlobCache
	{
		IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);
		IObservable<byte[]> Get(string key);
		IObservable<Unit> Vacuum();
	}

	public interface ISecureBlobCache : IBlobCache
	{
	}

	public class LoginInfo
	{
		public string UserName { get; set; }
		public string Password { get; set; }
	}

	public static class BlobCache
	{
		static ISecureBlobCache _Secure;
		static IBlobCache _LocalMachine;

		public static string ApplicationName { get; set; }

		/// <summary>
		/// Does nothing in this stub; in Akavache it sets up the library's registrations before
		/// first use.
		/// </summary>
		public static void EnsureInitialized()
		{
		}

		public static ISecureBlobCache Secure
		{
			// Kept as plain JSON in this stub, unlike Akavache, whose Secure cache encrypts its
			// data.
			get { return _Secure ?? (_Secure = new SQLitePersistentBlobCache("secret")); }
		}

		public static IBlobCache LocalMachine
		{
			get { return _LocalMachine ?? (_LocalMachine = new SQLitePersistentBlobCache("blobs")); }
		}
	}

	public static class JsonSerializationMixin
	{
		public static IObservable<Unit> InsertObject<T>(this IBlobCache pCache, string pKey, T pValue, DateTimeOffset? pAbsoluteExpiration = null)
		{
			return pCache.Insert(pKey, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(pValue)), pAbsoluteExpiration);
		}

		public static IObservable<T> GetObject<T>(this IBlobCache pCache, string pKey)
		{
			return pCache.Get(pKey).Select(b => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(b)));
		}
	}

	public static class LoginMixin
	{
		public static IObservable<Unit> SaveLogin(this ISecureBlobCache pCache, string pUser, string pPassword, string pHost = "default", DateTimeOffset? pAbsoluteExpiration = null)
		{
			return pCache.InsertObject("login:" + pHost, new LoginInfo { UserName = pUser, Password = pPassword }, pAbsoluteExpiration);
		}

		/// <summary>The login saved for the host; fails with KeyNotFoundException when there is none or it has expired.</summary>
		public static IObservable<LoginInfo> GetLoginAsync(this ISecureBlobCache pCache, string pHost = "default")
		{
			return pCache.GetObject<LoginInfo>("login:" + pHost);
		}
	}
}

namespace Akavache.Sqlite3
{
	/// <summary>A blob cache kept in $HOME/.akavache/&lt;ApplicationName&gt;/&lt;name&gt;.json, read and written on each call.</summary>
	public class SQLitePersistentBlobCache : ISecureBlobCache
	{
		class Entry
		{
			public byte[] Value;
			public DateTimeOffset? Expires;
		}

		readonly string _Name;

		public SQLitePersistentBlobCache(string pName)
		{
			_Name = pName;
		}

		string FilePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".akavache", BlobCache.ApplicationName ?? "default", _Name + ".json");
			}
		}

		Dictionary<string, Entry> Load()
		{
			var lPath = FilePath;
			return File.Exists(lPath)
				? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(lPath))
				: new Dictionary<string, Entry>();
		}

		void Save(Dictionary<string, Entry> pEntries)
		{
			var lPath = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(lPath));
			File.WriteAllText(lPath, JsonConvert.SerializeObject(pEntries));
		}

		public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
		{
			lock (this)
			{
				var lEntries = Load();
				lEntries[key] = new Entry { Value = data, Expires = absoluteExpiration };
				Save(lEntries);
			}
			return Observable.Return(Unit.Default);
		}

		public IObservable<byte[]> Get(string key)
		{
			Entry lEntry;
			lock (this)
			{
				if (!Load().TryGetValue(key, out lEntry) || lEntry.Expires < DateTimeOffset.Now)
					return Observable.Throw<byte[]>(new KeyNotFoundException("The given key '" + key + "' was not present in the cache."));
			}
			return Observable.Return(lEntry.Value);
		}

		public IObservable<Unit> Vacuum()
		{
			lock (this)
			{
				var lEntries = Load();
				foreach (var lKey in lEntries.Where(e => e.Value.Expires < DateTimeOffset.Now).Select(e => e.Key).ToList())
					lEntries.Remove(lKey);
				Save(lEntries);
			}
			return Observable.Return(Unit.Default);
		}
	}
}
