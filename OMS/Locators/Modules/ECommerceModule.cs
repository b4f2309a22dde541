/*
 * Registers the e-commerce shipping schedule's remote services, view models, detailed panels,
 * report service, LTL label manager and label rate sort helper with the SimpleInjector container,
 * each under its own concrete type except the sort helper, which is reached through
 * ILabelRateSortHelper.
 */
using MireDex.Common.IoC;
using OMS.Core.Managers.ActionManagerInitializers;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Helpers;
using OMS.Remote.Services.ECommerce;
using OMS.Schedule.Shipping.Services;
using OMS.ViewModels.EcommerceShippingSchedule;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.EcommerceShippingSchedule.Managers;
using SimpleInjector;

namespace OMS.Locators.Modules;

public class ECommerceModule : IIocModule
{
    public void Register(Container container)
    {
        // These services use the container's default lifestyle and have no interface, so consumers
        // request them by class.
        container.Register<EcommerceShippingScheduleService>();
        container.Register<ECommerceCarrierService>();
        container.Register<ECommerceChannelService>();
        container.Register<EcommerceChannelListingService>();
        container.Register<ECommerceServiceTypeService>();

        container.Register<EcommerceShippingScheduleViewModel>();
        container.Register<EcommerceShippingScheduleItemViewModel>();
        container.Register<CreateLtlLabelViewModel>();
        container.Register<CreateLtlLabelItemViewModel>();
        container.Register<LtlPackageViewModel>();
        container.Register<LtlPackageItemViewModel>();
        container.Register<AssignTotalWeightEcommerceDetailedPanelViewModel>();
        container.Register<EcommerceAssignCarrierDetailedPanelViewModel>();
        container.Register<AllocatePackageViewModel>();
        container.Register<EcommerceTrackingInfoViewModel>();
        container.Register<ECommerceTrackingInfoDetailedPanelViewModel>();
        container.Register<ECommerceCalculatePackagesDetailedPanelViewModel>();
        // Written with its full namespace because the Dialogs namespace is not among this file's
        // using directives.
        container.Register<OMS.ViewModels.EcommerceShippingSchedule.Dialogs.ECommerceTrackingInfoDialogViewModel>();
        
        container.Register<ShippingScheduleReportService>();

        container.Register<CreateLtlLabelManager>();

        // The only interface binding in this module: consumers must ask for ILabelRateSortHelper,
        // and each request is answered with a LabelRateSortHelper.
        container.Register<ILabelRateSortHelper, LabelRateSortHelper>();
    }
}
