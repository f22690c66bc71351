/*
 * Lets the user pick configuration folders. On load, the text boxes and the Custom and Org check
 * boxes take their defaults from MyOverallGlobals. Each Browse button replaces one text box with a
 * chosen folder, and the Org check box shows or hides gridOrg. Every folder picked through a
 * dialog is stored with a trailing backslash.
 */
namespace CONNECT_Installer_Local.Pages
{
    using FolderSelect;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class ConfigSetup : Page
    {
        public ConfigSetup()
        {
            this.InitializeComponent();
        }

        private void Page_Initialized(object sender, EventArgs e)
        {

        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Check boxes are only ever ticked here, never cleared. A box the user ticked
            // therefore stays ticked on a later visit, even when its default is false.
            if (MyOverallGlobals.defaultDefineCustom)
                checkBox_Custom.IsChecked = true;
            txtCustomDir.Text = MyOverallGlobals.defaultCustomDir;

            if (MyOverallGlobals.defaultDefineOrg)
                checkBox_Org.IsChecked = true;
            txtOrgDir.Text = MyOverallGlobals.defaultOrgDir;

            txtWorkSpace.Text = MyOverallGlobals.defaultWorkSpaceDir;

            txtWorkSet.Text = MyOverallGlobals.defaultWorkSetDir;
        }

        private void checkBox_Custom_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void checkBox_Custom_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void btnCustomDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog fsd = new FolderSelectDialog();
            fsd.Title = "Select Custom Configuration Directory";
            // The dialog opens with no owner window; cancelling it leaves the text box unchanged.
            if (fsd.ShowDialog(IntPtr.Zero))
            {
                string tempStr = fsd.FileName;
                // Adds a backslash only when one is missing: C:\Work becomes C:\Work\, while a
                // drive root such as D:\ is kept as it is.
                if (tempStr.Substring(tempStr.Length - 1) == @"\")
                {
                    //DO Nothing
                }
                else
                {
                    tempStr = tempStr + @"\";
                }
                txtCustomDir.Text = tempStr;
            }
        }

        /// <summary>
        /// Fills txtWorkSpace the same way, so once a folder is chosen the shown path ends in a
        /// backslash.
        /// </summary>
        private void btnWorkSpace_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog fsd = new FolderSelectDialog();
            fsd.Title = "Select SOLRIMEX Workspace Directory";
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
                txtWorkSpace.Text = tempStr;
            }
        }

        /// <summary>
        /// Fills txtWorkSet the same way; a cancelled dialog keeps the default that was set on
        /// load.
        /// </summary>
        private void btnWorkSet_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog fsd = new FolderSelectDialog();
            fsd.Title = "Select SOLRIMEX WorkSets Directory";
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
                txtWorkSet.Text = tempStr;
            }
        }

        private void btnOrgDir_Click(object sender, RoutedEventArgs e)
        {
            FolderSelectDialog fsd = new FolderSelectDialog();
            fsd.Title = "Select Organization Directory";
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
                txtOrgDir.Text = tempStr;
            }
        }

        private void checkBox_Org_Checked(object sender, RoutedEventArgs e)
        {
            // Also runs when Page_Loaded ticks the box from defaultDefineOrg, so the org folder
            // section appears without a click.
            gridOrg.Visibility = Visibility.Visible;
        }

        private void checkBox_Org_Unchecked(object sender, RoutedEventArgs e)
        {
            gridOrg.Visibility = Visibility.Collapsed;
        }
    }
}
