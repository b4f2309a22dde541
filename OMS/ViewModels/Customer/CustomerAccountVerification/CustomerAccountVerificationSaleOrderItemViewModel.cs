/*
 * Wraps one open sale order as a row view model. It exposes the order's number, status, date and
 * amounts read-only from the model and adds a Selected flag for the list. Its one command opens
 * the sale order dialog through the navigation explorer after passing the row's id through
 * ViewParams.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.SaleOrder;
using OMS.Navigation;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System;

namespace OMS.ViewModels.Customer.CustomerAccountVerification
{
    public class CustomerAccountVerificationSaleOrderItemViewModel : EditViewModel<OpenSaleOrderDto>
    {
        private readonly NavigationExplorer           _navigationExplorer;

        public CustomerAccountVerificationSaleOrderItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationExplorer navigationExplorer,
                                                                 NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
        }

        #region Commands

        public DelegateCommand             OpenSaleOrderEditCommand => GetCommand<DelegateCommand>(() => OpenSaleOrderEditCommand, OpenSaleOrderEdit);

        #endregion

        public bool                        Selected                 { get; set; }
        public long?                       Id                       => Model.Id;
        public string                      SONumber                 => Model.SONumber;
        public SaleOrderStatus           Status                   => Model.Status;
        public DateTime                    SaleOrderDate            => Model.SalesOrderDate;
        public decimal                     Amount                   => Model.Amount;
        /// <summary>
        /// A missing paid amount on the model reads as 0, so this column never shows null.
        /// </summary>
        public decimal                     PaidAmount               => Model.PaidAmount ?? 0;

        /// <summary>
        /// Stores Id under the "Id" key of this view model's ViewParams first and only then shows
        /// the dialog. There is no null check, so a null Id is stored as it is.
        /// </summary>
        private void OpenSaleOrderEdit()
        {
            ViewParams["Id"] = Id;

            _navigationExplorer.ShowSaleOrderDialog();
        }
    }
}
