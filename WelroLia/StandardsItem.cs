/*
 * Holds one bindable record that pairs an item's previous and current size, date and version with
 * its change type, item type, paths, name, a revert-issues text and a selection flag. Values come
 * in either through the empty constructor and later assignments, or through the constructor that
 * sets every field at once. Each property setter stores its value and then raises PropertyChanged
 * with that property's own name through OnPropertyChanged, so bound controls refresh. No setter
 * checks its value or compares it with the old one.
 */
using System;
using System.ComponentModel;


namespace WelroLia
{
    public class StandardsItem : INotifyPropertyChanged
    {
        #region Member Variables
        // Local storage of the file name.
        private ChangeTypes changetype;
        private ItemTypes itemtype;
        private string fullpath;
        private string relativepath;
        private string itemname;
        /// <summary>
        /// Sizes are held as strings, so their formatting is up to the caller and this class does
        /// no size arithmetic.
        /// </summary>
        private string prevsize;
        /// <summary>
        /// DateTime is a value type, so an item built with the empty constructor holds
        /// DateTime.MinValue here until a value is assigned.
        /// </summary>
        private System.DateTime prevdate;
        private string cursize;
        private System.DateTime curdate;
        private string revertissues;
        /// <summary>
        /// Version resolves to WelroLia.Version, not System.Version. Types in the enclosing
        /// namespace take precedence over those imported by using System.
        /// </summary>
        private Version prevversion;
        private Version curversion;
        // Local storage of the item selected state.
        private bool selected;
        #endregion

        #region Events
        // This event fires when a property for the current instance changes. Instances of
        // this class are bound to UI elements, so those UI elements must refresh when the
        // properties change.
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constructors
        #region Default Constructor
        // Default constructor.
        public StandardsItem()
        { }
        #endregion
        #region Custom Constructors
        /// <summary>
        /// Assigns the fields directly rather than through the properties, so no PropertyChanged is
        /// raised during construction.
        /// </summary>
        public StandardsItem(ChangeTypes CHANGETYPE, ItemTypes ITEMTYPE, string FULLPATH, string RELATIVEPATH, string ITEMNAME, string PREVSIZE, DateTime PREVDATE, string CURSIZE, DateTime CURDATE, string REVERTISSUES, Version PREVVERSION, Version CURVERSION, bool SELECTED)
        {
            this.changetype = CHANGETYPE;
            this.itemtype = ITEMTYPE;
            this.fullpath = FULLPATH;
            this.relativepath = RELATIVEPATH;
            this.itemname = ITEMNAME;
            this.prevsize = PREVSIZE;
            this.prevdate = PREVDATE;
            this.cursize = CURSIZE;
            this.curdate = CURDATE;
            this.revertissues = REVERTISSUES;
            this.prevversion = PREVVERSION;
            this.curversion = CURVERSION;
            this.selected = SELECTED;
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Each setter below raises PropertyChanged even when the new value equals the stored one,
        /// so every assignment notifies listeners.
        /// </summary>
        public ChangeTypes ChangeType
        {
            get
            {
                return changetype;
            }
            set
            {
                changetype = value;
                // The name string must match the property name exactly, or WPF bindings on this
                // property will not update. Renaming a property means renaming this string too.
                OnPropertyChanged(new PropertyChangedEventArgs("ChangeType"));
            }
        }

        public ItemTypes ItemType
        {
            get
            {
                return itemtype;
            }
            set
            {
                itemtype = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ItemType"));
            }
        }
        public string FullPath
        {
            get
            {
                return fullpath;
            }
            set
            {
                fullpath = value;
                OnPropertyChanged(new PropertyChangedEventArgs("FullPath"));
            }
        }

        public string RelativePath
        {
            get
            {
                return relativepath;
            }
            set
            {
                relativepath = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RelativePath"));
            }
        }

        public string ItemName
        {
            get
            {
                return itemname;
            }
            set
            {
                itemname = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ItemName"));
            }
        }

        public string PrevSize
        {
            get
            {
                return prevsize;
            }
            set
            {
                prevsize = value;
                OnPropertyChanged(new PropertyChangedEventArgs("PrevSize"));
            }
        }

        public DateTime PrevDate
        {
            get
            {
                return prevdate;
            }
            set
            {
                prevdate = value;
                OnPropertyChanged(new PropertyChangedEventArgs("PrevDate"));
            }
        }

        public string CurSize
        {
            get
            {
                return cursize;
            }
            set
            {
                cursize = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CurSize"));
            }
        }

        public DateTime CurDate
        {
            get
            {
                return curdate;
            }
            set
            {
                curdate = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CurDate"));
            }
        }

        public string RevertIssues
        {
            get
            {
                return revertissues;
            }
            set
            {
                revertissues = value;
                OnPropertyChanged(new PropertyChangedEventArgs("RevertIssues"));
            }
        }

        public Version PrevVersion
        {
            get
            {
                return prevversion;
            }
            set
            {
                prevversion = value;
                OnPropertyChanged(new PropertyChangedEventArgs("PrevVersion"));
            }
        }

        public Version CurVersion
        {
            get
            {
                return curversion;
            }
            set
            {
                curversion = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CurVersion"));
            }
        }

        /// <summary>
        /// Like the other setters, a two-way binding that writes here raises PropertyChanged, which
        /// updates any other control bound to Selected on the same item.
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }

            set
            {
                selected = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Selected"));
            }
        }
        #endregion

        #region OnPropertyChanged Method
        /// <summary>
        /// Public, so outside code can raise a notification for any name as well. In WPF, a
        /// PropertyChangedEventArgs with a null or empty name signals that all properties changed.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // PropertyChanged is null while nothing has subscribed, so the check avoids a
            // NullReferenceException on items that are not yet bound.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
