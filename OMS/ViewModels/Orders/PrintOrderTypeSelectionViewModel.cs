using System;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Models.Orders;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Orders
{
    /// <summary>
    /// Read-only row for one printable order document type. Every property reads straight from
    /// Model, so changes must be made on the model and the row re-created or refreshed to show
    /// them.
    /// </summary>
    public class PrintOrderTypeSelectionViewModel : EditViewModel<PrintOrderTypeSelectionModel>
    {
        /// <summary>
        /// All dependencies pass straight to the base edit view model. This row adds no state of
        /// its own.
        /// </summary>
        public PrintOrderTypeSelectionViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Id of item
        /// </summary>
        public Guid Id => Model.Id;

        /// <summary>
        /// If item is selected
        /// </summary>
        public bool IsSelected => Model.IsSelected;

        /// <summary>
        /// Value of item
        /// </summary>
        public OrderPrintDialogTypes Value => Model.Value;

        /// <summary>
        /// Send email checkbox
        /// </summary>
        public bool SendEmail => Model.SendEmail;

        /// <summary>
        /// If the email checkbox can be checked
        /// </summary>
        public bool CanSendEmail => Model.CanSendEmail;

        /// <summary>
        /// Create order checkbox
        /// </summary>
        public bool CreateOrder => Model.CreateOrder;

        /// <summary>
        /// If the create order checkbox can be checked
        /// </summary>
        public bool CanCreateOrder => Model.CanCreateOrder;

        /// <summary>
        /// Create order checkbox title
        /// </summary>
        public string CreateOrderTitle => Model.CreateOrderTitle;
    }
}
