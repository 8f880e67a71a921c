using System.Text;

namespace Dementia
{
	/// <summary>
	/// Ter vervanging van `XmlStringBuilder`, de uitvoer wordt beknopter.
	/// </summary>
	public class RxXMLStringBuilder
	{
		#region Private Data

		private StringBuilder				mString = new StringBuilder();

		#endregion
		
		public RxXMLStringBuilder()
		{
		}
		
		public void Reset()
		{
			// Setting Length to 0 empties the builder and keeps its buffer for reuse.
			mString.Length						= 0;
		}

		/// <summary>
		/// Methode om aan de XML string een tag + content toe te voegen
		/// </summary>
		public void Add(string pTagStr, string pContentStr)
		{
			// Each element is followed by a NUL character, so ToString yields NUL-separated
			// elements with no root wrapper. Tag and content are inserted as given, with no
			// escaping of characters such as '<' or '&'.
			mString.AppendFormat(@"<{0}>{1}</{0}>" + "\0", pTagStr, pContentStr);
		}

		public override string ToString()
		{
			return mString.ToString();
		}
	}
}
