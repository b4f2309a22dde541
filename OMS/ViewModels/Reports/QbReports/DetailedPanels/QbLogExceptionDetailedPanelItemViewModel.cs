/*
 * Wraps one sync log exception row for an editable detail panel: the read-only columns come
 * straight from the model, and Status is the only value the user can write back.
 */
using System;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Reports.QbReports.DetailedPanels
{
    public class QbLogExceptionDetailedPanelItemViewModel : EditViewModel<SyncLogExceptionDto>
    {
        public QbLogExceptionDetailedPanelItemViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Set when Status is changed, so that the panel's Save sends the row.
        /// </summary>
        public bool StatusChanged { get; set; }
        public QbLogExceptionDetailedPanelViewModel ParentViewModel { get; set; }
        /// <summary>
        /// These getters read Model on every access and raise no change notifications of their own.
        /// </summary>
        public long? OrderId => Model.OrderId;
        public string QbId => Model.QbId;
        public DateTime? CreateDate => Model.CreateDate;
        public string Exception => Model.Exception;
        /// <summary>
        /// The setter writes to the model and sets StatusChanged even when the new value equals the
        /// old one, because it does no equality check; it then notifies the view.
        /// </summary>
        public SyncLogExceptionStatus Status { get => Model.Status; set { Model.Status = value; StatusChanged = true; RaisePropertyChanged(() => Status); } }
    }
}
