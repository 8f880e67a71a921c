/*
 * Downloads a URL into a byte buffer with WebClient and can keep a file copy in the personal
 * folder, or in Library/Caches on iOS. When auto-cache is on, Load first tries the cached file.
 * Otherwise it downloads the data, saves it to the cache, sets the result flags and calls the
 * completion callbacks with the bytes and their UTF-8 text. Download progress reaches the progress
 * callback as a fraction from 0 to 1. After a load, callers read the data through _Buffer,
 * GetUTF8Str or GetStream.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.IO;

using Environment = System.Environment;


namespace Dementia
{
	public class RxWebBlobReader{
		public WebClient _WebClient=null;



		public bool   _AutoCacheFlag=false;

        public string _FileNameStr = string.Empty;
		/// <summary>
		/// Holds the bytes of the last load, whether they came from the cache or from the download.
		/// </summary>
		public byte[] _Buffer;

		public  Action<double> _ProgressChangedAction=null;
		public  Action<byte[]> _DownloadBytesCompleteAction=null;
		public  Action<string> _DownloadStrCompleteAction=null;



		public bool _ResultIsGood = false;
		public bool _IsLoading    = false;

		public RxWebBlobReader (string pFileNameStr,bool pAutoCacheFlag=false)
		{
			_AutoCacheFlag = pAutoCacheFlag;
			_FileNameStr = pFileNameStr;
			 _WebClient = new WebClient ();
         
				_WebClient.DownloadProgressChanged += (s, e) =>
				{
					// ProgressPercentage runs from 0 to 100, so a value of 45 reaches the callback
					// as 0.45.
					double P = (double)e.ProgressPercentage / 100.0;
					if (this._ProgressChangedAction != null)
						this._ProgressChangedAction(P);
				};

		}


		public string GetUTF8Str()
		{
			if (_Buffer != null && _Buffer.Length > 0)
				return Encoding.UTF8.GetString (_Buffer);
			return string.Empty;

		}
		public void Cancel()
		{
			_WebClient.CancelAsync();

		}
		public void HandleCompleted()
		{

			
			// When both callbacks are set, both fire. The string callback gets an empty string
			// when the buffer is null or empty.
			if (this._DownloadBytesCompleteAction != null)
				this._DownloadBytesCompleteAction (_Buffer);
			if (this._DownloadStrCompleteAction != null)
				this._DownloadStrCompleteAction (GetUTF8Str ());

		}
		public Stream GetStream()
		{
			// Returns null unless the last Load succeeded. Otherwise the stream wraps the current
			// buffer.
			if (_ResultIsGood)
				return new MemoryStream (this._Buffer);
			return null;
		}

		public string GetFilePath(string pOriginStr)
		{
			Console.WriteLine ("Filename [" + pOriginStr +":" + this._FileNameStr + "]" );

            var P = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			if (Preferences._IOS)
            {
                // string.Replace changes every occurrence of "Documents" in the path, turning a
                // personal folder that ends in Documents into …/Library/Caches.
                P = P.Replace("Documents", "Library");
                P = Path.Combine(P, "Caches");
            }
            // _FileNameStr alone names the cache file, so readers built with the same name share
            // one file.
            return Path.Combine(P, _FileNameStr);

		}
		public bool IsCached()
		{

			return System.IO.File.Exists (this.GetFilePath("IsCached"));
		}
		public bool LoadFromCache()
		{
			var P = this.GetFilePath("LoadFromCache");
			if (System.IO.File.Exists (P))
			{
				Console.WriteLine ("LoadFromCache:" + P);
				this._Buffer = System.IO.File.ReadAllBytes (P);
				return true;

			}
			Console.WriteLine ("File:" + P + "  not found");
			return false;

		}
		public bool SaveToCache()
		{
			var P = this.GetFilePath("SaveToCache");
			try
			{
				Console.WriteLine ("SaveToCache:" + P);
				// A write failure is logged and turns into a false result instead of an exception.
				System.IO.File.WriteAllBytes (P, this._Buffer);
			}
			catch (Exception e)
			{
				Console.WriteLine ("SaveToCache:" + P + "(" + this._Buffer.Length + " bytes ):" + e.ToString ());
				return false;

			}
			return true;

		}

		public async Task<bool> Load(string pURLStr,string pParameterStr="")
		{
			if (this._WebClient == null)
			{
				Console.WriteLine ("RxWebBlobReader: Load : _WebClient==null");
				return false;
			}
			// On a cache hit the completion callbacks are not invoked. Only the buffer and the
			// flags are set.
			if (_AutoCacheFlag && LoadFromCache ())
			{
				_IsLoading = false;
				_ResultIsGood = true;

				return true;
			}
			
			{
				this._ResultIsGood = false;
					this._IsLoading = true;


					// The parameters are appended as they are, so pParameterStr has to carry its
					// own separators. The Uri constructor runs outside the try block, so an
					// invalid address throws out of Load.
					var URL =new Uri(pURLStr + pParameterStr);
					Console.WriteLine ("RxWebBlobReader: Load : " + _AutoCacheFlag +"," + this._FileNameStr +", begin " +  pURLStr + ":" + pParameterStr);
					try
					{
						// Any failure of the download, including a cancellation through Cancel,
						// ends in the catch block, which returns false with both flags cleared and
						// without calling the callbacks.
						this._Buffer = await this._WebClient.DownloadDataTaskAsync(URL);
					if (_Buffer != null)
					{
						Console.WriteLine("RxWebBlobReader: Load : done " +  _Buffer.Length );

					}
					else {
						Console.WriteLine("RxWebFileReader: _Buffer!=null ");
					}
					}
					catch (Exception e)
					{
					Console.WriteLine("RxWebBlobReader: Load : exception :" + pURLStr + pParameterStr +" :" + e.ToString());
						this._ResultIsGood = false;
						this._IsLoading = false;
                        return false;
					}
				Console.WriteLine("RxWebBlobReader: done ");
				if (_AutoCacheFlag)
				{
					// The result of the save is ignored, so a failed cache write still counts as a
					// successful load.
					SaveToCache ();

				}

				_IsLoading = false;
				// The flags are set before HandleCompleted, so the callbacks already see
				// _ResultIsGood as true, and GetStream returns data inside them.
				_ResultIsGood = true;

				HandleCompleted();
				if(_Buffer !=null)
				{
				Console.WriteLine("RxWebBlobReader: Load : finished " + this._ResultIsGood+ ":" + _Buffer.Length + " bytes :" +  pURLStr + pParameterStr);
				}
					return true;

			}
					
		}

	}
}
