/*
 * Shows the analytics opt-in page. The embedded GADesc.rtf description fills the rich text box,
 * and on each load the OptIn and OptOut choices are set from MyOverallGlobals.defaultGAOptIn.
 */
namespace CONNECT_Installer_Local.Pages
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;

    public partial class Analytics : Page
    {
        public Analytics()
        {
            this.InitializeComponent();
        }

        private void Page_Initialized(object sender, EventArgs e)
        {
            TextRange textRange = new TextRange(this.rtfGA.Document.ContentStart, this.rtfGA.Document.ContentEnd);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string manifestResourceName = @"CONNECT_Installer_Local.EmbeddedFiles.GADesc.rtf";
            using (Stream s = executingAssembly.GetManifestResourceStream(manifestResourceName))
                textRange.Load(s, DataFormats.Rtf);
        }

        private void Hyperlink_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            Hyperlink hyperlink = (Hyperlink)sender;
            // Opens the link's NavigateUri with the shell's default handler for that address.
            Process.Start(hyperlink.NavigateUri.ToString());
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Both boxes are set in each branch, so exactly one is ticked whatever state the page
            // kept from an earlier visit.
            if (MyOverallGlobals.defaultGAOptIn)
            {
                OptIn.IsChecked = true;
                OptOut.IsChecked = false;
            }
            else
            {
                OptIn.IsChecked = false;
                OptOut.IsChecked = true;
            }
        }
    }
}
