/*
 * Declares the XML shape of a magazine page: a Page root holding Part elements. Each part has an
 * image, regions, an optional info box, target and link box, and lists of detail, scroll and
 * browser boxes. Public fields map to child elements, and fields marked XmlAttribute map to
 * attributes. XmlArrayItem sets the tag of each list entry, such as Part, Region, Box, Link or
 * Content. XMLRectangle supplies the geometry shared by regions, scroll boxes, browser boxes and
 * targets, and converts it to a layout rectangle or hit-tests a point.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace Dementia
{
	public class XMLRectangle
	{
        [XmlAttribute]
		public int X;

        [XmlAttribute]
		public int Y;

        [XmlAttribute]
		public int Width;

        [XmlAttribute]
		public int Height;

		public XMLRectangle()
		{
		}

		/// <summary>
		/// Shifts the stored position by pX and pY and keeps the size. For example, X=10, Y=20 with
		/// pX=100 gives a rectangle at (110, 20).
		/// </summary>
		public Xamarin.Forms.Rectangle GetRect(int pX = 0, int pY = 0)
		{
			return new Xamarin.Forms.Rectangle(pX + X, pY + Y, Width, Height);
		}

		public bool IsInside(Xamarin.Forms.Point pV)
		{
			// The strict comparisons count the edges as outside. With X=10 and Width=50, x=10 and
			// x=60 both fail, while x=11 passes.
			if ((pV.X > X) && (pV.X < (X + Width)) && (pV.Y > Y) && (pV.Y < (Y + Height)))
				return true;

			return false;
		}
	}

	public class XMLPopupInfo
	{
        [XmlAttribute]
        public string Alignment;

        [XmlAttribute]
        public int ImageWidth;

        [XmlAttribute]
        public int ImageHeight;
    
		public XMLPopupInfo()
		{
		}
	}

    public class XMLVideoInfo
    {
        [XmlAttribute]
        public bool Fullscreen;
    
        public XMLVideoInfo()
        {
        }
    }

    /// <summary>
    /// A page area whose Type and SubType are read from attributes by enum name. Its geometry and
    /// optional popup, video and link data come from child elements.
    /// </summary>
    public class XMLPageRegion
    {
        [XmlAttribute]
        public XMLRegionType Type;

        [XmlAttribute]
        public XMLRegionSubType SubType;

        [XmlAttribute]
        public bool Clickable;

        public string Group;
        
        public XMLRectangle Rectangle;
        
        public XMLPopupInfo PopupInfo;
        
        public XMLVideoInfo VideoInfo;
        
        public string Link;

		
		public XMLPageRegion()
		{
			
		}
     
		public bool IsInside(Xamarin.Forms.Point pV)
		{
		    // Requires the Rectangle element to have been present; hit testing is delegated to it
		    // entirely.
		    return Rectangle.IsInside(pV);
		}
    }

	public class XMLInfoBox
	{
        [XmlAttribute]
        public InfoBoxType Type;
       
        [XmlAttribute]
        public int AtY;

        [XmlAttribute]
        public bool Open;

        public string Content;

		public XMLInfoBox()
		{
		}
	}

	public class XMLDetailBox
	{
        [XmlAttribute]
        public string ID;
    
        [XmlAttribute]
        public int AtX;
    
        [XmlAttribute]
        public int AtY;
    
		public string ImageFilename;
    
		[XmlArrayItem("Region")]
		public List<XMLPageRegion> Regions;
    
		public XMLDetailBox()
		{
		}
	}

	public class XMLScrollBoxItem
	{
		public string ImageFilename;

		public string SelectedImageFilename;

		[XmlArrayItem("Region")]
		public List<XMLPageRegion> Regions;

		public XMLScrollBoxItem()
		{
		}
	}
 
	/// <summary>
	/// A scroll box configured by attributes for item size, orientation, paging and progress bar
	/// type. It has its own rectangle, view rectangle and progress bar rectangle, and its entries
	/// are Item children, each with an image, a selected image and regions.
	/// </summary>
	public class XMLScrollBox
	{
        [XmlAttribute]
        public int ItemWidth;

        [XmlAttribute]    
        public int ItemHeight;

        [XmlAttribute]
		public string ID;

        [XmlAttribute]
		public bool Embedded;

        [XmlAttribute]
        public XMLOrientation Orientation;

        [XmlAttribute]
        public XMLProgressBarType ProgressBarType;

        [XmlAttribute]
        public bool Paging;

		public XMLRectangle Rectangle;

		public string ImageFilename;

		[XmlArrayItem("Region")]
		public List<XMLPageRegion> Regions;

		[XmlArrayItem("Item")]
		public List<XMLScrollBoxItem> Items;

		public XMLRectangle ViewRectangle;

		public XMLRectangle ProgressBarRect;

		public XMLScrollBox()
		{
		}
	}

	public class XMLBrowserBox
	{
        [XmlAttribute]
        public string ID;

		public XMLRectangle Rectangle;

		public string URL;

		public XMLBrowserBox()
		{
		}
	}

	public class XMLLinkBoxLink
	{
        [XmlAttribute]
        public XMLLinkBoxLinkType Type;
    
		public string URL;

		public string Description;

		public XMLLinkBoxLink()
		{
		}
	}

	public class XMLLinkBox
	{
        [XmlAttribute]
        public int X;

        [XmlAttribute]
        public int Y;

		[XmlArrayItem("Link")]
		public List<XMLLinkBoxLink> Links;

		public XMLLinkBox()
		{
		}
	}

	public class XMLPageTargetContent
	{
        [XmlAttribute]
        public string ID;
    
		public string Link;

		public string ImageFilename;

		public string SelectedImageFilename;
    
		[XmlArrayItem("Region")]
		public List<XMLPageRegion> Regions;


		public XMLPageTargetContent()
		{
		}
	}

	/// <summary>
	/// A typed target area whose Content children each carry an ID, a link, normal and selected
	/// images and their own regions.
	/// </summary>
	public class XMLPageTarget
	{
        [XmlAttribute]
        public XMLTargetType Type;
    
		public XMLRectangle Rectangle;
    
		[XmlArrayItem("Content")]
		public List<XMLPageTargetContent> ContentList;

		public XMLPageTarget()
		{
		}
	}

	public class XMLPagePart
	{
		public string ImageFilename;

		[XmlArrayItem("Region")]
		public List<XMLPageRegion> Regions;

		public XMLInfoBox InfoBox;

		public XMLPageTarget Target;

		public XMLLinkBox LinkBox;

		[XmlArrayItem("Box")]
		public List<XMLDetailBox> DetailBoxes;

		[XmlArrayItem("Box")]
		public List<XMLScrollBox> ScrollBoxes;

		[XmlArrayItem("Box")]
		public List<XMLBrowserBox> BrowserBoxes;


		public XMLPagePart()
		{
		}

        /// <summary>
        /// Linear search that returns the first region whose Type matches, or null. It logs every
        /// comparison to the console and needs Regions to be non-null.
        /// </summary>
        public XMLPageRegion GetRegionByType(XMLRegionType pType)
        {
            foreach (XMLPageRegion region in Regions)
            {
                Console.WriteLine("GetRegionByType:" + region.Type + ":" + pType);
                if (region.Type == pType)
                {
                    return region;
                }
            }
            return null;
        }
	}

	/// <summary>
	/// Title, URL, ID and Version are plain elements here, but XMLPageController overwrites all
	/// four after loading.
	/// </summary>
	[XmlRootAttribute("Page")]
	public class XMLPage
	{
		[XmlArrayItem("Part")]
		public List<XMLPagePart> Parts;

		public string Title;

		public string URL;

		public string ID;

		public int Version;

		public XMLPage()
		{
		}
	}

	
}
