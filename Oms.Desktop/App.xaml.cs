/*
 * Starts the app by opening and initializing the OMS database, building the marketplace window and
 * showing it only after the license check passes, then starting an update check. Any exception in
 * these steps shows an error box and exits with code 1.
 */
using System.IO;

namespace Oms.Desktop;

public partial class App : System.Windows.Application
{
    protected override void OnStartup(System.Windows.StartupEventArgs e)
    {
        base.OnStartup(e);
        try
        {
            var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OmsDesktop", "oms.db");
            // Only the exact two-argument form "--data-dir <folder>" overrides the default path;
            // the folder is made absolute and oms.db is placed inside it.
            if (e.Args.Length == 2 && e.Args[0] == "--data-dir") path = System.IO.Path.Combine(System.IO.Path.GetFullPath(e.Args[1]), "oms.db");
            var database = new Oms.Infrastructure.OmsDatabase(path);
            database.Initialize();
            var marketplace = new MarketplaceWindow(database);
            if (!LicenseManager.EnsureValid(null)) { Shutdown(); return; }
            marketplace.Show();
            UpdateService.CheckAsync(marketplace);
        }
        catch (Exception ex)
        {
            System.Windows.MessageBox.Show("OMS could not start. Your database has not been reset.\n\n" + ex.Message, "OMS startup", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            Shutdown(1);
        }
    }
}
