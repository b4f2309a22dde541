/*
 * Expense line of the invoice quick-view panel, extending the general row with read-only
 * pass-throughs to the model's descriptions, notes, tags, costs and inclusion flags. Each getter
 * reads Model on every call and raises no change notification of its own.
 */
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Invoice.QuickView
{
    public class InvoiceQuickViewPanelExpenseItemViewModel : InvoiceQuickViewPanelItemViewModel
    {
        public InvoiceQuickViewPanelExpenseItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// The collections are returned as the model's own instances, so changes made through them
        /// change the model.
        /// </summary>
        public List<OrderDescriptionModel> Descriptions => Model.Descriptions;
        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
        public ObservableCollection<TagModel> TagModels => Model.Tags;
        public decimal? ActualCost => Model.ActualCost;
        public decimal? ExpenseActualCostByLinkedDocuments => Model.ExpenseActualCostByLinkedDocuments;

        public bool IncludeInTotal => Model.IncludeInTotal;
        public bool IncludeInPDF => Model.IncludeInPDF;
    }
}
