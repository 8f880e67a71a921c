using System;
using System.ComponentModel;
using System.Collections.Generic;
using XLabs.Platform.Device;

namespace Dementia {
  /// <summary>
  /// This is the view model that backs the editing of a moment object including deletion
  /// </summary>
  public class MomentEditViewModel : INotifyPropertyChanged {
    public Moment _Item;
    public string _OldDescription = string.Empty;
    public List<Moment> _GroupList;
    public bool _IsHeader = false;
    public string _HeaderText;
    public DateTime _HeaderDate;
    public bool _IsDirty;

    // action isn't great, but couldn't come up with a better way of doing it--all other ways require knowing complex things about the view hierarchy
    Action<MomentEditViewModel> _DeleteAction; 

    /// <summary>
    /// A constructor that wraps a moment for editing. This is typically used when create a new moment as well as for editing an existing one.
    /// </summary>
    /// <param name="pItem"></param> The moment being edited. It can be null if creating a new moment.
    /// <param name="pList"></param> The grouplist of the moment associated with it. This is going to be null if we are creating a new moment.
    /// <param name="pAction"></param> The delegate to be called when we delete the moment
    public MomentEditViewModel( Moment pItem, List<Moment> pList, Action<MomentEditViewModel> pAction = null ) {

      _GroupList = pList;
      _DeleteAction = pAction;
      _HeaderText = null;
      // DateTime.MinValue stands for no header date until SetHeaderDate is called.
      _HeaderDate = DateTime.MinValue;

      // With a null moment, _Item stays null and _OldDescription stays the empty string.
      if ( pItem != null ) {
        _Item = pItem;
        // Keeps the description as it was when wrapped, since edits change the moment itself.
        _OldDescription = pItem.Description;
      }
    }

    /// <summary>
    /// A constructor that wraps a moment header object.
    /// </summary>
    /// <param name="pHeaderText"></param> The header string
    /// <param name="pHeaderDate"></param> The date backing the header
    public MomentEditViewModel( String pHeaderText, DateTime pHeaderDate ) : this( (Moment)null, null ) {

      // This constructor chains with a null moment, list and callback, so a header has no _Item
      // and Delete does nothing for it.
      _IsHeader = true;
      SetHeaderText( pHeaderText );
      SetHeaderDate( ModelData.ClearTimeDate( pHeaderDate ) );
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged( string propertyName ) {
      if ( null != PropertyChanged ) {
        PropertyChanged.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
      }
    }

    public event EventHandler<EventArgs> OnDeleteItem;

    public String _TextProperty { get; set; }
    public DateTime _DateProperty { get; set; }

    /// <summary>
    /// Call the callback to do the work of deleting the moment
    /// </summary>
    public void Delete() {

      // Without a supplied callback, deletion is silently skipped.
      if ( _DeleteAction != null ) {

        _DeleteAction( this );
      }
    }

    public void SetHeaderText( String pStr ) {
      _HeaderText = pStr;
      // Setting _TextProperty directly raises no notification; go through this method.
      _TextProperty = pStr;
      // The name must match the property exactly or bound views will not refresh.
      OnPropertyChanged( "_TextProperty" );
    }

    public void SetHeaderDate( DateTime pDate ) {
      _HeaderDate = pDate;
      _DateProperty = pDate;
      OnPropertyChanged( "_DateProperty" );
    }
  }
}
