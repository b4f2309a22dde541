/*
 * Registers the client's application-wide services into a SimpleInjector container. These include
 * configuration, settings, dialogs, notifications, navigation, email and SMTP authorization,
 * box-label and allocation helpers, and offline and connection handling. Register first sets up a
 * logger target as a side effect, then only adds registrations; nothing is resolved here, so the
 * order of the calls does not change what a consumer gets. RegisterSingleton or
 * Lifestyle.Singleton gives one instance per container. Plain Register uses the container's
 * default lifestyle, normally transient, so each resolution builds a new object with its
 * constructor dependencies wired by the container.
 */
using MireDex.Client.Utils;
using MireDex.Common.IoC;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Email.Authorization;
using OMS.Core.Managers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers.CheckLastVersion;
using OMS.Core.Providers.SaleOrder;
using OMS.Core.Providers.TransferOrder;
using OMS.Core.Providers.UserTask;
using OMS.Core.Security;
using OMS.Database;
using OMS.Managers.DevicePayment;
using OMS.Managers.Dictionaries;
using OMS.Managers.Email;
using OMS.Managers.ProcessCommunication;
using OMS.Managers.ResponseActions;
using JALNOTIA.MSRP;
using OMS.Remote;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.KeyCombination;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Notification;
using OMS.View.Core.Helpers;
using OMS.View.ImageViewer;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.BoxLabel;
using OMS.ViewModels.BoxLabel.Adapters;
using OMS.ViewModels.BoxLabel.Helpers;
using OMS.ViewModels.BoxLabel.Loading;
using OMS.ViewModels.BoxLabel.Prompts;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.PriceLevels;
using OMS.ViewModels.Core.Validation;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    /// <summary>
    /// Holds no state of its own; its only work is filling the container handed to Register by the
    /// caller.
    /// </summary>
    public class CoreModule : IIocModule
    {
        /// <summary>
        /// Must run before the container is first used, since SimpleInjector locks the container
        /// after the first resolution and later registrations throw. Registering a service type
        /// that another module already registers also throws unless overriding is enabled in the
        /// container options.
        /// </summary>
        public void Register(Container container)
        {
            // init logger
            OMS.Utils.Helpers.InitLoggerHelper.InitTargetForLoggerServer("Lg-Company-Token", 1000, NLog.LogLevel.Error);

            // Config
            container.RegisterSingleton<IAppConfig, Helpers.AppConfig>();
            // The same AppConfig class also answers requests for the place-lookup API
            // configuration and, on the next line, the barcode lookup API configuration.
            container.RegisterSingleton<Shared.Common.Managers.Address.Models.Interfaces.IPlaceApiConfig, Helpers.AppConfig>();
            container.RegisterSingleton<Shared.Common.Managers.Barcode.Models.Interfaces.IBarcodeLookupApiConfig, Helpers.AppConfig>();

            // Settings
            container.RegisterSingleton<PrinterSettingManager>();
            container.RegisterSingleton<OMS.View.Core.Helpers.Settings.UiSettingStorage>();

            // I/O
            container.RegisterSingleton<IDispatchInvoker, Helpers.DispatchInvoker>();

            // Helpers
            container.Register<IUpdateOrderItemRowNumberHelper, Helpers.UpdateOrderItemRowNumberHelper>();
            container.Register<Utils.Helpers.Excel.IExcelHelper, Helpers.Excel.ExcelHelper>();
            container.Register<IGetDownloadFilePathByUrlHelper, Helpers.GetDownloadFilePathByUrlHelper>();
            container.Register<ViewModels.Managers.Calculator.ICalculatorManager, ViewModels.Managers.Calculator.CalculatorManager>();
            container.Register<OMS.ViewModels.Core.Warehouse.Helpers.INotificationSenderBlockHelperTextBuilder, OMS.ViewModels.Core.Warehouse.Helpers.NotificationSenderBlockHelperTextBuilder>();

            container.Register<KeyCombinationChecker>();

            // Under the transient default each caller gets a fresh MessageDialog rather than one
            // shared across windows.
            container.Register<MessageDialog>();
            container.Register<IAlertHelper, AlertHelper>();

      
            container.RegisterSingleton<ISendNotificationManager, SendNotificationManager>();
            container.RegisterSingleton<IErrorsResultProvider, ErrorsResultProvider>();

            container.RegisterSingleton<INotificationManager, NotificationManager>();
            // SecurityManager is one shared instance, while the external login provider on the
            // next line is built anew for each resolution.
            container.RegisterSingleton<SecurityManager>();
            container.Register<IExternalLoginProvider, ExternalLoginProvider>();

            container.RegisterSingleton<HttpErrorManager>();

            // Delegate registration: the container calls the lambda once, on first request, and
            // caches that ViewParams. Its constructor is not auto-wired, so any dependency it
            // needed would have to be passed inside the lambda.
            container.RegisterSingleton(() => new ViewParams());

            container.RegisterSingleton<Utils.Helpers.Messenger.Messenger>();
            container.Register<DialogHelper>();
            container.Register<IValidationManager, Validation.ValidationManager>();

            container.RegisterSingleton<OMS.View.Core.Helpers.AppContext>();

            container.RegisterSingleton<ProcessCommunicationHelper>();

            // A delegate is needed because the constructor takes the string "Desktop", which
            // auto-wiring cannot supply; the factory is created once and then reused.
            container.RegisterSingleton<Shared.Common.Helpers.LoggerFactory>(() => new Shared.Common.Helpers.LoggerFactory("Desktop"));

            // Navigation
            container.RegisterSingleton<NavigationManager>();
            // NavigationExplorer is reachable both through INavigationExplorer and as the concrete
            // class on the next line. These are two separate registrations, so under the transient
            // default each request builds its own explorer.
            container.Register<INavigationExplorer, Navigation.NavigationExplorer>();
            container.Register<Navigation.NavigationExplorer>();
            container.Register<IDialogNavigationExplorer, Navigation.DialogNavigationExplorer>();
            container.Register<ITransactionNavigationHelper, Navigation.TransactionNavigationHelper>();
            container.Register<Remote.Services.IEmailService, Remote.Services.EmailService>();
            container.Register<Navigation.TabSessionRestoreManager>();

            container.Register<ISendEmailManager, Helpers.SendEmailManager>();
            container.Register<ISendEmailSenderResolutionHelper, SendEmailSenderResolutionHelper>();
            // Outlook draft handoff is split into a gateway and a protocol launcher, with the
            // launcher interface mapped to ShellProtocolLauncher on the next line.
            container.Register<OMS.Managers.Email.OutlookDraft.IOutlookDraftHandoffGateway, OMS.Managers.Email.OutlookDraft.OutlookDraftHandoffGateway>();
            container.Register<OMS.Managers.Email.OutlookDraft.IProtocolLauncher, OMS.Managers.Email.OutlookDraft.ShellProtocolLauncher>();

            container.Register<Controls.Helpers.HotKeys.HotKeysService>();
            container.Register<Navigation.Listener.Navigation.INavigationListener, Navigation.Listener.Navigation.NavigationListener>();
            // The time zone helper and the user-task, sale-order and last-version providers are
            // singletons, so any state they hold lasts for the container's lifetime.
            container.RegisterSingleton<Shared.Common.Helpers.TimeZoneHelper>();
            container.RegisterSingleton<UserTaskAlertProvider>();
            container.RegisterSingleton<SaleOrderAlertProvider>();
            container.RegisterSingleton<CheckLastVersionProvider>();

            container.Register<ResponseActionsProvider>();

            // Open generic singleton: each closed ICacheProvider<T> resolves to
            // MemoryCacheProvider<T>, one instance per T. For example, ICacheProvider<A> and
            // ICacheProvider<B> are two independent caches, while every consumer of
            // ICacheProvider<A> shares the same one.
            container.RegisterSingleton(typeof(Shared.Common.Providers.Cache.ICacheProvider<>), typeof(Shared.Common.Providers.Cache.MemoryCacheProvider<>));

            // Unlike the alert providers above, this one uses the default lifestyle and is rebuilt
            // on each resolution.
            container.Register<OpenTransferOrdersAlertProvider>();

            // SMTP client providers
            container.Register<Shared.Common.Providers.Smtp.Authorization.Google.IGoogleAuthSettings, GoogleAuthSettingsEx>();
            // The SMTP provider uses the default lifestyle. The MIME classifier, name resolver and
            // incoming mapper below pass Lifestyle.Singleton, which has the same effect as
            // RegisterSingleton.
            container.Register<Shared.Common.Providers.Smtp.ISmtpProvider, Shared.Common.Providers.Smtp.SmtpProviderEx>();
            container.Register<Shared.Common.Providers.Smtp.MimeAttachmentClassifier>(Lifestyle.Singleton);
            container.Register<Shared.Common.Providers.Smtp.MimeAttachmentNameResolver>(Lifestyle.Singleton);
            container.Register<Shared.Common.Providers.Smtp.IncomingEmailMimeMapper>(Lifestyle.Singleton);

            container.Register<Shared.Common.Providers.Smtp.Authorization.Google.IGoogleAuthorizationProvider, Shared.Common.Providers.Smtp.Authorization.Google.GoogleAuthorizationProvider>();
            container.Register<Shared.Common.Providers.Smtp.Authorization.Google.IGoogleSettingsDataStorage, Shared.Common.Providers.Smtp.Authorization.Google.GoogleSettingsDataStorage>();
            container.Register<Shared.Common.Providers.Smtp.Authorization.Google.IRefreshUserSmtpTokenService, RefreshUserSmtpTokenService>();

            container.Register<Shared.Common.Providers.Smtp.Authorization.Microsoft365.IMicrosoft365AuthSettings, Microsoft365AuthSettingsEx>();
            container.Register<Shared.Common.Providers.Smtp.Authorization.Microsoft365.IMicrosoft365AuthorizationProvider, Shared.Common.Providers.Smtp.Authorization.Microsoft365.Microsoft365AuthorizationProvider>();

            container.Register<Shared.Common.Managers.CartonsCase.Interfaces.ICartonCaseManager, Shared.Common.Managers.CartonsCase.CartonCaseManager>();
            container.Register<Shared.Common.Managers.ContainerAllocation.Interfaces.IContainerAllocationCalculator, Shared.Common.Managers.ContainerAllocation.ContainerAllocationCalculator>();
            container.Register<Shared.Common.Managers.ContainerAllocation.Interfaces.IContainerAllocationValidator, Shared.Common.Managers.ContainerAllocation.ContainerAllocationValidator>();
            container.Register<Shared.Common.Managers.Weight.Interfaces.IWeightManager, Shared.Common.Managers.Weight.WeightManager>();

            // Box-label building blocks: the formatter and resolvers are concrete, while prompts,
            // navigation, data sources, loaders and the assembly-order, purchase-order and
            // item-receipt adapters are bound by interface. BoxLabelViewModel and
            // BoxAllocationViewModel are built per request.
            container.Register<BoxLabelAttributeFormatter>();
            container.Register<BoxLabelBarcodeResolver>();
            container.Register<BoxLabelMaterialResolver>();
            container.Register<BoxLabelPackagingDefaultResolver>();
            container.Register<IBoxLabelPromptService, BoxLabelPromptService>();
            container.Register<IBoxLabelNavigator, BoxLabelNavigator>();
            container.Register<IBoxLabelItemDataSource, BoxLabelItemDataSource>();
            container.Register<IBoxLabelAprDataSource, BoxLabelAprDataSource>();
            container.Register<IBoxLabelItemDataLoader, BoxLabelItemDataLoader>();
            container.Register<IAssemblyOrderAprLoader, AssemblyOrderAprLoader>();
            container.Register<IAssemblyOrderBoxLabelAdapter, AssemblyOrderBoxLabelAdapter>();
            container.Register<IPurchaseOrderBoxLabelAdapter, PurchaseOrderBoxLabelAdapter>();
            container.Register<IItemReceiptBoxLabelAdapter, ItemReceiptBoxLabelAdapter>();
            container.Register<BoxLabelViewModel>();
            container.Register<BoxAllocationViewModel>();

            container.Register<ImageViewerViewModel>();

            // Open generic registration: any closed SelectableViewModel<T> can be resolved, with a
            // new one built for each request.
            container.Register(typeof(SelectableViewModel<>));

            container.Register<Remote.Mappers.AddressMapper>();

            container.Register<IDevicePaymentManager, DevicePaymentManager>();
            container.Register<HttpApiClient>();

            // The offline manager and the lost-connection helper are shared by every consumer for
            // the container's lifetime.
            container.RegisterSingleton<IOfflineManager, OfflineManager>();

            container.RegisterSingleton<ILostServerConnectionHelper, Helpers.LostServerConnectionHelper>();
            // Lifestyle.Singleton here has the same effect as the RegisterSingleton call on the
            // line above.
            container.Register<IActiveManager, Helpers.ActiveManager>(Lifestyle.Singleton);

            container.Register<ICheckAdminVerificationManager, CheckAdminVerificationManager>();

            container.Register<ISuppressViewModelManager, SuppressViewModelManager>();

            container.Register<ICalculateSubtotalAmountHelper, Helpers.CalculateSubtotalAmountHelper>();
            container.Register<Helpers.Security.ISalesRepFilterRestrictionHelper, Helpers.Security.SalesRepFilterRestrictionHelper>();
            container.RegisterSingleton<MsrController>();
            container.RegisterSingleton<Shared.Common.Managers.StringCalculator>();
        }
    }
}
