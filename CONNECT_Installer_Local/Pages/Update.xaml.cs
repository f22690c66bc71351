/*
 * On load, puts MyOverallGlobals.newestVersion into the page text, turning every "version." into
 * "version 2.1." when newestVersion is 2.1.
 */
namespace CONNECT_Installer_Local.Pages
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class Update : Page
    {
        public Update()
        {
            this.InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            textBlock1.Text = textBlock1.Text.Replace("version.", "version " + MyOverallGlobals.newestVersion + ".");
        }
    }
}
