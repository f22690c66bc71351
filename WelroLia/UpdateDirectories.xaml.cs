/*
 * Lets the user move the workspace and workset folders after setup and saves the move.
 * btnChange_Click sends an optional analytics hit and writes SetUpInfo.txt with the new folders.
 * It then rewrites FileSyncMetaData.txt so every occurrence of the old workspace path becomes the
 * new one. The shared globals change only after both files are written, and if the metadata step
 * fails, SetUpInfo.txt is rewritten from the unchanged globals. Each outcome goes into the shared
 * log list, which is written to SyncLog.txt in the sync folder before the message box appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using FolderSelect;
using GA;

namespace WelroLia
{
    /// <summary>
    /// Interaction logic for UpdateDirectories.xaml
    /// </summary>
    public partial class UpdateDirectories : Window
    {
        #region Constructor
        public UpdateDirectories()
        {
            InitializeComponent();
        }
        #endregion

        #region Load Events
        private void Window_Initialized(object sender, EventArgs e)
        {
            this.txtWorkSpaceDir.Text = Globals.MyOverallGlobals.WorkSpaceDir;
            this.txtWorkSetDir.Text = Globals.MyOverallGlobals.WorkSetDir;
        }
        #endregion

        // Set Syncro Local WorkSpace Directory
        private void btnWorkSpaceDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog folderSelectorWS = new FolderSelectDialog();
            folderSelectorWS.Title = "Select NorleLor Workspace Directory";
            // Opens the dialog at the folder currently in the box, so browsing starts from the
            // existing setting.
            folderSelectorWS.InitialDirectory = this.txtWorkSpaceDir.Text;
            if (folderSelectorWS.ShowDialog(IntPtr.Zero))
            {
                string seldir = folderSelectorWS.FileName;
                // Adds a missing trailing backslash, so the box holds the same
                // backslash-terminated form that btnChange_Click writes to SetUpInfo.txt.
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

        private void btnWorkSetDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog folderSelectorWSet = new FolderSelectDialog();
            folderSelectorWSet.Title = "Select WorkSets Directory";
            folderSelectorWSet.InitialDirectory = this.txtWorkSetDir.Text;
            if (folderSelectorWSet.ShowDialog(IntPtr.Zero))
            {
                string seldir = folderSelectorWSet.FileName;
                // Same trailing-backslash rule as the workspace browse.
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

        private void btnChange_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The analytics hit is best-effort. The empty catch swallows any error, and the
                // task from PostAsync is not awaited, so the handler goes on without waiting for
                // the request.
                bool sendAnalytics = GAMethods.sendAnalyticsCheck();
                if (sendAnalytics)
                {
                    HttpContent myContent = GAMethods.getHTTPvalue(Globals.MyOverallGlobals.googleVersion, Globals.MyOverallGlobals.googleTrackingID, Globals.MyOverallGlobals.googleT, Globals.MyOverallGlobals.googleAppStandard, Globals.MyOverallGlobals.AppName, Globals.MyOverallGlobals.AppVersion, "UpdateDirectories");
                    Globals.MyOverallGlobals.client.PostAsync("https://www.google-analytics.com/collect", myContent).ConfigureAwait(false);
                }
            }
            catch
            { }
            Methods.GetLog();
            // Lines added to logFile from here on are written to SyncLog.txt on every exit path
            // below.
            Globals.MyOverallGlobals.logFile.Add("***Updating WorkSpaceDir/WorkSetDir...");
            // A typed folder ends with a backslash, as the browse buttons' folders do.
            if (!this.txtWorkSpaceDir.Text.EndsWith(@"\"))
                this.txtWorkSpaceDir.Text += @"\";
            if (!this.txtWorkSetDir.Text.EndsWith(@"\"))
                this.txtWorkSetDir.Text += @"\";
            string[] lines = {
                                "WorkSpaceDir=" + this.txtWorkSpaceDir.Text,
                                "WorkSetDir=" + this.txtWorkSetDir.Text,
                                "ORDVersion=" + Globals.MyOverallGlobals.savedORDVersion
                             };
            try
            {
                // File.Delete does not throw for a missing file, and other errors are swallowed.
                // WriteAllLines below creates or overwrites the file either way.
                File.Delete(Globals.MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt");
            }
            catch (Exception)
            {
            }
            try
            {
                File.WriteAllLines(Globals.MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt", lines, System.Text.Encoding.UTF8);
                Globals.MyOverallGlobals.logFile.Add("Updated SetUpInfo.txt with new WorkSpaceDir/WorkSetDir");
            }
            catch (Exception)
            {
                // This first write fails before anything else has changed, so only the log is
                // written and the method returns with the globals untouched.
                Globals.MyOverallGlobals.logFile.Add("Failed to Update SetUpInfo.txt with new WorSpaceDir/WorkSetDir, Update to WorkSpaceDir/WorkSetDir Aborted!");
                Globals.MyOverallGlobals.logFile.Add("***Failed to Update Directories!");
                try
                {
                    // A StreamWriter given only a path overwrites SyncLog.txt, so the file holds
                    // the full logFile list as of this point.
                    using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"))
                    {
                        foreach (string line in Globals.MyOverallGlobals.logFile)
                            writer.WriteLine(line);
                    }
                }
                catch { }
                MessageBox.Show("Update Directories Failed!, Check Log File for details");
                return;
            }
            string newWorkSpace = this.txtWorkSpaceDir.Text;
            // Captured from the globals before they are updated at the end, so it still names the
            // folder the metadata currently refers to.
            string oldWorkSpace = Globals.MyOverallGlobals.WorkSpaceDir;
            try
            { 
                // ReadAllLines throws if FileSyncMetaData.txt is missing or unreadable. That goes
                // to the outer catch, which reverts SetUpInfo.txt.
                string[] workSpaceFiles = System.IO.File.ReadAllLines(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt");
                List<string> fileList = new List<string>(workSpaceFiles);
                for (int j = 0; j <= fileList.Count() - 1; j++)
                {
                    // Ordinal, case-sensitive replacement of every occurrence anywhere in the
                    // line. With old C:\WS\ and new D:\Proj\, C:\WS\a\b.txt becomes
                    // D:\Proj\a\b.txt, while c:\ws\a.txt is left as is. Only workspace paths are
                    // rewritten; WorkSetDir takes no part.
                    fileList[j] = fileList[j].Replace(oldWorkSpace, newWorkSpace);
                }
                try
                {
                    // Rewrites the whole metadata file from the updated list; StreamWriter(path)
                    // replaces the previous contents.
                    using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "FileSyncMetaData.txt"))
                    {
                        foreach (string writeItem in fileList)
                        {
                            writer.WriteLine(writeItem);
                        }
                        Globals.MyOverallGlobals.logFile.Add("Updated FileSyncMetaData for new WorkSpaceDir");
                    }
                }
                catch
                {
                    Globals.MyOverallGlobals.logFile.Add("Failed to Update FileSyncMetaData for new WorkSpaceDir, Update to WorkSpaceDir/WorkSetDir Aborted!");
                    // The globals still hold the previous folders at this point, so lines rebuilt
                    // from them restore SetUpInfo.txt to its state before this click.
                    string[] oldlines = {
                                            "WorkSpaceDir=" + Globals.MyOverallGlobals.WorkSpaceDir,
                                            "WorkSetDir=" + Globals.MyOverallGlobals.WorkSetDir,
                                            "ORDVersion=" + Globals.MyOverallGlobals.savedORDVersion
                                        };
                    try
                    {
                        File.Delete(Globals.MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt");
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        File.WriteAllLines(Globals.MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt", oldlines, System.Text.Encoding.UTF8);
                        Globals.MyOverallGlobals.logFile.Add("Reverted SetUpInfo.txt");
                    }
                    catch { }
                    Globals.MyOverallGlobals.logFile.Add("***Failed to Update Directories!");
                    try
                    {
                        using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"))
                        {
                            foreach (string line in Globals.MyOverallGlobals.logFile)
                                writer.WriteLine(line);
                        }
                    }
                    catch { }
                    MessageBox.Show("Update Directories Failed!, Check Log File for details");
                    return;
                }
            }
            catch (Exception)
            {
                // Same revert as the inner catch, for failures while reading the file or rewriting
                // its lines in memory.
                Globals.MyOverallGlobals.logFile.Add("Failed to Update FileSyncMetaData for new WorkSpaceDir, Update to WorkSpaceDir/WorkSetDir Aborted!");
                string[] oldlines = {
                                            "WorkSpaceDir=" + Globals.MyOverallGlobals.WorkSpaceDir,
                                            "WorkSetDir=" + Globals.MyOverallGlobals.WorkSetDir,
                                            "ORDVersion=" + Globals.MyOverallGlobals.savedORDVersion
                                        };
                try
                {
                    File.Delete(Globals.MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt");
                }
                catch (Exception)
                {
                }
                try
                {
                    File.WriteAllLines(Globals.MyOverallGlobals.defaultSyncDir + "SetUpInfo.txt", oldlines, System.Text.Encoding.UTF8);
                    Globals.MyOverallGlobals.logFile.Add("Reverted SetUpInfo.txt");
                }
                catch { }
                Globals.MyOverallGlobals.logFile.Add("***Failed to Update Directories!");
                try
                {
                    using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"))
                    {
                        foreach (string line in Globals.MyOverallGlobals.logFile)
                            writer.WriteLine(line);
                    }
                }
                catch { }
                MessageBox.Show("Update Directories Failed!, Check Log File for details");
                return;
            }
            // Reached only when both files were written, so the globals now match SetUpInfo.txt.
            // Both text box values already end with a backslash here.
            Globals.MyOverallGlobals.WorkSpaceDir = this.txtWorkSpaceDir.Text;
            Globals.MyOverallGlobals.WorkSetDir = this.txtWorkSetDir.Text;
            Globals.MyOverallGlobals.logFile.Add("***Updated Directories Successfully!");
            try
            {
                // Overwrites SyncLog.txt with the whole log list, including the success line just
                // added.
                using (TextWriter writer = new StreamWriter(Globals.MyOverallGlobals.defaultSyncDir + "SyncLog.txt"))
                {
                    foreach (string line in Globals.MyOverallGlobals.logFile)
                        writer.WriteLine(line);
                }
            }
            catch { }
            MessageBox.Show("Updated Directories Successfully!");
            this.Close();
        }

        /// <summary>
        /// Closes without writing anything, so the globals and the files stay as they were.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
