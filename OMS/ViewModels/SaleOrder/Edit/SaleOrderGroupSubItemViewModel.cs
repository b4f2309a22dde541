/*
 * A sale order line that sits inside a group and keeps a link to its group header row. Each
 * recalculation of amount, price or discount goes through the base order-line logic first, then
 * refreshes the header's amounts and the parent order's total. Edit permissions for assembly child
 * lines follow their own rules, and all other lines use the base rules.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.Calculator;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public class SaleOrderGroupSubItemViewModel : SaleOrderItemViewModel, IGroupSubItem
    {
        /// <summary>
        /// Null until HeaderItem is assigned, so the header getter yields null for a line that has
        /// never been attached to a group.
        /// </summary>
        private WeakReferenceEx<SaleOrderGroupItemViewModel> _headerItem;

        public SaleOrderGroupSubItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, SaleOrderItemService saleOrderItemService,
            ViewParams viewParams, NavigationExplorer navigationExplorer, MessageDialog messageDialog, Messenger messenger, TaxCodeService taxCodeService,
            UnitOfMeasureManager unitOfMeasureManager, IDiscountManager discountManager, CompanySettingsProvider companySettingsProvider, ItemService itemService,
            ICartonCaseManager cartonCaseManager, SecurityManager securityManager, IArchiveItemManager archiveItemManager, CustomDictionaryService customDictionaryService,
            ItemExpenseTemplateService itemExpenseTemplateService, ICalculatorManager calculatorManager, DynamicDictionaryService dynamicDictionaryService, ISaleOrderAllocationTypeManager saleOrderAllocationTypeManager)
            : base(validationManager, saleOrderItemService, navigationManager, viewParams, navigationExplorer, messageDialog, messenger, taxCodeService, unitOfMeasureManager, discountManager, companySettingsProvider, itemService,
                cartonCaseManager, securityManager, archiveItemManager, customDictionaryService, itemExpenseTemplateService, calculatorManager, dynamicDictionaryService, saleOrderAllocationTypeManager)
        {
        }

        public SaleOrderGroupItemViewModel HeaderItem
        {
            get => _headerItem?.Target;
            // Each assignment wraps the new header in a fresh WeakReferenceEx and replaces the
            // previous one.
            set => _headerItem = new WeakReferenceEx<SaleOrderGroupItemViewModel>(value);
        }

        public decimal? OrderedInGroup { get => Model.OrderedInGroup; set => SetProperty(() => OrderedInGroup, () => Model.OrderedInGroup, Model, value); }

        public override bool IsAssemblyItemChild => Model.IsAssemblyItemChild;

        /// <summary>
        /// Short-circuits on IsAssemblyItemChild, so the header is consulted only for assembly
        /// children. Example: a child whose header is unprocessed, not production-allocated and
        /// whose order is not an estimate is view-only.
        /// </summary>
        public bool OnlyViewAssemblyChild => IsAssemblyItemChild && !HeaderItem.AllocationType.IsProduction() && !ParentViewModel.IsEstimate && !HeaderItem.Model.IsProcessed;

        protected override bool SearchItemsWithGroup => false;

        public override void CalculateAmount()
        {
            base.CalculateAmount();
            // Runs after the base recalculation so the header and order totals read this line's
            // updated amount.
            UpdateGroupInfo();
        }

        protected override async Task CalculateItemPrice()
        {
            await base.CalculateItemPrice();
            // Same ordering as CalculateAmount: the price settles first, then the group and order
            // totals are refreshed.
            UpdateGroupInfo();
        }

        public override async Task<SaleOrderItemViewModel> SetItemAsync(SellingItemModel value, bool skipPriceLevelInfoUpdate = false, bool skipDuplicates = default,
           IList<SaleOrderItemViewModel> orderItems = default, bool skipItemVariations = false, bool skipCheckRequiredAcknowledgement = false,
           bool skipCheckSubstituteAndRelatedItems = false, bool skipAddChildAssemblyItems = false, bool skipItemWizard = false,
           decimal? overrideQty = null, decimal? overridePiecesPerUnit = null, DimensionGroupModel dimensionGroup = null, bool optimizedOnFileUpload = false,
           decimal? qty = null, decimal? casePack = null, bool updateRate = true, IList<SaleOrderItemViewModel> viewModels = null)
        {
            // Passes on only some options. Arguments such as overrideQty, orderItems,
            // skipAddChildAssemblyItems, qty and casePack are not forwarded, so the base defaults
            // apply to them.
            var addedItem = await base.SetItemAsync(value, skipPriceLevelInfoUpdate, skipDuplicates,
                skipCheckRequiredAcknowledgement: skipCheckRequiredAcknowledgement,
                skipCheckSubstituteAndRelatedItems: skipCheckSubstituteAndRelatedItems, skipItemWizard: skipItemWizard, dimensionGroup: dimensionGroup);
            return addedItem;
        }

        public override void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
        {
            base.ApplyDiscount(rate, ref original, taxable, discountAmount);

            // The header is refreshed only when the discount was not applied to the whole group.
            // The order total below is recalculated in every case, even without a header.
            if (HeaderItem != null && !DiscountAppliedToGroup)
            {
                HeaderItem.UpdateFooterAndHeaderAmount();
            }

            ParentViewModel.CalculateTotalAmount();
        }

        protected override void SelectedInternal()
        {
            // Replaces the base behaviour without calling it and only asks the header, if any, to
            // recheck its selection state.
            HeaderItem?.CheckSelected();
        }

        protected override void SetNotEmptyItemInternal()
        {
            base.SetNotEmptyItemInternal();
            // Defaults the in-group quantity to the ordered quantity, or to 1 when that is null.
            // Example: Ordered 3 gives 3, Ordered null gives 1. It writes to Model directly,
            // bypassing the property setter.
            if (!OrderedInGroup.HasValue)
            {
                Model.OrderedInGroup = Ordered ?? 1;
            }
        }

        public override void UpdateCanEditSettings()
        {
            // Raised first so bindings to the view-only flag refresh before the permission flags
            // change.
            RaisePropertyChanged(() => OnlyViewAssemblyChild);
            
            if (IsAssemblyItemChild)
            {
                if (OnlyViewAssemblyChild)
                {
                    // A view-only child can still be deleted while unprocessed, but its item and
                    // quantity stay locked.
                    CanDeleteItem = !IsProcessed;
                    CanChange = CanChangeQty = false;
                }
                else
                {
                    CanDeleteItem = CanChange = CanChangeQty = true;
                }

                // For assembly children, voiding follows the processed state whether or not the
                // line is view-only.
                CanVoidItem = IsProcessed;
            }
            else
            {
                base.UpdateCanEditSettings();
            }
        }

        #region Private Methods

        private void UpdateGroupInfo()
        {
            // With no header, this does nothing, so the order total is not recalculated here
            // either.
            if (HeaderItem != null)
            {
                HeaderItem.UpdateFooterAndHeaderAmount();
                ParentViewModel.CalculateTotalAmount();
            }
        }

        /// <summary>
        /// Explicit interface implementation that maps the group's IsHidden straight onto the base
        /// property.
        /// </summary>
        bool IGroupSubItem.IsHidden { get => base.IsHidden; set => base.IsHidden = value; }

        #endregion
    }
}
