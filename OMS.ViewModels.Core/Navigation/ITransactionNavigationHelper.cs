using OMS.Domain.Models.RecentTransaction;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Invoice;
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Navigation
{
    /// <summary>
    /// Opens a transaction screen by business object type and id.
    /// </summary>
    public interface ITransactionNavigationHelper
    {
        Task OpenTransaction(BusinessObjectType businessObjectType, long? businessObjectId = null,
            long? ownerId = null, long? parentId = null);

        Task OpenTransaction(RecentTransactionItemModel model, bool canView = true, long? ownerId = null);

        Task OpenGuidTransaction(BusinessObjectType businessObjectType, Guid? businessObjectId);

        /// <summary>
        /// Closes a transaction that was never saved, known by its guid: the view parameters handed
        /// out under that guid are dropped.
        /// </summary>
        Task CloseTransaction(BusinessObjectType businessObjectType, Guid transactionGuid);

        void OpenInventoryAdjustmentJournalDialog(string adjustmentDate);

        /// <summary>
        /// Asks for the address an invoice went to outside the program and logs it as e-mailed;
        /// with setSelection the row is selected afterwards. False when nothing was logged.
        /// </summary>
        Task<bool> OpenMarkInvoiceAsEmailedAsync(IInvoiceListItemViewModel invoice, bool setSelection = false);

        NavigationInformationModel NavigationInformationModel { get; }
    }
}
