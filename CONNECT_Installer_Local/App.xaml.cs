using System.Windows;

namespace CONNECT_Installer_Local
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // MainWindow builds its page order from runas, so the mode is read before it is made.
            Methods.readInstallState();
            base.OnStartup(e);
        }
    }
}
