/*
 * Code-behind for the closing page; it only loads its XAML.
 */
namespace CONNECT_Installer_Local.Pages
{
    using System.Windows.Controls;

    public partial class Final : Page
    {
        public Final()
        {
            this.InitializeComponent();
        }
    }
}
