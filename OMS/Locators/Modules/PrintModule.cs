using MireDex.Common.IoC;
using OMS.Core.Base;
using OMS.Core.Providers;
using OMS.Core.Providers.BoxLabel;
using OMS.Core.ReportDesigner;
using OMS.Reports.ReportDesigner;
using OMS.Remote.Services;
using OMS.Remote.Services.Print;
using OMS.Remote.Services.Reports;
using OMS.ViewModels.Managers;
using OMS.ViewModels.Managers.Print;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.ShipOrders.ScheduleList.Helpers;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.Shared.Common.Managers.ReportDesigner;
using SimpleInjector;

namespace OMS.Locators.Modules;

/// <summary>
/// Registers the print station service and print managers, and the box label print parts behind
/// their interfaces.
/// </summary>
public class PrintModule : IIocModule
{
    public void Register(Container container)
    {
        container.Register<PrintStationService>();
        container.Register<PrintStationManager>();
        container.Register<ShippingRoutePrintManager>();
        container.Register<LabelPrintProvider>();
        // The four box label parts are bound by interface so consumers depend on the interfaces,
        // not the concrete classes.
        container.Register<IBoxLabelReportPrintExecutor, BoxLabelReportPrintExecutor>();
        container.Register<IBoxLabelCustomReportSource, BoxLabelCustomReportSource>();
        container.Register<IBoxLabelPrintProvider, BoxLabelPrintProvider>();
        container.Register<IBoxLabelDeviceSettingsProvider, BoxLabelDeviceSettingsProvider>();
        container.Register<ShipOrderPrintManager>();
        // Registered by concrete type only; consumers must depend on
        // ScheduleDocumentPrintDispatcher itself.
        container.Register<ScheduleDocumentPrintDispatcher>();
        container.Register<LabelPrintManager>();
        // One report cache for the process: the report settings cache manager fills it and the
        // company settings hub clears it through its interface.
        container.RegisterSingleton<XtraReportCacheProvider>();
        container.RegisterSingleton<IClearableXtraReportCacheProvider>(() => container.GetInstance<XtraReportCacheProvider>());
        container.RegisterSingleton<IReportSettingsCacheManager, ReportSettingsCacheManager>();
        // What the singleton cache manager takes is singleton too: each server service sets its own root
        // segments on the transient HttpApiClient it is handed, so each is built with a client of its own.
        container.RegisterSingleton<ReportTypeInitializer>();
        container.RegisterSingleton(() => new CustomReportService(container.GetInstance<HttpApiClient>()));
        container.RegisterSingleton(() => new FileStorageService(container.GetInstance<HttpApiClient>()));
    }
}
