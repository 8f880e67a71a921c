/*
 * The table of contents of one magazine issue, read from a TOC root. It holds lists of articles
 * (A), videos (V), photos (P) and categories, plus special pages, zip sizes and versions, and page
 * orders kept as comma-separated ID strings. Lookups search the lists by ID or index, and the
 * static helpers split the order strings into lists.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Dementia
{
		[XmlRootAttribute("TOC")]
		public class XMLToc
		{
			[XmlArrayItem("A")]
			public List<XMLArticle> Articles;

			[XmlArrayItem("V")]
			public List<XMLVideo> Videos;

            public bool HasPhotos;

            [XmlArrayItem("P")]
            public List<XMLPhoto> Photos;

			[XmlArrayItem("Category")]
			public List<XMLCategory> Categories;

			public XMLCover Cover;

			public XMLTocPage TocPage;

			public XMLPhotoPage PhotoPage;

			public XMLColofon Colofon;
            
            public long PhotoZipFilesize;
            public int PhotoZipVersion;

            public long ContentZipFilesize;
            public int ContentZipVersion;

			public string PageOrder;

			public string PreviewPageOrder;

			public string ID;

			public XMLToc()
			{
			}

			public XMLVideo GetVideo(string pVideoStr)
			{
				// Returns the first video whose ID matches, or null if none does. Videos must be
				// non-null.
				foreach (XMLVideo video in Videos)
				{
					if (video.ID == pVideoStr)
						return video;
				}
				return null;
			}

			public XMLArticle GetArticle(int pIndex)
			{
				// An out-of-range index returns null rather than throwing.
				if ((pIndex < 0) || (pIndex >= Articles.Count))
				{
					return null;
				}
				return Articles[pIndex];
			}

			public XMLArticle GetArticle(string pID)
			{
				foreach (XMLArticle article in Articles)
				{
                    if (article.ID == pID)
                        return article;
				}
				return null;
			}

			/// <summary>
			/// Blank entries left after trimming are dropped and logged, so "p1, ,p2" gives "p1",
			/// "p2". A null TOC or PageOrder gives an empty list.
			/// </summary>
			public static List<string> GetPageOrderList(XMLToc pToc)
			{
                List<string> list = new List<string>();
                string[] buffer;

                if (pToc != null)
                {
                    if (pToc.PageOrder != null)
                    {
                        buffer = pToc.PageOrder.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string item in buffer)
                        {
                            string page = item.Trim();
                            if (!String.IsNullOrEmpty(page))
                                list.Add(page);
                            else
                                Console.WriteLine("(@@@) empty pageorder found");
                        }
                    }
                }
                return list;
			}

			/// <summary>
			/// Unlike GetPageOrderList, blank entries are kept: "p1, ,p2" gives "p1", "", "p2".
			/// </summary>
			public static List<string> GetPreviewPageOrderList(XMLToc pToc)
			{
				List<string> list = new List<string>();
				string[] buffer;

				if (pToc != null)
				{
					if (pToc.PreviewPageOrder != null)
					{
						buffer = pToc.PreviewPageOrder.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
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
