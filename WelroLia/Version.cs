using System;
using System.ComponentModel;


namespace WelroLia
{
    /// <summary>
    /// Pairs the text shown to the user with a number. SetUpSyncMetaData displays and looks up
    /// versions by DisplayVersion only, so instances with equal text are treated as the same
    /// version there.
    /// </summary>
    public class Version : INotifyPropertyChanged
    {
        #region Member Variables
        // Local storage of the version.
        private string displayversion;
        /// <summary>
        /// Stored as a double, so 1.10 and 1.1 are the same number.
        /// </summary>
        private double versionnum;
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
        public Version()
        { }

        /// <summary>
        /// Assigns the fields directly, so construction raises no PropertyChanged.
        /// </summary>
        public Version(string DISPLAYVERSION, double VERSIONNUM)
        {
            this.displayversion = DISPLAYVERSION;
            this.versionnum = VERSIONNUM;
        }
        #endregion
        #endregion

        #region Properties
        public string DisplayVersion
        {
            get
            {
                return displayversion;
            }
            set
            {
                displayversion = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DisplayVersion"));
            }
        }

        public double VersionNum
        {
            get
            {
                return versionnum;
            }
            set
            {
                versionnum = value;
                OnPropertyChanged(new PropertyChangedEventArgs("VersionNum"));
            }
        }

        #endregion

        #region OnPropertyChanged Method
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
