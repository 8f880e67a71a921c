/*
 * Downloads image bytes or text from a URL and keeps a copy as a file in the app's personal
 * folder, or in Library/Caches on iOS, named by the reader's file name. Each reader owns one
 * HttpClient and exposes its state through public fields. Load sets _IsLoading while the request
 * is pending and _ResultIsGood when it succeeds, and later reads such as GetStream or ParseRXList
 * check _ResultIsGood before using the buffer or text. With the auto-cache flag, RxWebImageReader
 * returns a cached file without any request, while RxWebFileReader reads the cache and then still
 * requests the URL. Text results can be parsed as a flat XML list of element values.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.IO;

namespace Dementia
{
    // This class can be used to load images from web and store them in the cache
    public class RxWebImageReader
    {
        /// <summary>
        /// Combined with the platform folder by GetFilePath, so it names the cache file only and is
        /// independent of the URL passed to Load.
        /// </summary>
        public string _FileNameStr = string.Empty; // filename, also used to cache
        /// <summary>
        /// Holds the last bytes read from cache or downloaded; GetStream and SaveToCache both use
        /// it as is.
        /// </summary>
        public byte[] _Buffer;
        HttpClient _WebClient;
        public bool _AutoCacheFlag;
        /// <summary>
        /// Set true by a successful Load or by GetImageSourceFromCache finding a file; GetStream
        /// returns null while it is false.
        /// </summary>
        public bool _ResultIsGood;
        public bool _IsLoading;

        public RxWebImageReader(string pFileNameStr, bool pAutoCacheFlag = false)
        {
            _AutoCacheFlag = pAutoCacheFlag;
            _FileNameStr = pFileNameStr;
            // Each reader creates its own client, used by Load for every request.
            _WebClient = new HttpClient();
        }

        /// <summary>
        /// Each call wraps the same _Buffer in a new stream, so callers may dispose it
        /// independently. The result is null until a load has filled _Buffer.
        /// </summary>
        public System.IO.Stream GetStream()
        {
            if (_ResultIsGood && _Buffer != null)
                return new System.IO.MemoryStream(_Buffer);
            else return null;
        }

        // check cache
        public Xamarin.Forms.ImageSource GetImageSourceFromCache()
        {
            // Marks the result good from the file's existence alone; _Buffer is not filled here,
            // so GetStream still returns null unless LoadFromCache or Load has run.
            if (IsCached())
            {
                _ResultIsGood = true;
                return ImageSource.FromFile(GetFilePath("GetImageSourceFromCache"));
            }
            return null;
        }

        // get filepath
        public string GetFilePath(string pOriginStr)
        {
            // The origin tag only labels the log line; it does not change the returned path.
            System.Console.WriteLine("Filename [" + pOriginStr + ":" + _FileNameStr + "]");
            string tempStr = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (Preferences._IOS)
            {
                // Replace changes every occurrence of Documents, so a Personal path ending in
                // .../Documents becomes .../Library and then .../Library/Caches/<_FileNameStr>.
                tempStr = tempStr.Replace("Documents", "Library");  // for iOS
                tempStr = System.IO.Path.Combine(tempStr, "Caches");
            }
            return System.IO.Path.Combine(tempStr, _FileNameStr);
        }

        // fast check
        public bool IsCached()
        {
            return System.IO.File.Exists(GetFilePath("IsCached"));
        }

        // Load from cache
        public bool LoadFromCache()
        {
            string pResultStr = GetFilePath("LoadFromCache");
            if (System.IO.File.Exists(pResultStr))
            {
                System.Console.WriteLine("LoadFromCache:" + pResultStr);
                // Replaces _Buffer with the whole file but leaves _ResultIsGood alone; Load sets
                // the flags after a cache hit.
                _Buffer = System.IO.File.ReadAllBytes(pResultStr);
                return true;
            }
            else
            {
                System.Console.WriteLine("File:" + pResultStr + "  not found");
                return false;
            }
        }

        // Write to cache
        public bool SaveToCache()
        {
            string pResultStr = GetFilePath("SaveToCache");
            try
            {
                // The file will be created if it doesn't exist.
                System.Console.WriteLine("SaveToCache:" + pResultStr );
                // Overwrites any existing file with the current _Buffer.
                System.IO.File.WriteAllBytes(pResultStr, _Buffer);
            }
            catch (Exception pEx)
            {
                System.Console.WriteLine("SaveToCache:" + pResultStr + "(" + _Buffer.Length + " bytes ):" + pEx.ToString());
                // Load ignores this result, so a failed write does not fail the load.
                return false;
            }
            return true;
        }

        // Load from url
        public async Task<bool> Load(string pURLStr, string pParameterStr = "")
        {
            // check client
            if (_WebClient == null)
            {
                System.Console.WriteLine("RxWebImageReader: Load : _WebClient==null");
                return false;
            }
            // check cache
            if (_AutoCacheFlag)
            {
                // load from cache
                if (LoadFromCache())
                {
                    // A cache hit returns without any network request, so the URL arguments are
                    // not used at all.
                    _IsLoading = false;
                    _ResultIsGood = true;
                    return true;
                }
            }
            // load from url
            try
            {
                // setup
                _ResultIsGood = false;
                _IsLoading = true;

                // start request
                var uri = new Uri(pURLStr + pParameterStr);
                // The address just built joins pURLStr and pParameterStr as plain text, so the
                // parameter must carry its own separator such as ? or &; a malformed result throws
                // and is caught below, returning false.
                System.Console.WriteLine("RxWebImageReader: Load : " + _AutoCacheFlag + "," + _FileNameStr + ", begin " + pURLStr + ":" + pParameterStr);
                // GetByteArrayAsync throws on a non-success status, which the catch below turns
                // into a false result with both flags cleared.
                _Buffer = await _WebClient.GetByteArrayAsync(uri);
                if (_Buffer != null)
                {
                    System.Console.WriteLine("RxWebFileReader: Load : done " + _Buffer.Length);
                }
                else
                {
                    System.Console.WriteLine("RxWebFileReader: _Buffer!=null ");
                }
            }
            catch (Exception pEx)
            {
                System.Console.WriteLine("RxWebImageReader: Load : exception :" + pURLStr + pParameterStr+ " :" + pEx.ToString());
                _ResultIsGood = false;
                _IsLoading = false;
                return false;
            }
            // write cache
            System.Console.WriteLine("RxWebFileReader: done ");
            if (_AutoCacheFlag)
            {
                // The download counts as good even if writing the cache fails.
                SaveToCache();
            }
            _IsLoading = false;
            _ResultIsGood = true;
            System.Console.WriteLine("RxWebImageReader: Load : finished " + _ResultIsGood + ":" + _Buffer.Length + " bytes :" + pURLStr + pParameterStr);
            return true;
        }
    }

    // This class can be used to load files from web and store them in the cache
    public class RxWebFileReader
    {
        /// <summary>
        /// Text from the cache or the last request; ParseRXList parses it and SaveToCache writes
        /// it.
        /// </summary>
        public string _MsgStr = string.Empty; // result from loading
        public string _FileNameStr = string.Empty; // filename, also used to cache
        HttpClient _WebClient;
        public bool _AutoCacheFlag;
        public bool _ResultIsGood;
        public bool _IsLoading;

        public RxWebFileReader(string pFileNameStr, bool pAutoCacheFlag = false)
        {
            _AutoCacheFlag = pAutoCacheFlag;
            _FileNameStr = pFileNameStr;
            _WebClient = new HttpClient();
        }

        // get filepath
        public string GetFilePath()
        {
            string tempStr = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (Preferences._IOS)
                tempStr = System.IO.Path.Combine(tempStr, "..", "Library", "Caches"); // for iOS
            return System.IO.Path.Combine(tempStr, _FileNameStr);
        }

        // Load from cache
        public bool LoadFromCache()
        {
            if (System.IO.File.Exists(GetFilePath()))
            {
                // Reads the whole file as text into _MsgStr, replacing any earlier result.
                _MsgStr = System.IO.File.ReadAllText(GetFilePath());
                return true;
            }
            return false;
        }

        // Write to cache
        public bool SaveToCache()
        {
            // WriteAllText overwrites an existing file with _MsgStr.
            try
            {
                // The file will be created if it doesn't exist.
                System.IO.File.WriteAllText(GetFilePath(), _MsgStr);
            }
            catch (Exception pEx)
            {
                System.Console.WriteLine("SaveToCache:" + GetFilePath() + "(" + _MsgStr + "):" + pEx.ToString());
                return false;
            }
            return true;
        }

        // Load from url
        public async Task<bool> Load(string pURLStr, string pParameterStr = "")
        {
            // check client
            if (_WebClient == null)
            {
                System.Console.WriteLine("RxWebFileReader: Load : _WebClient==null");
                return false;
            }
            // check cache
            if (_AutoCacheFlag)
            {
                // load from cache
                LoadFromCache();
            }
            // load from url
            try
            {
                // setup
                _ResultIsGood = false;
                // With auto-cache, _MsgStr already holds the cached text here; a successful
                // request replaces it, while a failed one leaves it in place with _ResultIsGood
                // false.
                _IsLoading = true;

                // start request
                var uri = new Uri(pURLStr);
                // The URL is split. pURLStr is the base and pParameterStr is
                // resolved against it as a relative address. An empty pParameterStr requests the
                // base itself.
                var requestUri = new Uri(uri, pParameterStr);
                // For example, a base ending in /dir/page with parameter list.xml resolves to
                // /dir/list.xml, because a last segment without a trailing slash is replaced; a
                // parameter starting with / replaces the whole path.
                System.Console.WriteLine("RxWebFileReader: Load : begin " + pURLStr + pParameterStr);
                // GetStringAsync throws on a non-success status, landing in the catch and
                // returning false.
                _MsgStr = await _WebClient.GetStringAsync(requestUri);
                System.Console.WriteLine("RxWebFileReader: Load : done ");
            }
            catch (Exception pEx)
            {
                System.Console.WriteLine("RxWebFileReader: Load : exception :" + pURLStr + pParameterStr + " :" + pEx.ToString());
                _ResultIsGood = false;
                _IsLoading = false;
                return false;
            }
            // write cache
            if (_AutoCacheFlag)
            {
                // Only a successful request is written back, overwriting the cached copy.
                SaveToCache();
            }
            _IsLoading = false;
            _ResultIsGood = true;
            System.Console.WriteLine("RxWebFileReader: Load : finished " +  pURLStr + pParameterStr);
            return true;
        }

        /// <summary>
        /// Returns the text of each pTagStr child of a root element named pMainTagStr in _MsgStr,
        /// in document order. Parse errors are caught, so the caller gets an empty or partial list
        /// instead of an exception.
        /// </summary>
        public System.Collections.Generic.List<string> ParseRXList(string pTagStr = "melding", string pMainTagStr = "rxlist")
        {
            System.Collections.Generic.List<string> pListStr = new System.Collections.Generic.List<string>();
            try
            {
                // Nothing is parsed unless the last Load succeeded, even when _MsgStr holds cached
                // text.
                if (!_ResultIsGood || _MsgStr.Length==0)
                {
                    System.Console.WriteLine("RxWebFileReader: ParseRXList : warning : unable to parse result is not good: [" + _MsgStr + "]");
                    return pListStr;
                }

                // parse document
                var docSo = System.Xml.Linq.XDocument.Parse(_MsgStr);
                if (docSo == null)
                {
                    System.Console.WriteLine("RxWebFileReader: ParseRXList : exception : unable to parse document");
                    return pListStr;
                }
                // parse list
                var listSo = docSo.Element(pMainTagStr);
                if (listSo == null)
                {
                    System.Console.WriteLine("RxWebFileReader: ParseRXList : exception : unable to find list element");
                    return pListStr;
                }
                // Only direct children with this name are taken, not deeper descendants.
                var rxSo = listSo.Elements(pTagStr);
                if (rxSo == null)
                {
                    System.Console.WriteLine("RxWebFileReader: ParseRXList : exception : unable to find melding element");
                    return pListStr;
                }
                foreach (var item in rxSo)
                {
                    // Value joins all text inside the element, nested elements included; for
                    // example <melding>a<b>c</b></melding> gives ac.
                    pListStr.Add(item.Value); 
                }
            }
            catch (Exception pEx)
            {
                // Malformed XML makes XDocument.Parse throw before any item is added, so the list
                // returned is then empty.
                System.Console.WriteLine("RxWebFileReader: ParseRXList : exception :" + pEx.ToString());
            }
            return pListStr;
        }

        /// <summary>
        /// Same parsing as ParseRXList but on a given string, with no check of reader state; a null
        /// pMsgStr throws at Length and is caught, giving an empty list.
        /// </summary>
        public static System.Collections.Generic.List<string> ParseRXListFromString(string pMsgStr, string pTagStr = "melding", string pMainTagStr = "rxlist")
        {
            System.Collections.Generic.List<string> pListStr = new System.Collections.Generic.List<string>();
            try
            {
                if (pMsgStr.Length == 0)
                {
                    System.Console.WriteLine("RxWebFileReader: ParseRXListFromString : warning : unable to parse result is not good: [" + pMsgStr + "]");
                    return pListStr;
                }

                // parse document
                var docSo = System.Xml.Linq.XDocument.Parse(pMsgStr);
                if (docSo == null)
                {
                    System.Console.WriteLine("RxWebFileReader: ParseRXListFromString : exception : unable to parse document");
                    return pListStr;
                }
                // parse list
                var listSo = docSo.Element(pMainTagStr);
                if (listSo == null)
                {
                    System.Console.WriteLine("RxWebFileReader: ParseRXListFromString : exception : unable to find list element");
                    return pListStr;
                }
                var rxSo = listSo.Elements(pTagStr);
                if (rxSo == null)
                {
                    System.Console.WriteLine("RxWebFileReader: ParseRXListFromString : exception : unable to find melding element");
                    return pListStr;
                }
                foreach (var item in rxSo)
                {
                    pListStr.Add(item.Value);
                }
            }
            catch (Exception pEx)
            {
                System.Console.WriteLine("RxWebFileReader: ParseRXListFromString : exception :" + pEx.ToString());
            }
            return pListStr;
        }
    }
}
