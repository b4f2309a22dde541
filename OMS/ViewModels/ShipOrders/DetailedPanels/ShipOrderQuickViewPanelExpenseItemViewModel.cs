/*
 * Expense-line version of the quick-view line item. It adds read-only pass-throughs for the
 * model's descriptions, notes, tags and its include-in-total and include-in-PDF flags. Each getter
 * reads the current Model at access time, so nothing is cached here.
 */
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Notes;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.ShipOrders.DetailedPanels
{
    public class ShipOrderQuickViewPanelExpenseItemViewModel : ShipOrderQuickViewPanelItemViewModel
    {
        public ShipOrderQuickViewPanelExpenseItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public List<OrderDescriptionModel> Descriptions => Model.Descriptions;

        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

        /// <summary>
        /// This Tags reads Model.Tags and hides the base class's own Tags collection. Code holding
        /// a base-typed reference still gets the base collection, which starts empty.
        /// </summary>
        public ObservableCollection<TagModel> Tags => Model.Tags;

        public bool IncludeInTotal => Model.IncludeInTotal;

        public bool IncludeInPDF => Model.IncludeInPDF;
    }
}
