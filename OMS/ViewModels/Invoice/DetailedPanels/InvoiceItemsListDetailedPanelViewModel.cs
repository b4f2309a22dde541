/*
 * Wraps an InvoiceItemListViewModel in a detail panel that lets the user pick invoice items. On
 * the first call only, InitData configures the list's item type and invoice status filters,
 * requires a date range, sets this panel as the parent, and starts the list's initialization
 * without awaiting it. Save is allowed once at least one item is selected; it puts the selected
 * items' models into ViewParams under "OutputParameter" before the base save runs. Clearing
 * empties the list and resets its filter, and destroying the panel destroys the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Invoice;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.DetailedPanels.Models;
using OMS.ViewModels.Invoice.List.InvoiceItem;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.Invoice.DetailedPanels
{
    public class InvoiceItemsListDetailedPanelViewModel : DetailedPanelViewModel<InvoiceItemsListDetailedPanelModel>
    {
        #region Ctor

        public InvoiceItemsListDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            InvoiceItemListViewModel invoiceItemListViewModel)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            InvoiceItemList = invoiceItemListViewModel;
        }

        #endregion

        #region Properties

        public InvoiceItemListViewModel InvoiceItemList { get; private set; }

        #endregion

        #region Methods

        protected override void InitData(InvoiceItemsListDetailedPanelModel param)
        {
            Model = param;

            // On later calls only Model is replaced; the list keeps the filters from the first
            // call, so new ItemTypes, InvoiceStatuses or ExcludeNotLandedCostItems values do not
            // reach it.
            if (InvoiceItemList.IsInitialized)
            {
                return;
            }

            InvoiceItemList.ExcludeNotLandedCostItems = param.ExcludeNotLandedCostItems;

            // A null or empty ItemTypes falls back to the four default types below, so an empty
            // list never means "no item types".
            if (Model.ItemTypes != null && Model.ItemTypes.Count > 0)
            {
                InvoiceItemList.ExternalItemTypes = Model.ItemTypes;
            }
            else
            {
                InvoiceItemList.ExternalItemTypes = new List<Shared.Common.Enums.Item.ItemType>
                {
                    Shared.Common.Enums.Item.ItemType.InventoryItem,
                    Shared.Common.Enums.Item.ItemType.NonInventoryItem,
                    Shared.Common.Enums.Item.ItemType.Service,
                    Shared.Common.Enums.Item.ItemType.AssemblyItem
                };
            }

            // Same rule for statuses: null or empty gives Open, Closed and Voided.
            if (Model.InvoiceStatuses != null && Model.InvoiceStatuses.Count > 0)
            {
                InvoiceItemList.ExternalStatuses = Model.InvoiceStatuses;
            }
            else
            {
                InvoiceItemList.ExternalStatuses = new List<Shared.Common.Enums.Invoice.InvoiceType>
                {
                    Shared.Common.Enums.Invoice.InvoiceType.Open,
                    Shared.Common.Enums.Invoice.InvoiceType.Closed,
                    Shared.Common.Enums.Invoice.InvoiceType.Voided
                };
            }

            InvoiceItemList.DateRangeRequired = true;
            InvoiceItemList.ParentViewModel = this;
            // Not awaited, so InitData returns while the list is still initializing.
            InvoiceItemList.Initialize().Forget();
        }

        protected override void ClearDataInternal()
        {
            // Skipped for a list that is not yet initialized, which also leaves its filter
            // untouched.
            if (InvoiceItemList != null && InvoiceItemList.IsInitialized)
            {
                InvoiceItemList.Items?.Clear();
                InvoiceItemList.NoItems = true;
                InvoiceItemList.ClearFilterCommand?.Execute();
            }
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (InvoiceItemList != null)
            {
                InvoiceItemList.Destroy();
                InvoiceItemList = null;
            }
        }

        protected override bool CanSave()
        {
            // True only when Items exists and at least one item is selected.
            return InvoiceItemList?.Items != null && InvoiceItemList.Items.Count(x => x.Selected) > 0;
        }

        protected override Task Save()
        {
            var selectedItem = InvoiceItemList.Items.Where(x => x.Selected).ToList();

            // With no selection, OutputParameter keeps its previous value and the base save still
            // runs.
            if (selectedItem.Count > 0)
            {
                ViewParams["OutputParameter"] = selectedItem.Select(x => x.Model).ToList();
            }

            return base.Save();
        }

        #endregion
    }
}
