/*
 * Keeps the purge and remove-config uninstall choices in step with MyOverallGlobals. Load copies
 * the stored flags into the check boxes, and each Checked or Unchecked handler writes the new
 * state back.
 */
namespace CONNECT_Installer_Local.Pages
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class UnInstall : Page
    {
        public UnInstall()
        {
            this.InitializeComponent();
        }

        private void Page_Initialized(object sender, EventArgs e)
        {
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Assigning IsChecked raises Checked or Unchecked only when the value changes. Those
            // handlers store that same value, so loading leaves the flags as they were.
            checkBoxPurge.IsChecked = MyOverallGlobals.defaultPurgeSync;
            checkBoxRemovecfg.IsChecked = MyOverallGlobals.defaultRemovecfg;
        }

        private void checkBoxPurge_Checked(object sender, RoutedEventArgs e)
        {
            MyOverallGlobals.defaultPurgeSync = true;
        }

        private void checkBoxPurge_Unchecked(object sender, RoutedEventArgs e)
        {
            MyOverallGlobals.defaultPurgeSync = false;
        }

        private void checkBoxRemovecfg_Checked(object sender, RoutedEventArgs e)
        {
            MyOverallGlobals.defaultRemovecfg = true;
        }

        private void checkBoxRemovecfg_Unchecked(object sender, RoutedEventArgs e)
        {
            MyOverallGlobals.defaultRemovecfg = false;
        }
    }
}
