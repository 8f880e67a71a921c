namespace Dementia {
  using System;
  using System.Text;
  using System.Collections.Generic;
  using System.Xml.Serialization;
  using System.IO;

  /// <summary>
  /// The catalogue of media.xml: the categories of media tiles.
  /// </summary>
  public class MediaContainer {
    public List<MediaCategory> CategoryList = new List<MediaCategory>();
  }

  /// <summary>
  /// The media twin of KioskController: loads the media catalogue; every getter falls back to an
  /// empty result until a load has succeeded.
  /// </summary>
  public class RxMediaController {
    MediaContainer _Container;
    RxWebFileReader _Reader;
    private string _URLStr = string.Empty;
    public bool _ResultIsGood;
    public bool _IsBusy;

    public RxMediaController(string pURLStr) {
      _Reader = new RxWebFileReader("media.xml",false);
      _URLStr = pURLStr;
    }

    /// <summary>
    /// async void, so callers poll _IsBusy and _ResultIsGood.
    /// </summary>
    public async void Load() {
      _IsBusy = true;
      _ResultIsGood = false;
      bool error = false;
      bool result = await _Reader.Load(_URLStr,string.Empty);
      if(result) {
        try {
          XmlSerializer s = new XmlSerializer(typeof(MediaContainer));
          MemoryStream str = new MemoryStream(Encoding.UTF8.GetBytes(_Reader._MsgStr));
          _Container = (MediaContainer)s.Deserialize(str);
          str.Close();
        }
        catch(Exception ex) {
          System.Console.WriteLine("RxMediaController: exception : "+ex.ToString());
          error = true;
        }
      }
      _IsBusy = false;
      _ResultIsGood = result && !error;
    }

    public List<MediaCategory> GetCategories() {
      if(_Container == null) {
        return new List<MediaCategory>();
      }
      return _Container.CategoryList;
    }

    public bool HasCategories() {
      return _Container != null && _Container.CategoryList.Count > 0;
    }
  }
}
