/*
 * Returns the quick-view panel for a business object type. Each panel is created through the
 * dependency locator the first time its type is requested, and the same instance is returned for
 * that type afterwards. The set of supported types is the key set of a static factory table shared
 * by all instances, while the cache of created panels belongs to each resolver instance. Types
 * missing from the table yield null, which OpenTagDocument treats as a failure.
 */
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.ContainerLoadTracking.QuickView;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.VendorCredit.QuickView;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.Notification
{
    public class TagNotificationQuickViewResolver : ITagNotificationQuickViewResolver
    {
        /// <summary>
        /// These are method-group references. DependencyLocatorBase.Resolve is not called until
        /// Resolve needs a panel of that type.
        /// </summary>
        private static readonly IDictionary<BusinessObjectType, Func<DetailedPanelViewModel>> PanelFactories = new Dictionary<BusinessObjectType, Func<DetailedPanelViewModel>>
        {
            { BusinessObjectType.SaleOrder, DependencyLocatorBase.Resolve<SaleOrderQuickViewPanelViewModel> },
            { BusinessObjectType.ShipOrder, DependencyLocatorBase.Resolve<ShipOrderQuickViewPanelViewModel> },
            { BusinessObjectType.Bill, DependencyLocatorBase.Resolve<BillQuickViewDetailedPanelViewModel> },
            { BusinessObjectType.PurchaseOrder, DependencyLocatorBase.Resolve<PurchaseOrderQuickViewPanelViewModel> },
            { BusinessObjectType.Invoice, DependencyLocatorBase.Resolve<InvoiceQuickViewPanelViewModel> },
            { BusinessObjectType.CustomerCredit, DependencyLocatorBase.Resolve<CustomerCreditQuickViewPanelViewModel> },
            { BusinessObjectType.VendorCredit, DependencyLocatorBase.Resolve<VendorCreditQuickViewDetailedPanelViewModel> },
            { BusinessObjectType.ContainerLoadTracking, DependencyLocatorBase.Resolve<ContainerLoadTrackingQuickViewPanelViewModel> }
        };

        private readonly IDictionary<BusinessObjectType, DetailedPanelViewModel> _resolved = new Dictionary<BusinessObjectType, DetailedPanelViewModel>();

        /// <summary>
        /// Each read returns a new list copied from the factory keys.
        /// </summary>
        public static IReadOnlyCollection<BusinessObjectType> SupportedDocumentTypes => new List<BusinessObjectType>(PanelFactories.Keys);

        public DetailedPanelViewModel Resolve(BusinessObjectType documentType)
        {
            // The cache is checked before the factory table, so a given type reaches its factory
            // at most once per resolver.
            if (_resolved.TryGetValue(documentType, out var existing))
            {
                return existing;
            }
            if (!PanelFactories.TryGetValue(documentType, out var factory))
            {
                // Unsupported types are not cached, so every request for them looks up the table
                // again and returns null.
                return null;
            }
            var panel = factory();
            _resolved[documentType] = panel;
            return panel;
        }
    }
}
