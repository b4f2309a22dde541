/*
 * Registers the local database and offline-sync layer: connection settings, database and
 * NHibernate setup, the data and transaction providers, repositories, per-entity sync actions and
 * the offline sync manager. Configuration and setup types are singletons. The data provider,
 * transaction provider, repositories and sync actions are scoped: within one active scope each is
 * created once and shared, and a new scope gives fresh instances.
 */
using MireDex.Common.IoC;
using NHibernate;
using OMS.Client.Data.Core;
using OMS.Client.Data.Core.Init;
using OMS.Client.Data.Repositories;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline;
using OMS.Core.Offline.SyncAction;
using OMS.Database;
using SimpleInjector;

namespace OMS.Locators.Modules
{
    public class DataModule : IIocModule
    {
        /// <summary>
        /// SimpleInjector throws when a scoped registration is resolved with no active scope, so
        /// code using repositories or sync actions must begin a scope first. Lifestyle.Scoped also
        /// relies on a default scoped lifestyle being set in the container options.
        /// </summary>
        public void Register(Container container)
        {
            // DB Config
            container.RegisterSingleton<IConnectionSettingsProvider, Database.ConnectionSettingsProvider>();
            container.RegisterSingleton<DatabaseConfig>();

            // NH Config
            container.RegisterSingleton<IInterceptor, DataInterceptor>();
            container.RegisterSingleton<NhInitFactory>();

            // Base    
            container.Register<DataProvider, CoreDataProvider>(Lifestyle.Scoped);

            // Scoped like DataProvider: within one scope every consumer of ITransactionProvider
            // receives the same instance.
            container.Register<ITransactionProvider, TransactionProvider>(Lifestyle.Scoped);

            // Repositories
            container.Register<IUserRepository, UserRepository>(Lifestyle.Scoped);
            container.Register<ICustomerPriceLevelRepository, CustomerPriceLevelRepository>(Lifestyle.Scoped);
            container.Register<ICustomerRepository, CustomerRepository>(Lifestyle.Scoped);
            container.Register<IItemBarcodeRepository, ItemBarcodeRepository>(Lifestyle.Scoped);
            container.Register<ISaleRepresentativeRepository, SaleRepresentativeRepository>(Lifestyle.Scoped);
            container.Register<ISellingItemRepository, SellingItemRepository>(Lifestyle.Scoped);
            container.Register<ISyncLogRepository, SyncLogRepository>(Lifestyle.Scoped);
            container.Register<ITaxCodeRepository, TaxCodeRepository>(Lifestyle.Scoped);
            container.Register<ITaxItemRepository, TaxItemRepository>(Lifestyle.Scoped);
            container.Register<IWarehouseRepository, WarehouseRepository>(Lifestyle.Scoped);
            container.Register<ISaleOrderRepository, SaleOrderRepository>(Lifestyle.Scoped);
            container.Register<ICompanySettingsRepository, CompanySettingsRepository>(Lifestyle.Scoped);
            container.Register<IModuleSettingsRepository, ModuleSettingsRepository>(Lifestyle.Scoped);
            container.Register<ICashRegisterRepository, CashRegisterRepository>(Lifestyle.Scoped);
            container.Register<IChartOfAccountRepository, ChartOfAccountRepository>(Lifestyle.Scoped);
            container.Register<IMerchantSettingsRepository, MerchantSettingsRepository>(Lifestyle.Scoped);
            container.Register<IMerchantProviderSettingsRepository, MerchantProviderSettingsRepository>(Lifestyle.Scoped);
            container.Register<ISaleOrderMerchantDetailRepository, SaleOrderMerchantDetailRepository>(Lifestyle.Scoped);
            container.Register<INotificationHistoryRepository, NotificationHistoryRepository>(Lifestyle.Scoped);

            container.RegisterSingleton<IRepositoryFactory, RepositoryFactory>();

            // Syncs
            container.Register<CustomersPriceLevelSyncAction>(Lifestyle.Scoped);
            // Sync actions are concrete scoped types, so repeated resolutions within one scope
            // return the same action instance.
            container.Register<CustomersSyncAction>(Lifestyle.Scoped);
            container.Register<ItemBarcodeSyncAction>(Lifestyle.Scoped);
            container.Register<SaleRepresentativeSyncAction>(Lifestyle.Scoped);
            container.Register<SellingItemSyncAction>(Lifestyle.Scoped);
            container.Register<TaxCodeSyncAction>(Lifestyle.Scoped);
            container.Register<TaxItemSyncAction>(Lifestyle.Scoped);
            container.Register<WarehouseSyncAction>(Lifestyle.Scoped);
            container.Register<UserSyncAction>(Lifestyle.Scoped);
            container.Register<SaleOrderSyncAction>(Lifestyle.Scoped);
            container.Register<CompanySettingsSyncAction>(Lifestyle.Scoped);
            container.Register<ModuleSettingsSyncAction>(Lifestyle.Scoped);
            container.Register<CashRegisterSyncAction>(Lifestyle.Scoped);
            container.Register<MerchantSettingsSyncAction>(Lifestyle.Scoped);
            container.Register<MerchantProviderSettingsSyncAction>(Lifestyle.Scoped);

            // The offline sync manager is not scoped; it uses the default lifestyle, so each
            // resolution creates a new manager.
            container.Register<IOfflineSyncManager, OfflineSyncManager>();

            // The offline sale orders service, the deleted-log service and the sub-customer preset
            // command for reports are also registered under the default lifestyle.
            container.Register<Remote.Services.Offline.OfflineSaleOrdersService>();
            container.Register<Remote.Services.Orders.DeletedLogService>();
            container.Register<ViewModels.Reports.Commands.PresetSubCustomersOnReportsCommand>();
        }
    }
}
