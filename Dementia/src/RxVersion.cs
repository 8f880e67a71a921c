namespace Dementia
{
	public class RxVersion
	{
		/// <summary>
		/// Compares dotted version numbers part by part ("8.1" &lt; "10.0"); a missing part counts as 0.
		/// Returns less than 0, 0 or more than 0.
		/// </summary>
		public static int Compare(string pVersion1, string pVersion2)
		{
			string[] lParts1 = (pVersion1 ?? string.Empty).Split('.');
			string[] lParts2 = (pVersion2 ?? string.Empty).Split('.');
			for (int i = 0; i < lParts1.Length || i < lParts2.Length; i++)
			{
				int lValue1 = 0;
				int lValue2 = 0;
				if (i < lParts1.Length)
					int.TryParse(lParts1[i], out lValue1);
				if (i < lParts2.Length)
					int.TryParse(lParts2[i], out lValue2);
				if (lValue1 != lValue2)
					return lValue1.CompareTo(lValue2);
			}
			return 0;
		}
	}
}
