using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CONNECT_Installer_Local.Pages;
using System.Windows.Markup;

namespace CONNECT_Installer_Local
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Set after InitializeComponent, so code run from Window_Initialized, which fires
            // inside InitializeComponent, still sees AppWindow as null.
            AppWindow = this;
        }
        public static MainWindow AppWindow;
        /// <summary>
        /// Page objects are created once and kept in this list, so values typed on a page survive
        /// moving Back and Continue.
        /// </summary>
        public static class MyWindowGlobals
        {
            public static List<Page> PageOrder = new List<Page>();
            public static int curPage = 0; //index on PageOrder list of pages we are looking at
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // Exactly one branch has to fill PageOrder; if runas matches none of them, the list
            // stays empty and the index below throws.
            if (MyOverallGlobals.runas == runasTypes.Install)
            {
                //page order for install is:
                //welcome->agreement->Analytics->InstallDirs->ConfigSetup->Final
                MyWindowGlobals.PageOrder.Add(new Welcome());
                MyWindowGlobals.PageOrder.Add(new Agreement());
                MyWindowGlobals.PageOrder.Add(new Analytics());
                MyWindowGlobals.PageOrder.Add(new InstallDirs());
                MyWindowGlobals.PageOrder.Add(new ConfigSetup());
                MyWindowGlobals.PageOrder.Add(new Final());
            }
            else if (MyOverallGlobals.runas == runasTypes.Update)
            {
                //page order for update is:
                //Update->Final
                MyWindowGlobals.PageOrder.Add(new Update());
                MyWindowGlobals.PageOrder.Add(new Final());
            }
            else if (MyOverallGlobals.runas == runasTypes.Uninstall)
            {
                //page order for uninstall
                //UnInstall -> Final
                MyWindowGlobals.PageOrder.Add(new UnInstall());
                MyWindowGlobals.PageOrder.Add(new Final());
            }

            // Which buttons show is decided from Page.Title, so each page's Title must match these
            // literals exactly.
            PageFrame.Content = MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];


            //figure out which buttons we need for the page;
            // Install mode is: Cancel (Prev), Install (Inst, Update,UnInst)
            // Update mode is: Cancel (Prev), Next, Update (Inst, Update, UnInst)
            // UnInstall mode is: Cancel (Prev), Next, UnInstall (Inst, Update, UnInst)
            if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title == "Welcome")
            {
                //Install mode: Welcome page - Only Cancel button
                btnPrev.Visibility = Visibility.Hidden;
            }
            else if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title == "Update")
            {
                //update mode - Update page = can cancel or run the update

                btnPrev.Visibility = Visibility.Hidden;
                // Final is reached only through the action button, so Continue is hidden on the
                // first page.
                btnNext.Visibility = Visibility.Hidden;
                btnUpdate.Visibility = Visibility.Visible;
            }
            else if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title == "UnInstall")
            {
                //uninstall mode - UnInstall page = can cancel or run the uninstall

                btnPrev.Visibility = Visibility.Hidden;
                btnNext.Visibility = Visibility.Hidden;
                btnUnInstall.Visibility = Visibility.Visible;
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Stops at the last page. For example, with the six install pages, curPage 5 is the
            // limit.
            if (MyWindowGlobals.curPage + 1 <= MyWindowGlobals.PageOrder.Count() - 1)
            {
                MyWindowGlobals.curPage++;
                PageFrame.Content = MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                // exception is the agreement page - they must agree before continuing
                if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title == "Agreement")
                {
                    // IsChecked is a nullable bool, so only a real tick counts as agreement and an
                    // indeterminate box keeps Continue disabled.
                    Pages.Agreement Ag = (Pages.Agreement)MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                    if (Ag.checkBoxAgreement.IsChecked == true)
                        btnNext.IsEnabled = true;
                    else
                        btnNext.IsEnabled = false;
                }
                else  //any other window continue button is on
                    btnNext.IsEnabled = true;

                //show prev button
                if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title != "Welcome")
                    btnPrev.Visibility = Visibility.Visible;

                //on the config setup page we need to show the install button instead of the continue button
                if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title == "ConfigSetup")
                {
                    // From ConfigSetup the next page is Final, so Continue gives way to Install.
                    btnNext.Visibility = Visibility.Hidden;
                    btnInstall.Visibility = Visibility.Visible;
                }
            }
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            // Stops at index 0. In update and uninstall mode Back is hidden on every page, so this
            // only runs in install mode.
            if (MyWindowGlobals.curPage - 1 >= 0)
            {
                MyWindowGlobals.curPage--;
                PageFrame.Content = MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title == "Agreement") //go back to agreement page
                {
                    Pages.Agreement Ag = (Pages.Agreement)MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                    if (Ag.checkBoxAgreement.IsChecked == true)
                        btnNext.IsEnabled = true;
                    else
                        btnNext.IsEnabled = false;
                }
                else  //any other window continue button is on
                    btnNext.IsEnabled = true;

                //hide prev button, if on 1st page
                if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title == "Welcome") //at beginning
                    btnPrev.Visibility = Visibility.Hidden;

                //show prev button
                if (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title != "Welcome")
                    btnPrev.Visibility = Visibility.Visible;

                //off the config setup, update or uninstall pages we need to show the continue button instead of the install/update/uninstall buttons
                if ((MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title != "ConfigSetup") &&
                    (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title != "Update") &&
                    (MyWindowGlobals.PageOrder[MyWindowGlobals.curPage].Title != "UnInstall"))
                {
                    // Leaving ConfigSetup puts Continue back and hides the action buttons that
                    // were swapped in on the way forward.
                    btnNext.Visibility = Visibility.Visible;
                    btnInstall.Visibility = Visibility.Hidden;
                    btnUpdate.Visibility = Visibility.Hidden;
                    btnUnInstall.Visibility = Visibility.Hidden;
                }
            }
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            //make like we are busy
            Mouse.OverrideCursor = Cursors.Wait;

            //we are ok to continue, do the install
            //save any desired defaults
            foreach (Page pg in MyWindowGlobals.PageOrder)
            {
                // A page is found by its Title and then cast, so the Title and the page type must
                // agree or the cast throws.
                if (pg.Title == "Analytics")
                {
                    Analytics An = (Analytics)pg;
                    // Casting a null IsChecked throws, so these checkboxes must stay two-state.
                    MyOverallGlobals.defaultGAOptIn = (bool)An.OptIn.IsChecked;
                }
                if (pg.Title == "InstallDirs")
                {
                    InstallDirs ID = (InstallDirs)pg;
                    MyOverallGlobals.defaultInstallDir = ID.txtInstallDir.Text;
                    MyOverallGlobals.defaultSyncDir = ID.txtSyncDir.Text;
                }
                if (pg.Title == "ConfigSetup")
                {
                    ConfigSetup CS = (ConfigSetup)pg;
                    MyOverallGlobals.defaultWorkSpaceDir = CS.txtWorkSpace.Text;
                    MyOverallGlobals.defaultWorkSetDir = CS.txtWorkSet.Text;
                    MyOverallGlobals.defaultDefineCustom = (bool)CS.checkBox_Custom.IsChecked;
                    MyOverallGlobals.defaultCustomDir = CS.txtCustomDir.Text;
                    MyOverallGlobals.defaultDefineOrg = (bool)CS.checkBox_Org.IsChecked;
                    MyOverallGlobals.defaultOrgDir = CS.txtOrgDir.Text;
                }
            }

            //go do the install
            Methods.install();

           //show the results page
            if (MyWindowGlobals.curPage + 1 <= MyWindowGlobals.PageOrder.Count() - 1)
            {
                // Final is the last page. Hiding every button leaves the window with nothing more
                // to run.
                MyWindowGlobals.curPage++;
                PageFrame.Content = MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                btnPrev.Visibility = Visibility.Hidden;
                btnNext.Visibility = Visibility.Hidden;
                btnInstall.Visibility = Visibility.Hidden;
                Pages.Final FN = (Pages.Final)MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                // Shows MyOverallGlobals.strResults as it stands after the call.
                FN.textResult.Text = MyOverallGlobals.strResults;
            }

            //done busy
            Mouse.OverrideCursor = null;

        }
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            //make like we are busy
            Mouse.OverrideCursor = Cursors.Wait;

            //nothing to config, so just go update
            Methods.update();

            if (MyWindowGlobals.curPage + 1 <= MyWindowGlobals.PageOrder.Count() - 1)
            {
                MyWindowGlobals.curPage++;
                PageFrame.Content = MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                btnPrev.Visibility = Visibility.Hidden;
                btnNext.Visibility = Visibility.Hidden;
                btnInstall.Visibility = Visibility.Hidden;
                btnUnInstall.Visibility = Visibility.Hidden;
                btnUpdate.Visibility = Visibility.Hidden;
                Pages.Final FN = (Pages.Final)MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                FN.textResult.Text = MyOverallGlobals.strResults;
            }

            //done busy
            Mouse.OverrideCursor = null;

        }
        private void btnUnInstall_Click(object sender, RoutedEventArgs e)
        {
            //make like we are busy
            Mouse.OverrideCursor = Cursors.Wait;

            //save any desired defaults
            foreach (Page pg in MyWindowGlobals.PageOrder)
            {
                if (pg.Title == "UnInstall")
                {
                    UnInstall UI = (UnInstall)pg;
                    // Copied before uninstall runs, and a null IsChecked throws here as well.
                    MyOverallGlobals.defaultPurgeSync = (bool)UI.checkBoxPurge.IsChecked;
                    MyOverallGlobals.defaultRemovecfg = (bool)UI.checkBoxRemovecfg.IsChecked;
                }
            }

            //go uninstall
            Methods.uninstall();

            if (MyWindowGlobals.curPage + 1 <= MyWindowGlobals.PageOrder.Count() - 1)
            {
                MyWindowGlobals.curPage++;
                PageFrame.Content = MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                btnPrev.Visibility = Visibility.Hidden;
                btnNext.Visibility = Visibility.Hidden;
                btnInstall.Visibility = Visibility.Hidden;
                btnUnInstall.Visibility = Visibility.Hidden;
                Pages.Final FN = (Pages.Final)MyWindowGlobals.PageOrder[MyWindowGlobals.curPage];
                FN.textResult.Text = MyOverallGlobals.strResults;
            }

            //done busy
            Mouse.OverrideCursor = null;

        }
    }
}
