/*
 * Translates a storage source kind into the business object kinds it stands for, so callers can
 * look up the matching business records. ToBusinessObjectTypes holds the whole table as a switch
 * and returns a list. ToBusinessObjectType wraps it for callers that expect at most one kind. Most
 * sources map one-to-one, a few map to a kind with a different name, QuoteRequest maps to two, and
 * any source not listed maps to nothing.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Shared.Common.Helpers
{
    
    public class StorageSourceToBusinessObjectMapper
    {
        /// <summary>
        /// Returns null when the source has no mapping and throws InvalidOperationException when it
        /// has several. QuoteRequest yields TenderOrder and CustomerQuote, so this method throws
        /// for it and callers must use the list form.
        /// </summary>
        public BusinessObjectType? ToBusinessObjectType(StorageSourceType sourceType)
        {
            var types = ToBusinessObjectTypes(sourceType);

            switch (types.Count)
            {
                case 0:
                    return null;
                case 1:
                    return types[0];
                default:
                    throw new InvalidOperationException(
                        $"{sourceType} maps to {types.Count} BusinessObjectTypes. " +
                        $"Call {nameof(ToBusinessObjectTypes)} and query each one instead of assuming one.");
            }
        }

        /// <summary>
        /// Each listed case builds a new array on every call, so callers never share a returned
        /// list. An enum member with no case falls to the default branch and maps to nothing.
        /// </summary>
        public IReadOnlyList<BusinessObjectType> ToBusinessObjectTypes(StorageSourceType sourceType)
        {
            switch (sourceType)
            {
                case StorageSourceType.SaleOrder:
                    return One(BusinessObjectType.SaleOrder);
                case StorageSourceType.PurchaseOrder:
                    return One(BusinessObjectType.PurchaseOrder);
                case StorageSourceType.QuoteRequest:
                    // This is the only one-to-many case and the reason ToBusinessObjectType has a
                    // branch for multiple results.
                    return new[] { BusinessObjectType.TenderOrder, BusinessObjectType.CustomerQuote };
                case StorageSourceType.VendorQuote:
                    return One(BusinessObjectType.VendorQuote);
                case StorageSourceType.ItemReceipt:
                    return One(BusinessObjectType.ItemReceipt);
                case StorageSourceType.Bill:
                    return One(BusinessObjectType.Bill);
                case StorageSourceType.ShipOrder:
                    return One(BusinessObjectType.ShipOrder);
                case StorageSourceType.Invoice:
                    return One(BusinessObjectType.Invoice);
                case StorageSourceType.CustomerCredit:
                    return One(BusinessObjectType.CustomerCredit);
                case StorageSourceType.AssemblyOrder:
                    return One(BusinessObjectType.AssemblyOrder);
                case StorageSourceType.Item:
                    return One(BusinessObjectType.Item);
                case StorageSourceType.Customer:
                    return One(BusinessObjectType.Customer);
                case StorageSourceType.Vendor:
                    return One(BusinessObjectType.Vendor);
                case StorageSourceType.VendorCredit:
                    return One(BusinessObjectType.VendorCredit);
                case StorageSourceType.ShipmentLoadTracking:
                    return One(BusinessObjectType.ContainerLoadOrder);
                case StorageSourceType.TransferOrder:
                    return One(BusinessObjectType.TransferOrder);
                case StorageSourceType.Payment:
                    return One(BusinessObjectType.Payment);
                case StorageSourceType.BillPayment:
                    return One(BusinessObjectType.VendorPayment);
                case StorageSourceType.PickOrder:
                    return One(BusinessObjectType.PickOrder);
                case StorageSourceType.Workorder:
                    return One(BusinessObjectType.WorkOrder);
                case StorageSourceType.Project:
                    return One(BusinessObjectType.Project);
                case StorageSourceType.UserTask:
                    return One(BusinessObjectType.UserTask);
                case StorageSourceType.Lead:
                    return One(BusinessObjectType.Lead);
                // Unlisted sources give an empty list, which ToBusinessObjectType turns into null.
                default:
                    return Array.Empty<BusinessObjectType>();
            }
        }

        private IReadOnlyList<BusinessObjectType> One(BusinessObjectType type)
        {
            return new[] { type };
        }
    }
}
