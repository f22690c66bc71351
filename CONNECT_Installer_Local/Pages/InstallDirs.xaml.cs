/*
 * Lets the user set the install folder and the folder for sync metadata. Both text boxes start
 * from MyOverallGlobals defaults on each load. Each Browse button swaps in a folder chosen through
 * FolderSelectDialog, made to end with a backslash.
 */
namespace CONNECT_Installer_Local.Pages
{
    using FolderSelect;
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;

    public partial class InstallDirs : Page
    {
        public InstallDirs()
        {
            this.InitializeComponent();
        }

        private void Page_Initialized(object sender, EventArgs e)
        {
            // Finds the position in VersionList whose DisplayVersion equals defaultORDVersion;
            // FindIndex yields -1 when no entry matches.
            int foundIndex = MyOverallGlobals.VersionList.FindIndex(x => x.DisplayVersion == MyOverallGlobals.defaultORDVersion);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every load, so returning to this page resets both boxes to the defaults and
            // drops paths picked earlier.
            txtInstallDir.Text = MyOverallGlobals.defaultInstallDir;
            txtSyncDir.Text = MyOverallGlobals.defaultSyncDir;
        }

        private void btnInstallDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog fsd = new FolderSelectDialog();
            fsd.Title = "Select install Directory";
            if (fsd.ShowDialog(IntPtr.Zero))
            {
                string tempStr = fsd.FileName;
                // Appends a backslash only when one is missing; for example, C:\Apps becomes
                // C:\Apps\.
                if (tempStr.Substring(tempStr.Length - 1) == @"\")
                {
                    //DO Nothing
                }
                else
                {
                    tempStr = tempStr + @"\";
                }
                txtInstallDir.Text = tempStr;
            }
        }

        private void btnSyncDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog fsd = new FolderSelectDialog();
            fsd.Title = "Select location to store Sync MetaData";
            if (fsd.ShowDialog(IntPtr.Zero))
            {
                string tempStr = fsd.FileName;
                if (tempStr.Substring(tempStr.Length - 1) == @"\")
                {
                    //DO Nothing
                }
                else
                {
                    tempStr = tempStr + @"\";
                }
                txtSyncDir.Text = tempStr;
            }
        }
    }
}
