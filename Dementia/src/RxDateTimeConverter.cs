/*
 * Json.NET calls CanConvert to choose this converter for DateTime and DateTime? values, then
 * WriteJson or ReadJson for each value. The column list from the constructor is the only state,
 * matched without case against the last segment of the writer's path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace Dementia.AzureCustomAuth.Handlers
{
	/// <summary>
	/// Writes the DateTime properties named in the list as ISO 8601 UTC text and every other
	/// DateTime in the serializer's own format; reads both ISO text and "/Date(ms)/" text.
	/// </summary>
	public class RxDateTimeConverter : JsonConverter
	{
		private readonly List<string> _DateColumns;

		public RxDateTimeConverter(List<string> pDateColumns)
		{
			_DateColumns = pDateColumns;
		}

		public override bool CanConvert(Type pObjectType)
		{
			return pObjectType == typeof(DateTime) || pObjectType == typeof(DateTime?);
		}

		public override void WriteJson(JsonWriter pWriter, object pValue, JsonSerializer pSerializer)
		{
			string lPath = pWriter.Path;
			// The property name is the path after its last dot: 'items[0].CreatedAt' gives
			// 'CreatedAt'; a path with no dot is used whole.
			string lName = lPath.Substring(lPath.LastIndexOf('.') + 1);
			if (pValue != null && _DateColumns.Exists(lColumn => string.Equals(lColumn, lName, StringComparison.OrdinalIgnoreCase)))
			{
				pWriter.WriteValue(((DateTime)pValue).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
			}
			else
			{
				pWriter.WriteValue(pValue);
			}
		}

		public override object ReadJson(JsonReader pReader, Type pObjectType, object pExistingValue, JsonSerializer pSerializer)
		{
			if (pReader.TokenType == JsonToken.Null)
			{
				// JSON null gives DateTime.MinValue for a non-nullable target and null for
				// DateTime?.
				return pObjectType == typeof(DateTime) ? (object)DateTime.MinValue : null;
			}
			if (pReader.TokenType == JsonToken.Date)
			{
				return (DateTime)pReader.Value;
			}
			string lText = pReader.Value.ToString();
			if (lText.StartsWith("/Date(", StringComparison.Ordinal))
			{
				string lMs = lText.Substring(6, lText.IndexOf(')') - 6);
				// The search starts at index 1 so a leading minus of a value before 1970 stays:
				// '1000+0100' becomes 1000 ms, the offset is dropped and the result is UTC.
				int lZone = lMs.IndexOfAny(new[] { '+', '-' }, 1);
				if (lZone > 0)
				{
					lMs = lMs.Substring(0, lZone);
				}
				return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(lMs, CultureInfo.InvariantCulture)).UtcDateTime;
			}
			// RoundtripKind turns a trailing Z into DateTimeKind.Utc.
			return DateTime.Parse(lText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}
	}
}
