/*
 * Downloads a product list from a URL through an RxWebFileReader set up with "productlist.txt". It
 * parses each "product" entry inside "rxlist" into an XMLIAProduct and keeps the results in one
 * shared list. Load must finish before the lookups and filters return anything. UpdateList then
 * trims the list down to the products a caller has verified. _IsBusy and _ResultIsGood show the
 * state of the last load.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dementia
{
    public class XMLIAProductController
    {
        public bool _ResultIsGood = false;
        public bool _IsBusy = false;

        List<XMLIAProduct> _List = new List<XMLIAProduct>();
        string _URLStr = string.Empty;
        RxWebFileReader _Reader = null;

        public XMLIAProductController(string pURLStr)
        {
            _Reader = new RxWebFileReader("productlist.txt",true);
            _URLStr = pURLStr;
        }

        /// <summary>
        /// Linear scan that returns the first entry whose id matches exactly, or null if none does.
        /// </summary>
        public XMLIAProduct Get(string pID)
        {
            foreach (XMLIAProduct aItem in _List)
            {
                if (aItem._ID == pID)
                {
                    return aItem;
                }
            }
            return null;
        }

        public List<XMLIAProduct> GetList(RxIAProduct.PlatformType pPlatform)
        {
            // The argument is always overwritten, so the platform filter depends only on
            // Preferences._IOS.
            pPlatform = Preferences._IOS ? RxIAProduct.PlatformType._IOS_ : RxIAProduct.PlatformType._ANDROID_;

            List<XMLIAProduct> aVerified = new List<XMLIAProduct>();

            foreach (XMLIAProduct aProd in _List)
            {
                if (aProd._Platform == pPlatform)
                {
                    aVerified.Add(aProd);
                }
            }

            return aVerified;
        }

        /// <summary>
        /// Removes from _List every product not in pVerified, matching by reference; verified items
        /// missing from _List are not added. For _List {A,B,C} and pVerified {A,C}, the difference
        /// is {B}, leaving {A,C}. The same list instance is returned.
        /// </summary>
        public List<XMLIAProduct> UpdateList(List<XMLIAProduct> pVerified)
        {
            List<XMLIAProduct> aDifference = new List<XMLIAProduct>();
            foreach (XMLIAProduct aProd in _List)
            {
                aDifference.Add(aProd);
            }
            foreach (XMLIAProduct aVerifiedProd in pVerified)
            {
                if (aDifference.Contains(aVerifiedProd))
                {
                    aDifference.Remove(aVerifiedProd);
                }
            }
            foreach (XMLIAProduct aDiff in aDifference)
            {
                if (_List.Contains(aDiff))
                {
                    _List.Remove(aDiff);
                }
            }
            return _List;
        }

        /// <summary>
        /// Returns the internal list itself, so callers see later loads and updates.
        /// </summary>
        public List<XMLIAProduct> GetList()
        {
            return _List;
        }
        public async Task<bool> Load()
        {
            _IsBusy = true;
            _ResultIsGood = false;
            bool aResultPassed = false;

            bool aSucceed = await _Reader.Load(_URLStr,string.Empty);
            if (aSucceed)
            {
                Console.WriteLine("Version:" + _Reader._MsgStr);

                // The text "utf-16" is rewritten to "utf-8" everywhere in the downloaded text
                // before it is parsed.
                _Reader._MsgStr = _Reader._MsgStr.Replace("utf-16", "utf-8");

                try
                {
                    List<string> aValue = _Reader.ParseRXList("product", "rxlist");

                    // Clearing happens only after ParseRXList returns. If it throws, the old list
                    // stays; if a product constructor throws inside the loop, the list is left
                    // partly filled.
                    _List.Clear();
                    foreach(string aStr in aValue)
                    {
                        XMLIAProduct aProd = new XMLIAProduct(aStr);

                        _List.Add(aProd);
                    }
                }
                catch (Exception)
                {
                    // Any parse exception makes this load report false.
                    aResultPassed = true;
                }
            }

            _IsBusy = false;
            _ResultIsGood = aResultPassed ? false : true;

            return _ResultIsGood;
        }
    }
}
