using OMS.Domain.Models.RecentTransaction;
using OMS.Shared.Common.Enums;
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

        void OpenInventoryAdjustmentJournalDialog(string adjustmentDate);

        NavigationInformationModel NavigationInformationModel { get; }
    }
}
