/*
 * Shows the license agreement page. The embedded Agreement.rtf is loaded into the rich text box,
 * and each hyperlink in it is wired to open its address. The agreement check box decides whether
 * the main window's Next button is enabled. A default from MyOverallGlobals can tick the box when
 * the page loads.
 */
namespace CONNECT_Installer_Local.Pages
{
    using CONNECT_Installer_Local.Properties;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Navigation;

    public partial class Agreement : Page
    {
        public Agreement()
        {
            this.InitializeComponent();
        }

        private void Page_Initialized(object sender, EventArgs e)
        {
            // The range spans the whole document, so Load replaces any existing content with the
            // RTF resource rather than adding to it.
            TextRange textRange = new TextRange(this.rtfAgreement.Document.ContentStart, this.rtfAgreement.Document.ContentEnd);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string manifestResourceName = @"CONNECT_Installer_Local.EmbeddedFiles.Agreement.rtf";
            using (Stream s = executingAssembly.GetManifestResourceStream(manifestResourceName))
                textRange.Load(s, DataFormats.Rtf);
            FlowDocument doc = rtfAgreement.Document;
            // Walks every context position of the loaded document. A position whose next symbol is
            // an element end lies inside that element, so each Hyperlink is met once, at its
            // closing edge, and gets one handler.
            for (TextPointer pointer = doc.ContentStart; pointer != null && pointer.CompareTo(doc.ContentEnd) <= 0; pointer = pointer.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (pointer.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementEnd)
                {
                    if (pointer.Parent is Hyperlink)
                        (pointer.Parent as Hyperlink).RequestNavigate += new RequestNavigateEventHandler(this.HandleRequestNavigate);
                }
            }
        }
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting this to true raises Checked, which turns on the Next button. It only ever
            // ticks the box, so a tick survives going Back to this page.
            if (MyOverallGlobals.defaultAgreement)
                checkBoxAgreement.IsChecked = true;
        }
        private void HandleRequestNavigate(object sender, RequestNavigateEventArgs args)
        {
            // Hands the link's address to the shell so it opens in the default program for that
            // URI.
            Process.Start(args.Uri.ToString());
        }
        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            // The Next button stays usable only while the box is ticked; unticking it disables
            // Next again.
            MainWindow.AppWindow.btnNext.IsEnabled = true;
        }

        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            MainWindow.AppWindow.btnNext.IsEnabled = false;
        }
    }
}
