using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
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
            dgLocalChanges.ItemsSource = Globals.MyOverallGlobals.colLocalChanges;
            dgFTPChanges.ItemsSource = Globals.MyOverallGlobals.colFTPChanges;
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

        private void setButtons(bool enabled)
        {
            btnSync.IsEnabled = enabled;
            btnPreview.IsEnabled = enabled;
            btnReset.IsEnabled = enabled;
            btnTemplate.IsEnabled = enabled;
            btnUpdateDirs.IsEnabled = enabled;
            cboxVersions.IsEnabled = enabled;
        }

        // Runs a job on a BackgroundWorker whose reports fill the progress bar and the status; the
        // bar stays indeterminate until the job sets its range. done gets whether the job worked;
        // a job that throws shows its error instead.
        private void runJob(Func<BackgroundWorker, bool> job, Action<bool> done)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += (s, e) => e.Result = job(worker);
            worker.ProgressChanged += (s, e) =>
            {
                progressBar1.Value = e.ProgressPercentage;
                txtStatus.Text = (string)e.UserState;
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                progressBar1.IsIndeterminate = false;
                progressBar1.Value = 0;
                showSetUpInfo();
                setButtons(true);
                if (e.Error != null)
                    txtStatus.Text = e.Error.Message;
                else
                    done((bool)e.Result);
            };
            setButtons(false);
            progressBar1.IsIndeterminate = true;
            worker.RunWorkerAsync();
        }

        // The first sync downloads the standards; later ones revert local changes and apply the server's.
        private void btnSync_Click(object sender, RoutedEventArgs e)
        {
            if (!Methods.checkforInitialDownload())
            {
                runJob(worker => Methods.runintialDownload(worker), worked => txtStatus.Text = Globals.MyOverallGlobals.workerResult);
            }
            else
            {
                runJob(worker => Methods.runSync(worker), worked => txtStatus.Text = worked
                    ? "Synchronized Standards successfully"
                    : "Synchronizing Standards did not fully succeed, see " + Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt for details");
            }
        }

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            runJob(worker => Methods.refreshPreview("Preview: ", worker), worked => txtStatus.Text = Globals.MyOverallGlobals.workerResult);
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            txtStatus.Text = Methods.resetstandards();
        }

        private void btnTemplate_Click(object sender, RoutedEventArgs e)
        {
            txtStatus.Text = Methods.setupTemplateWorkSet()
                ? "Copied the template WorkSet into " + Globals.MyOverallGlobals.WorkSetDir
                : "Failed to set up the template WorkSet";
        }

        // The window may change the folders.
        private void btnUpdateDirs_Click(object sender, RoutedEventArgs e)
        {
            UpdateDirectories updateDirectories = new UpdateDirectories();
            updateDirectories.Owner = this;
            updateDirectories.ShowDialog();
            showSetUpInfo();
        }
    }
}
