using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WelroLia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        // The open main window; Methods and SetUpSyncMetaData reach its controls through it.
        public static MainWindow mw;

        public MainWindow()
        {
            InitializeComponent();
            mw = this;
            Globals.MyOverallGlobals.SelectableVersions = new ObservableCollection<Version>(Globals.MyOverallGlobals.AvailableVersions);
            showSetUpInfo();
        }

        // Shows the folders and the versions, with the saved version chosen.
        private void showSetUpInfo()
        {
            txtWorkSpaceDir.Text = Globals.MyOverallGlobals.WorkSpaceDir;
            txtWorkSetDir.Text = Globals.MyOverallGlobals.WorkSetDir;
            cboxVersions.ItemsSource = Globals.MyOverallGlobals.SelectableVersions;
            cboxVersions.SelectedItem = Globals.MyOverallGlobals.SelectableVersions.FirstOrDefault(x => x.DisplayVersion == Globals.MyOverallGlobals.ORDVersion);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Setup shows this window again when it is saved, and closes it when it is not.
            if (Globals.MyOverallGlobals.showSetup)
            {
                SetUpSyncMetaData setup = new SetUpSyncMetaData();
                setup.Owner = this;
                this.Hide();
                setup.Show();
            }
        }

        // The application shuts down only when asked to (see App), so closing this window asks.
        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        // The chosen version is written to SetUpInfo.txt and applied to the files by the next sync.
        private void cboxVersions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Version selected = cboxVersions.SelectedItem as Version;
            if (selected != null)
                Globals.MyOverallGlobals.ORDVersion = selected.DisplayVersion;
        }
    }
}
