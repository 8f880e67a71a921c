/*
 * A category read from XML: an attribute ID, a title, and its article IDs stored as one
 * comma-separated string.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Dementia
{
	public class XMLCategory
	{
        [XmlAttribute]
        public int ID;

		public string Title;

		public string ArticleOrder;


		public XMLCategory()
		{
		}

		/// <summary>
		/// Never returns null: a null category or order string gives an empty list. Entries that
		/// are only spaces are kept as empty strings, so " a1, ,a2" gives "a1", "", "a2".
		/// </summary>
		public static List<string> GetArticleOrderList(XMLCategory pCategory)
		{
			List<string> list = new List<string>();
			string[] buffer;

			if (pCategory != null)
			{
				if (pCategory.ArticleOrder != null)
				{
					buffer = pCategory.ArticleOrder.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (string str in buffer)
					{
						list.Add(str.Trim());
					}
				}
			}
			return list;
		}

	}
}
