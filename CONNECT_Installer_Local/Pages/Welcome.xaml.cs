/*
 * Code-behind for the welcome page; it only loads its XAML.
 */
namespace CONNECT_Installer_Local.Pages
{
    using System.Windows.Controls;

    public partial class Welcome : Page
    {
        public Welcome()
        {
            this.InitializeComponent();
        }
    }
}
