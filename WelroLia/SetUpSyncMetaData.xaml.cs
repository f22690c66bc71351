/*
 * Collects the sync, workspace and workset folders plus a version choice, checks the sync folder,
 * and saves the result both to the shared globals and to SetUpInfo.txt inside the sync folder. The
 * form starts from the current globals. The three browse buttons fill their boxes with a
 * backslash-terminated folder. The text-change handlers keep Set disabled until all three boxes
 * hold text. On success the owning MainWindow is refreshed and shown before this window closes; on
 * failure this window closes while the owner is still hidden, and the Closed handler then closes
 * the owner too.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using FolderSelect;

namespace WelroLia
{
    /// <summary>
    /// Interaction logic for SetUpSyncMetaData.xaml
    /// </summary>
    public partial class SetUpSyncMetaData : Window
    {
        #region Constructor
        public SetUpSyncMetaData()
        {
            InitializeComponent();
        }
        #endregion

        #region Window_Initialize
        // Initialize Window
        private void Window_Initialized(object sender, EventArgs e)
        {
            // Populate Fields
            this.txtSyncDir.Text = Globals.MyOverallGlobals.defaultSyncDir;
            this.txtWorkSpaceDir.Text = Globals.MyOverallGlobals.WorkSpaceDir;
            this.txtWorkSetDir.Text = Globals.MyOverallGlobals.WorkSetDir;
            //
            // Populate Versions Combobox
            this.cboxVersion.ItemsSource = Globals.MyOverallGlobals.AvailableVersions;
            // Selects the last entry of AvailableVersions. btnSet_Click later reads the version
            // back by this same index, so the combobox and the list must stay in the same order.
            this.cboxVersion.SelectedIndex = Globals.MyOverallGlobals.AvailableVersions.Count() - 1;
        }
        #endregion

        #region Buttons Click
        // Set Syncro Local To Sync Directory
        private void btnSyncDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog folderSelectorDL = new FolderSelectDialog();
            folderSelectorDL.Title = "Select Sync Directory";
            if (folderSelectorDL.ShowDialog(IntPtr.Zero))
            {
                string seldir = folderSelectorDL.FileName;
                // Appends a backslash when the chosen folder lacks one, so the value can later be
                // joined directly with a file name such as SetUpInfo.txt.
                if (seldir.Substring(seldir.Length - 1) == @"\")
                {
                }
                else
                {
                    seldir = seldir + @"\";
                }
                this.txtSyncDir.Text = seldir;
            }
        }

        // Set Syncro NorleLor Local WorkSpace Directory
        private void btnWorkSpaceDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog folderSelectorWS = new FolderSelectDialog();
            folderSelectorWS.Title = "Select SOLRIMEX WorkSpace Directory";
            if (folderSelectorWS.ShowDialog(IntPtr.Zero))
            {
                string seldir = folderSelectorWS.FileName;
                // Same trailing-backslash rule as the sync folder browse.
                if (seldir.Substring(seldir.Length - 1) == @"\")
                {
                }
                else
                {
                    seldir = seldir + @"\";
                }
                this.txtWorkSpaceDir.Text = seldir;
            }
        }

        // Set Syncro NorleLor Local WorkSet Directory
        private void btnWorkSetDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog folderSelectorWSet = new FolderSelectDialog();
            folderSelectorWSet.Title = "Select SOLRIMEX WorkSet Directory";
            if (folderSelectorWSet.ShowDialog(IntPtr.Zero))
            {
                string seldir = folderSelectorWSet.FileName;
                // Same trailing-backslash rule as the sync folder browse.
                if (seldir.Substring(seldir.Length - 1) == @"\")
                {
                }
                else
                {
                    seldir = seldir + @"\";
                }
                this.txtWorkSetDir.Text = seldir;
            }
        }

        // Set Syncro Paths, setup directory paths
        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            // A typed folder ends with a backslash, as the browse buttons' folders do.
            if (!this.txtSyncDir.Text.EndsWith(@"\"))
                this.txtSyncDir.Text += @"\";
            if (!this.txtWorkSpaceDir.Text.EndsWith(@"\"))
                this.txtWorkSpaceDir.Text += @"\";
            if (!this.txtWorkSetDir.Text.EndsWith(@"\"))
                this.txtWorkSetDir.Text += @"\";
            // Validate Sync Directory; a path that can't be expanded fails it as well.
            string fullSyncDir = "";
            try
            {
                fullSyncDir = System.IO.Path.GetFullPath(this.txtSyncDir.Text);
            }
            catch (Exception)
            {
            }
            // Accepts only a path already in absolute, normalized form, compared
            // case-insensitively. C:\Sync\ expands to itself and passes, whereas Sync\ expands to
            // the current directory plus Sync\ and is rejected.
            if (this.txtSyncDir.Text.ToUpper() == fullSyncDir.ToUpper())
            {
                try
                {
                    // CreateDirectory succeeds without change when the folder already exists, so
                    // an existing sync folder passes this step as well.
                    System.IO.Directory.CreateDirectory(this.txtSyncDir.Text);
                }
                catch (Exception)
                {
                    MessageBox.Show("Failed to Save Sync MetaData!, invalid Sync Directory!, Application will now close!");
                    // Closing while the owner is still hidden makes Window_Closed close the owner
                    // too, as the message announces.
                    this.Close();
                    return;
                }
            }
            else
            {
                MessageBox.Show("Failed to Save Sync MetaData!, invalid Sync Directory!, Application will now close!");
                this.Close();
                return;
            }
            // Save Sync Globals
            Globals.MyOverallGlobals.defaultSyncDir = this.txtSyncDir.Text;
            Globals.MyOverallGlobals.WorkSpaceDir = this.txtWorkSpaceDir.Text;
            Globals.MyOverallGlobals.WorkSetDir = this.txtWorkSetDir.Text;
            // Stores the display string of the selected version, not the Version object. The
            // owner's combobox is matched back to a SelectableVersions entry by this string below.
            Globals.MyOverallGlobals.ORDVersion = Globals.MyOverallGlobals.AvailableVersions[this.cboxVersion.SelectedIndex].DisplayVersion;
            
            string[] lines = {
                                "WorkSpaceDir=" + Globals.MyOverallGlobals.WorkSpaceDir,
                                "WorkSetDir=" + Globals.MyOverallGlobals.WorkSetDir,
                                "ORDVersion=" + Globals.MyOverallGlobals.ORDVersion
                             };
            try
            {
                // Failures here are ignored. File.Delete does not throw for a missing file, and
                // WriteAllLines below creates or overwrites the file either way.
                File.Delete(Globals.MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt");
            }
            catch (Exception)
            {
            }
            try
            {
                // Writes three key=value lines in UTF-8, e.g. WorkSpaceDir=C:\WS\. The trailing
                // backslash enforced above places the file inside the sync folder; C:\Sync without
                // it would give C:\SyncSetUpInfo.txt.
                System.IO.File.WriteAllLines(Globals.MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt", lines, System.Text.Encoding.UTF8);
                // Assumes this window was opened with a MainWindow as Owner. The cast and the
                // updates run inside the try, so a failure here lands in the same save-failed
                // branch.
                MainWindow owner = (MainWindow)(this.Owner);
                owner.txtWorkSpaceDir.Text = Globals.MyOverallGlobals.WorkSpaceDir;
                owner.txtWorkSetDir.Text = Globals.MyOverallGlobals.WorkSetDir;
                // savedORDVersion records the version now written to SetUpInfo.txt;
                // UpdateDirectories writes this value back when it rewrites the file.
                Globals.MyOverallGlobals.savedORDVersion = Globals.MyOverallGlobals.ORDVersion;
                try
                {
                    // First throws when no SelectableVersions entry has this display string; the
                    // empty catch then leaves the owner's selection as it was.
                    Version myVersion = Globals.MyOverallGlobals.SelectableVersions.First(x => x.DisplayVersion == Globals.MyOverallGlobals.ORDVersion);
                    owner.cboxVersions.SelectedItem = myVersion;
                }
                catch
                {
                }
                // Showing the owner before closing means its Visibility is no longer Hidden, so
                // Window_Closed leaves it open.
                this.Owner.Show();
                this.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to Save Sync MetaData!, Application will now close!");
                this.Close();
            }
        }
        #endregion

        #region Window_Closed
        // Closing event
        private void Window_Closed(object sender, EventArgs e)
        {
            // btnSet_Click shows the owner only on success. After a failed save, or after closing
            // this window without saving while the owner is hidden, the owner is closed together
            // with this window.
            if (this.Owner.Visibility == System.Windows.Visibility.Hidden)
            {
                this.Owner.Close();
            }
        }
        #endregion


        #region TextChange Events
        // Textbox for SyncDir Changed
        private void txtSyncDir_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Set is enabled only while none of the three boxes is empty. A box holding only
            // spaces still counts as filled.
            if (this.txtWorkSpaceDir.Text.Length > 0 && this.txtSyncDir.Text.Length > 0 && this.txtWorkSetDir.Text.Length > 0)
            {
                this.btnSet.IsEnabled = true;
            }
            else
            {
                this.btnSet.IsEnabled = false;
            }
        }

        // Textbox for WorkSpaceDir Changed
        private void txtWorkSpaceDir_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same rule as the sync-folder handler, repeated because each box raises its own
            // event.
            if (this.txtWorkSpaceDir.Text.Length > 0 && this.txtSyncDir.Text.Length > 0 && this.txtWorkSetDir.Text.Length > 0)
            {
                this.btnSet.IsEnabled = true;
            }
            else
            {
                this.btnSet.IsEnabled = false;
            }
        }

        // Textbox for WorkSetDir Changed
        private void txtWorkSetDir_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same rule as the sync-folder handler, repeated because each box raises its own
            // event.
            if (this.txtWorkSpaceDir.Text.Length > 0 && this.txtSyncDir.Text.Length > 0 && this.txtWorkSetDir.Text.Length > 0)
            {
                this.btnSet.IsEnabled = true;
            }
            else
            {
                this.btnSet.IsEnabled = false;
            }
        }
        #endregion
    }
}
