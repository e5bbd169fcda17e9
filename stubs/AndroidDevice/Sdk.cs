// Stands in for the Android device's Java side: the analytics SDK, org.json and java.util.Locale.
// The analytics log nothing remote; each event is recorded in Device.Calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using AndroidDevice;

namespace com.apsalar.sdk
{
	public static class Apsalar
	{
		public static string deviceId = Guid.NewGuid().ToString("N");

		public static string getDeviceId() { return deviceId; }

		public static void eventJSON(string name, org.json.JSONObject json) { Device.Calls.Add("eventJSON " + name + " " + json); }
	}
}

namespace org.json
{
	public class JSONObject
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public JSONObject put(string name, object value)
		{
			values[name] = value;
			return this;
		}

		public override string ToString()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, object> p in values)
			{
				object v = p.Value;
				string s = v is string ? "\"" + v + "\"" : v is bool ? ((bool)v ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture);
				parts.Add("\"" + p.Key + "\":" + s);
			}
			return "{" + string.Join(",", parts) + "}";
		}
	}
}

namespace java.util
{
	public class Locale
	{
		readonly string country;

		Locale(string country) { this.country = country; }

		// The invariant culture's pseudo-region "IV" is no country: Java gives "" then.
		public static Locale getDefault()
		{
			RegionInfo region = RegionInfo.CurrentRegion;
			return new Locale(region.Name == "IV" ? "" : region.TwoLetterISORegionName);
		}

		public string getCountry() { return country; }
	}
}
