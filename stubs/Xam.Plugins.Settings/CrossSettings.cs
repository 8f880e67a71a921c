// Stand-in for Refractored.Xam.Settings (Xam.Plugins.Settings): app settings kept for real in $HOME/.xam-settings.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Refractored.Xam.Settings.Abstractions;

namespace Refractored.Xam.Settings.Abstractions
{
	public interface ISettings
	{
		T GetValueOrDefault<T>(string key, T defaultValue = default(T));
		bool AddOrUpdateValue<T>(string key, T value);
		void Remove(string key);
	}
}

namespace Refractored.Xam.Settings
{
	public static class CrossSettings
	{
		public static ISettings Current { get; } = new FileSettings();

		/// <summary>Reads the file on each call and writes it on each change.</summary>
		class FileSettings : ISettings
		{
			static string FilePath
			{
				get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".xam-settings.json"); }
			}

			Dictionary<string, JToken> Load()
			{
				return File.Exists(FilePath)
					? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
					: new Dictionary<string, JToken>();
			}

			void Save(Dictionary<string, JToken> pValues)
			{
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(pValues));
			}

			/// <summary>
			/// Any type Json.NET can convert is stored and read back in this stub, while the plugin
			/// supports only a fixed set of simple types and throws an ArgumentException for
			/// others.
			/// </summary>
			public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
			{
				lock (this)
				{
					JToken lValue;
					return Load().TryGetValue(key, out lValue) ? lValue.ToObject<T>() : defaultValue;
				}
			}

			public bool AddOrUpdateValue<T>(string key, T value)
			{
				lock (this)
				{
					var lValues = Load();
					var lNew = value == null ? JValue.CreateNull() : JToken.FromObject(value);
					JToken lOld;
					var lChanged = !lValues.TryGetValue(key, out lOld) || !JToken.DeepEquals(lOld, lNew);
					lValues[key] = lNew;
					Save(lValues);
					return lChanged;
				}
			}

			public void Remove(string key)
			{
				lock (this)
				{
					var lValues = Load();
					if (lValues.Remove(key))
						Save(lValues);
				}
			}
		}
	}
}
