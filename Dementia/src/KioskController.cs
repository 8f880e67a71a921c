/*
 * Downloads a kiosk XML document through an RxWebFileReader, deserialises it into a KioskContainer
 * and serves its categories and tiles from that container. Load is async void, so callers cannot
 * await it and instead watch _IsBusy and _ResultIsGood. The getters read whatever _Container holds
 * at the time and fall back to empty results while it is null.
 */
namespace Dementia {
  using System;
  using System.Text;
  using System.Collections.Generic;
  using Xamarin.Forms;
  using System.Xml.Serialization;
  using Plugin.Connectivity;
  using System.IO;
  using System.Reactive.Linq;
  using XLabs;
  using XLabs.Ioc;
  using Settings = Refractored.Xam.Settings.CrossSettings;
  using Dementia.Interface;
  using Akavache;

  public class KioskController {
    KioskContainer _Container;
    RxWebFileReader _Reader;
    private string _URLStr = string.Empty;
    public bool _ResultIsGood;
    public bool _IsBusy;

    public KioskController(string pURLStr) {
      _Reader = new RxWebFileReader("kiosk.xml",false);
      _URLStr = pURLStr;
    }

    /// <summary>
    /// _Container is only replaced when deserialisation returns, so after a failed reload the
    /// getters keep serving the previous container while _ResultIsGood is false.
    /// </summary>
    public async void Load() {
      _IsBusy = true;
      _ResultIsGood = false;
      bool error = false;
      // When the reader reports failure, parsing is skipped and error is set, so
      // _ResultIsGood ends up false.
      bool result = await _Reader.Load(_URLStr,string.Empty);
      error = !result;
      if(result) {
        try {
          XmlSerializer s = new XmlSerializer(typeof(KioskContainer));
          MemoryStream str = new MemoryStream(Encoding.Default.GetBytes(_Reader._MsgStr));
          _Container = (KioskContainer)s.Deserialize(str);
          str.Close();
          if(_Container != null) {
            System.Console.WriteLine("KioskController:"+_Container.CategoryList.Count+" lists loaded");
          }
        }
        catch(Exception ex) {
          System.Console.WriteLine("KioskController: exception : "+ex.ToString());
          // A malformed document is logged and reported as a warning rather than rethrown, because
          // a caller of an async void method could not catch it.
          Xamarin.Insights.Report(ex,"KioskController",_URLStr,Xamarin.Insights.Severity.Warning);
          error = true;
        }
      }
      _IsBusy = false;
      // True whenever the download succeeded and deserialisation did not throw, even if
      // _Container came back null.
      _ResultIsGood = error ? false : true;
    }
    
    public List<Category> GetCategories() {
      if(_Container == null) {
        return new List<Category>();
      }
      // Returns the container's own list, so a caller that modifies it changes the controller's
      // data.
      return _Container.CategoryList;
    }

    public bool HasCategories() {
      if(_Container == null) {
        return false;
      }
      return _Container.CategoryList.Count > 0 ? true : false;
    }

    public List<Tile> GetTileList(string pCategoryStr) {
      if(_Container != null) {
        return _Container.GetTileList(pCategoryStr);
      }
      return new List<Tile>();
    }
  }

}
