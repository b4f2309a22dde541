/*
 * Starts the WPF client. Application_Startup shows a splash image, turns on startup profile
 * optimization, initializes the IoC container and resolves the logger, dialog, theme manager,
 * database config and app config inside an async scope. It then initializes the database and picks
 * the startup window from the configured application mode. Next it builds an empty report
 * document, raises process priority and hooks the global exception events, and it applies the
 * theme before the splash closes. The exception handlers and SetProcessPriority use the _logger
 * field that startup fills, so they depend on that resolution having happened first.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using MireDex.Common.IoC;
using Flurl.Http;
using Flurl.Http.Configuration;
using Flurl.Http.Newtonsoft;
using NLog;
using OMS.Core.Managers.Theme;
using OMS.Database;
using OMS.Domain.Enums;
using OMS.Helpers;
using OMS.Models;
using OMS.Reports;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Helpers;
using SimpleInjector.Lifestyles;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Runtime;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;

namespace OMS
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Private Members

        private ILogger _logger;
        private MessageDialog _messageDialog;
        private ThemeManager _themeManager;
        private DatabaseConfig _databaseConfig;
        private IAppConfig _appConfig;
        private Mutex _instanceMutex;

        #endregion

        #region Properties and Indexers

        /// <summary>
        /// Mirrors the Activated and Deactivated events, which are wired at the end of startup; it
        /// stays false until the first Activated event after that.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// Read from the "AppName" key in appSettings each time it is accessed.
        /// </summary>
        public string AppName => ConfigurationManager.AppSettings["AppName"];

        /// <summary>
        /// The application's IoC container (the one IocContainerProvider holds).
        /// </summary>
        public static SimpleInjector.Container Container => IocContainerProvider.Instance.CurrentContainer;

        #endregion

        #region Event Handling
        
        /// <summary>
        /// The finally block closes the splash even when any step of startup throws.
        /// </summary>
        private async void Application_Startup(object sender, StartupEventArgs e)
        {
            // Stays null when there is no entry assembly, which is why the finally block uses a
            // null-conditional close.
            SplashScreen splash = null;
            try
            {
                System.Windows.Forms.Application.SetHighDpiMode(System.Windows.Forms.HighDpiMode.PerMonitorV2);
                Flurl.Http.FlurlHttp.Clients.UseNewtonsoft();
                var startUpRoot = Assembly.GetEntryAssembly();
                if (startUpRoot != null)
                {
                    splash = new SplashScreen(startUpRoot, "Resources/splash.png");
                    splash.Show(false);
                }
                // Profiles are stored under the current working directory, which can differ from
                // the executable's folder.
                var path = Path.Combine(Directory.GetCurrentDirectory(), "profiles");
                ProfileOptimization.SetProfileRoot(path);
                ProfileOptimization.StartProfile("Startup.Profile");
                // The container must be initialized before any of the Resolve calls below.
                IocContainerProvider.Instance.InitIoc(true);
                // The resolved instances are kept in fields and used after this scope has been
                // disposed.
                await using (AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer))
                {
                    _logger = IocContainerProvider.Instance.Resolve<LoggerFactory>().Logger;
                    _messageDialog = IocContainerProvider.Instance.Resolve<MessageDialog>();
                    _themeManager = IocContainerProvider.Instance.Resolve<ThemeManager>();
                    _databaseConfig = IocContainerProvider.Instance.Resolve<DatabaseConfig>();
                    _appConfig = IocContainerProvider.Instance.Resolve<AppConfig>();
                }

                _databaseConfig.InitDb();
                // ApplicationMode.Default opens the regular login window; every other mode opens
                // the point-of-sale login window.
                if (_appConfig.AppMode == ApplicationMode.Default)
                    StartupUri = new Uri("/OMS;component/Windows/LoginWindow.xaml", UriKind.Relative);
                else
                    StartupUri = new Uri("/OMS;component/UserControls/Orders/SaleOrder/PointOfSale/PointOfSaleLoginWindow.xaml", UriKind.Relative);

                await new EmptyReport().CreateDocumentAsync();

                // Must follow the resolution of _logger, because SetProcessPriority logs both
                // success and failure.
                SetProcessPriority();
                // The added callback accepts a server certificate only when SslPolicyErrors is
                // None.
                ServicePointManager.ServerCertificateValidationCallback += (_, _, _, errors) => errors == SslPolicyErrors.None;
                // Exceptions thrown before these subscriptions are not routed through the logging
                // handlers below.
                DispatcherUnhandledException += App_DispatcherUnhandledException;
                TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
                System.Windows.Forms.Application.ThreadException += Application_ThreadException;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                // Set frame per second of all animation to 10
                Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = 10 });

                // Show mark for check and unchecked checkbox
                RenderTextBlock.DefaultAllowGlyphRunRendering = true;
                // TimeSpan(0, 0, 4) sets the lookup editors' incremental text search timeout to 4
                // seconds.
                LookUpEditBase.TextSearchTimeOut = new TimeSpan(0, 0, 4); //Adjust char key typing timer
                // Awaits a service call, so the splash stays visible until the theme has been
                // chosen.
                await _themeManager.ApplyTheme();
                // Registers the code-page encodings so that Encoding.GetEncoding can return legacy
                // code pages on .NET Core.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                Activated += (s, ea) => IsActive = true;
                Deactivated += (s, ea) => IsActive = false;
            }
            finally
            {
                // Closes the splash with a 150 ms fade.
                splash?.Close(TimeSpan.FromMilliseconds(150));
            }
        }
        
        /// <summary>
        /// A failure to change the priority, for example from missing rights, is logged instead of
        /// thrown, so startup continues.
        /// </summary>
        private void SetProcessPriority()
        {
            try
            {
                System.Diagnostics.Process.GetCurrentProcess().PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
                _logger.Debug("Set higher priority");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Can't set process priority");
            }
        }

        /// <summary>
        /// base.OnStartup raises the Startup event.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            AppName.Replace(" ", string.Empty);
            base.OnStartup(e);
        }


        /// <summary>
        /// Releases the instance mutex only when one was set, then runs the base exit handling.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            _instanceMutex?.ReleaseMutex();
            base.OnExit(e);
        }

        /// <summary>
        /// SetObserved marks the exception as handled, so the runtime's unobserved-task policy does
        /// not escalate it.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            _logger.Error(e.Exception);
            e.SetObserved();
        }

        /// <summary>
        /// Setting Handled keeps the application running after the exception is logged, instead of
        /// letting it terminate.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            _logger.Error(e.Exception);
            e.Handled = true;

            var errorMessage = e.Exception.Message;
        }

        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            _logger.Error(e.Exception);
        }

        /// <summary>
        /// An AppDomain-level exception can only be logged here; this handler cannot stop the
        /// process from terminating.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            _logger.Error(e.ExceptionObject);
        }

        #endregion
    }
}
