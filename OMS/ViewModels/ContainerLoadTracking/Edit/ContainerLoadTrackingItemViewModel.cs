/*
 * Edits one item row of a container load tracking record on top of ContainerLoadTrackingItemModel,
 * tied to a ContainerLoadTrackingViewModel parent. The loaded quantity CltQty drives the row.
 * Changing it runs SetCltQty, which recomputes the remaining quantity, the case and pallet figures
 * through ICartonCaseManager, the CBM and the parent total, and it can push the value to the
 * parent's bulk total. Roundup runs the other way, taking a quantity from the carton manager and
 * writing it back. Row numbers and the empty and header flags are set through IOrderItemRowNumber,
 * and commands open linked documents, vendors and the carton CBM rule selector.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

namespace OMS.ViewModels.ContainerLoadTracking.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class ContainerLoadTrackingItemViewModel : EditItemWithCustomDataViewModel<ContainerLoadTrackingItemModel, ContainerLoadTrackingViewModel>, 
        IOrderItemRowNumber,
        ISelectableItemViewModel
    {
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICartonCaseManager _cartonCaseManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        
        private int? _rowOrderNumber;
        private int? _rowOrderNumberGroupEndNumber;
        /// <summary>
        /// Starts true, so a new row counts as blank until something marks it otherwise through
        /// IsEmptyItem or IOrderItemRowNumber.
        /// </summary>
        private bool _isEmptyItem = true;
        private bool _isHeader;
        private bool _selected;

        public ContainerLoadTrackingItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper,
            ICartonCaseManager cartonCaseManager,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog,
            CustomDictionaryService customDictionaryService)
            : base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _cartonCaseManager = cartonCaseManager;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
        }

        /// <summary>
        /// As in the expense row, only this public setter makes the parent re-check its commands;
        /// the interface setter only stores and raises.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseCanExecuteChanged(); } }
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

        public DelegateCommand OpenLinkedDocumentCommand
            => GetCommand<INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        public DelegateCommand OpenVendorEditFromListCommand
            => GetCommand<NameDto>(() => OpenVendorEditFromListCommand, OpenVendorEdit);
        public DelegateCommand CheckVendorDescriptionCommand
            => GetCommand(() => CheckVendorDescriptionCommand, CheckVendorDescription);

        /// <summary>
        /// Read-only here. The values are assigned through the IOrderItemRowNumber setters below,
        /// which also raise the matching public property.
        /// </summary>
        public int? RowOrderNumber => _rowOrderNumber;
        public int? RowOrderNumberGroupEndNumber => _rowOrderNumberGroupEndNumber;

        public bool IsEmptyItem { get => _isEmptyItem; set => SetProperty(ref _isEmptyItem, value); }
        public bool IsHeader { get => _isHeader; set => SetProperty(ref _isHeader, value); }
        int? IOrderItemRowNumber.RowOrderNumber { get => _rowOrderNumber; set { _rowOrderNumber = value; RaisePropertyChanged(() => RowOrderNumber); } }
        int? IOrderItemRowNumber.RowOrderNumberGroupEndNumber { get => _rowOrderNumberGroupEndNumber; set { _rowOrderNumberGroupEndNumber = value; RaisePropertyChanged(() => RowOrderNumberGroupEndNumber); } }
        bool IOrderItemRowNumber.IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }
        bool IOrderItemRowNumber.IsHeader { get => _isHeader; set { _isHeader = value; RaisePropertyChanged(() => IsHeader); } }

        /// <summary>
        /// Writes Model.Item straight through without validation. Descriptions and Notes are not
        /// rebuilt here; TryCreateDescriptions and TryCreateNotes do that.
        /// </summary>
        public SellingItemModel SelectedItem { get => Model.Item; set { Model.Item = value; RaisePropertyChanged(() => SelectedItem); } }
        
        public decimal? PoQty => Model.PoQty;
        public decimal? RemainingQty => Model.RemainingQty;

        /// <summary>
        /// Quantity of the purchase order rows this row leaves unfilled: the remaining quantity less
        /// the CLT quantity, never below zero.
        /// </summary>
        public decimal NotFillQty => Math.Max((Model.RemainingQty ?? 0) - (Model.CltQty ?? 0), 0);

        /// <summary>
        /// Kept on the view model only; nothing here writes it into Model.
        /// </summary>
        private decimal _overFilledQty;

        /// <summary>
        /// Quantity marked as over-filled when the purchase order rows are applied to an over-filled load.
        /// </summary>
        public decimal OverFilledQty { get => _overFilledQty; set => SetProperty(ref _overFilledQty, value); }

        /// <summary>
        /// Whether the row's item is tracked in lots (batches).
        /// </summary>
        public bool HasItemWithBatches => SelectedItem?.AdditionalInfo?.LotNumberedItem == true;

        /// <summary>
        /// Lots chosen for this row, each with the quantity taken from it.
        /// </summary>
        public IList<KeyValuePair<long, decimal>> SelectedBatches { get; set; } = new List<KeyValuePair<long, decimal>>();

        /// <summary>
        /// Whether the row is to be divided over its selected lots, which it is when more than one
        /// lot is chosen. With onlyCheck the row is left as it is.
        /// </summary>
        public bool DivideBySelectedBatches(bool onlyCheck)
        {
            // With lots [(7, 5), (9, 3)], divide is true, and unless onlyCheck is set the row
            // takes lot 7 with CltQty 5. With one lot or none, the row is left alone and false is
            // returned.
            var divide = SelectedBatches.Count > 1;
            if (!divide || onlyCheck)
            {
                return divide;
            }

            // Dividing keeps the first lot on this row; the quantity of the other lots leaves it.
            Model.CustomItemLotId = SelectedBatches[0].Key;
            // Set through CltQty rather than the model, so that SetCltQty recomputes the remaining
            // quantity, cases and CBM, and the parent's bulk total is updated unless prevented.
            CltQty = SelectedBatches[0].Value;
            return true;
        }

        /// <summary>
        /// Status of the purchase order row this row comes from.
        /// </summary>
        public OMS.Shared.Common.Enums.PurchaseOrder.PurchaseOrderItemStatus PurchaseItemStatus => Model.PurchaseItemStatus;

        /// <summary>
        /// The row's custom field values.
        /// </summary>
        public IList<OMS.Models.Shared.Dictionaries.CustomField.CustomFieldValueModel> CustomFields =>
            Model.CustomValuesEntities?.Where(x => x.CustomFieldValue != null).Select(x => x.CustomFieldValue).ToList()
            ?? new List<OMS.Models.Shared.Dictionaries.CustomField.CustomFieldValueModel>();
        public bool CanModify
        {
            get => Model.CanModify;
            set
            {
                Model.CanModify = value;
                RaisePropertyChanged(() => CanModify);
            }
        }

        /// <summary>
        /// Only a change that SetProperty reports runs SetCltQty and the bulk update; SetProperty
        /// is overridden below to also refresh the parent's commands. With no parent the test
        /// becomes null == false, which is false, so the bulk update is skipped; a parent with
        /// PreventSetTotalUnitQtyBulk set skips it as well.
        /// </summary>
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmptyItem))]
        [NumericMinValueRule(Order = 1, MinValue = 0, ErrorMessage = "The quantity can't be negative")]
        public decimal? CltQty { get => Model.CltQty; set { if (SetProperty(() => CltQty, () => Model.CltQty, Model, value)) { SetCltQty(value); if (ParentViewModel?.PreventSetTotalUnitQtyBulk == false) ParentViewModel.SetTotalUnitQtyBulk(value); } } }
        
        /// <summary>
        /// Item cost times loaded quantity, without landed cost: ItemCost 2.50 and CltQty 4 give
        /// 10.00, and if either is null the result is 0.
        /// </summary>
        public decimal Cogs => Model.ItemCost is not null && Model.CltQty is not null  ? (decimal)Model.ItemCost * (decimal)Model.CltQty : 0;

        public bool IsDescriptionChanged
        {
            get
            {
                var currentDescription = Descriptions?
                    .FirstOrDefault(x => x.ShowAsDefault)
                    ?.Text;
        
                // True only for a row with an item whose description differs from the row's
                // ShowAsDefault description, compared case-sensitively and culture-invariantly. A
                // null item description with a row description of "Blue" gives true, and an item
                // description of "Blue" with no default row description gives true. Both set to
                // "Blue" gives false.
                return SelectedItem is not null
                       &&(SelectedItem.Description is null && !string.IsNullOrWhiteSpace(currentDescription)
                          || (SelectedItem.Description is not null && !SelectedItem.Description.Equals(currentDescription, StringComparison.InvariantCulture)));
            }
        }
        
        public bool IsVendorDescriptionSet
        {
            get => Model.IsVendorDescriptionSet;
            set => Model.IsVendorDescriptionSet = value; 
        }

        public decimal LandedCostAmountPerItemAmount => Model.LandedCostAmountPerItemAmount;
        /// <summary>
        /// A per-unit figure, not scaled by quantity: ItemCost 2.50 plus landed cost of 0.40 per
        /// item gives 2.90. A null ItemCost counts as 0.
        /// </summary>
        public decimal TotalItem => (Model.ItemCost ?? 0) + LandedCostAmountPerItemAmount;
        public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;

        public IList<NameDto> Vendors => Model.Vendors;
        public IList<NameDto> PurchaseOrders => Model.PurchaseOrders;
        /// <summary>
        /// Wraps the single Model.Bill in a new list on each read, and the list is empty when there
        /// is no bill. This gives the same list shape as Vendors and PurchaseOrders.
        /// </summary>
        public IList<NameDto> Bills
        {
            get
            {
                if (Model.Bill is null)
                {
                    return new List<NameDto>();
                }

                return new List<NameDto>(){ Model.Bill };
            }
        }

        public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
        public List<OrderDescriptionModel> Descriptions
        {
            get => Model.Descriptions;
            set => SetProperty(() => Descriptions, () => Model.Descriptions, Model, value);
        }
        public ObservableCollection<TagModel> Tags => Model.Tags;

        public AttentionNeededReasonDto AttentionNeededReason { get => Model.AttentionNeededReason; set { Model.AttentionNeededReason = value; RaisePropertyChanged(() => AttentionNeededReason); } }
        public bool HasAttentionNeeded => AttentionNeededReason is not null;
        public string AttentionNeededUserName => Model.AttentionNeededUserName;
        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public bool IsValid()
        {
            // A row with HasUnhandledErrors fails regardless of HasErrors.
            if (HasUnhandledErrors)
            {
                return false;
            }

            return !HasErrors;
        }

        public void CheckVendorDescription()
        {
            // Nothing happens unless the description differs from the item's. With linking on but
            // not automated, the user is asked Yes/No and the answer is stored. With automation
            // on, the flag is set true without asking. Otherwise IsVendorDescriptionSet keeps its
            // earlier value.
            if (IsDescriptionChanged)
            {
                if (ParentViewModel.LinkItemDescriptionToVendor && !ParentViewModel.AutomateLinkingItemDescriptionToVendor)
                {
                    IsVendorDescriptionSet = _messageDialog.Show(Dictionary.m_wantToSetVendorDescription, MessageType.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                }
                
                if (ParentViewModel.AutomateLinkingItemDescriptionToVendor)
                {
                    IsVendorDescriptionSet = true;
                }
            }
        }
        
        /// <summary>
        /// Try to init Description from Model.Item (if any)
        /// </summary>
        public void TryCreateDescriptions()
        {
            // TryInitOrderDescriptions works on the model directly, so Descriptions is raised
            // after both branches for bindings to re-read it. With no item, the list is set to
            // null.
            if (SelectedItem != null)
            {
                Model.TryInitOrderDescriptions(BusinessObjectType.PurchaseOrderItem, SelectedItem.Description,
                    SelectedItem.SecondaryDescription, SelectedItem.DefaultDescriptionType);
            }
            else
            {
                Descriptions = null;
            }
            RaisePropertyChanged(nameof(Descriptions));
        }

        /// <summary>
        /// Try to init Notes from Model.Item.internal note (if any)
        /// </summary>
        public void TryCreateNotes(IList<OrderNoteModel> notes)
        {
            if(SelectedItem is not null)
            {
                // With an item, an empty notes list seeds Model.Notes from the item's internal
                // note, and then each supplied note is added. A null list adds nothing and skips
                // the seeding.
                if (notes is not null && notes.Count == 0)
                {
                    Model.TryInitOrderNotes(BusinessObjectType.PurchaseOrderItem, SelectedItem?.InternalNote);
                }

                if (notes is not null)
                {
                    // Iterates a copy of the supplied list.
                    foreach (var note in notes.ToList())
                    {
                        Model.Notes.AddNote(note);
                    }
                }
            }
            else
            {
                Descriptions = null;
            }
            RaisePropertyChanged(nameof(Notes));
        }

        public bool CanDelete()
        {
            // Deletion is refused only for a saved row (one with an Id) on an order that is no
            // longer Draft. Any row on a Draft order, or an unsaved row on any order, can be
            // deleted.
            if(ParentViewModel.Status != ContainerLoadOrderStatus.Draft 
                            && Model != null && Model.Id != null) return false;

            return true;
        }

        /// <summary>
        /// The steps run in this order: store and validate the quantity, recompute the remaining
        /// quantity, and rebuild the case and pallet figures from the new quantity. Then the
        /// warnings and case validation are refreshed, CBM is recalculated (which also refreshes
        /// the parent total), and RemainingQty and the derived properties are raised.
        /// </summary>
        public void SetCltQty(decimal? cltQty)
        {
            Model.CltQty = cltQty;
            
            RaisePropertyChanged(() => CltQty);
            this.Validate(() => CltQty);
            
            // The remaining quantity is the PO quantity less this load and the quantity already
            // used, floored at zero. PoQty 100, CltQty 30 and UsedQty 50 leave 20, while CltQty 60
            // would give -10 and is stored as 0. Null quantities count as 0.
            var remQty = (this.PoQty.GetValueOrDefault() - this.CltQty.GetValueOrDefault() - this.Model.UsedQty);
            this.Model.RemainingQty = remQty > 0 ? remQty : 0;

            // The case figures follow the quantity just stored, and the parent's
            // DoNotRecalculateQtyAfterUnitPerCaseUpdated flag is passed to the carton manager with
            // it.
            CalculateCasesByQty();
           
            RaisePropertyChanged(() => WarningsCasePack);
            RaisePropertyChanged(() => WarningsPallet);
            RevalidateCases();
            RecalculateCbm();
            // Recomputes the remaining quantity with the same formula and raises RemainingQty,
            // which the earlier assignment does not do.
            UpdateRemainingQty();
            
            RaisePropertyChanged(() => CBM);
            RaisePropertyChanged(() => Cogs);
            RaisePropertyChanged(() => TotalItem);
        }
        
        /// <summary>
        /// After a change, the parent is asked to re-check its commands. Nothing is raised when the
        /// value is unchanged, when skipCanExecuteRaise is set, or when there is no parent.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);

            if (result && !skipCanExecuteRaise)
            {
                ((NotificationObject)ParentViewModel)?.RaiseCanExecuteChanged();
            }

            return result;
        }

        /// <summary>
        /// Opens whichever document type the model carries, unlike OpenVendorEdit, which always
        /// opens a vendor. A null model, or one without an Id, is ignored.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model is null or { Id: null })
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value);
        }
        
        private void OpenVendorEdit(NameDto model)
        {
            if (model is null or { Id: null })
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, model.Id.Value);
        }

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        private void UpdateRemainingQty()
        {
            // Uses the same formula and floor at zero as SetCltQty; for example, PoQty 10, CltQty
            // 12 and UsedQty 0 store 0.
            var remQty = (this.PoQty.GetValueOrDefault() - this.CltQty.GetValueOrDefault() - this.Model.UsedQty);
            this.Model.RemainingQty = remQty > 0 ? remQty : 0;
            RaisePropertyChanged(() => RemainingQty);
        }

        #region CBM

            #region RelayCommand
                public DelegateCommand OpenCartonCBMSelectorCommand
                    => GetCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);
            #endregion

            #region Properties
                
                public bool IsCasedUom => UnitOfMeasure?.IsCased ?? false;
                
                /// <summary>
                /// Flags a case count that is not whole: CasePack 3.5 rounds to a different value
                /// and warns, 4 does not, and a null CasePack never warns. WarningsPallet does the
                /// same for NumberOfPallets.
                /// </summary>
                public bool WarningsCasePack => CasePack != null && Math.Round((decimal)CasePack) != CasePack;
                public bool WarningsPallet => NumberOfPallets != null && Math.Round((decimal)NumberOfPallets) != NumberOfPallets;
                
                /// <summary>
                /// A rule can be picked only for a saved item whose additional info reports
                /// purchase carton CBM rules, on a parent that uses cartons. A missing parent or
                /// missing info counts as no.
                /// </summary>
                public bool CanSelectCartonCBMRule => SelectedItem is { Id: {} } && (SelectedItem?.AdditionalInfo?.HasPurchaseCartonCBMRules ?? false)
                                                                                  && (ParentViewModel?.UseCartons ?? false);

                public decimal? CBM
                {
                    get => Model.CBM;
                    set => SetProperty(() => CBM, () => Model.CBM, Model, value);
                }
                public CartonCBMRuleDto SelectedCartonCBMRule
                {
                    get => Model.CartonCBMRule;
                    set => SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value);
                }
                public virtual decimal? QtyCasePack
                {
                    get => Model.QtyCasePack;
                    set => SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value);
                }
                public virtual decimal? CasePack => Model.CasePack; 
                public decimal? CasePerPallet => Model.CasePerPallet; 
                public decimal? NumberOfPallets => Model.NumberOfPallets; 
            #endregion
                
            /// <summary>
            /// The result is applied through ApplyCartonCaseManagerResult, which writes
            /// Model.CltQty directly instead of through CltQty, so the parent's SetTotalUnitQtyBulk
            /// is not called on this path.
            /// </summary>
            public void Roundup()
            {
                var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
                ApplyCartonCaseManagerResult(result);
            }
            
            /// <summary>
            /// The line's shipped quantity (CltQty) and case figures as the carton manager reads them.
            /// </summary>
            private OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel()
            {
                // Qty is the loaded quantity CltQty, and the selected carton CBM rule travels with
                // the case figures.
                return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
                {
                    QtyCasePack = Model.QtyCasePack,
                    CasePack = Model.CasePack,
                    CasePerPallet = Model.CasePerPallet,
                    NumberOfPallets = Model.NumberOfPallets,
                    Qty = CltQty,
                    UnitOfMeasure = UnitOfMeasure,
                    CartonCbmRule = SelectedCartonCBMRule
                };
            }

            /// <summary>
            /// Validates and raises the four case fields, and then lets the parent re-check its
            /// commands once the validation has run.
            /// </summary>
            private void RevalidateCases()
            {
                this.Validate(() => QtyCasePack);
                this.Validate(() => CasePack);
                this.Validate(() => CasePerPallet);
                this.Validate(() => NumberOfPallets);
                RaisePropertyChanged(() => QtyCasePack);
                RaisePropertyChanged(() => CasePack);
                RaisePropertyChanged(() => CasePerPallet);
                RaisePropertyChanged(() => NumberOfPallets);
                ((NotificationObject)ParentViewModel)?.RaiseCanExecuteChanged();
            }
         
            private void OpenCartonCBMSelector()
            {
                // Without a saved item there is no item id to pass to the selector, so nothing
                // opens.
                if(SelectedItem is not { Id: {} }){
                    return;
                }
                
                // The selector's input goes into ViewParams under InputParameter before the dialog
                // is shown. It limits the selector to this item and to purchase carton rules.
                ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel
                {
                    ItemId = SelectedItem.Id!.Value,
                    RuleType = CartonCBMRuleType.PurchaseCarton
                };

                var rule = _navigationExplorer
                    .ShowCartonCBMRuleSelectorEditDialog()
                    .GetOutputResult<CartonCBMRuleDto>();

                // A null result leaves the current rule in place.
                if(rule is not null){
                    SelectedCartonCBMRule = rule;
                }
            }

            public void CalculateCasesByQty()
            {
                // The result is written to the model fields directly, bypassing the property
                // setters. RevalidateCases then validates and raises all four.
                var result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
                Model.CasePack = result.CasePack;
                Model.QtyCasePack = result.QtyCasePack;
                Model.CasePerPallet = result.CasePerPallet;
                Model.NumberOfPallets = result.NumberOfPallets;
                RevalidateCases();
            }

            public void RecalculateCbm()
            {   
                // Setting CBM through its property goes through the SetProperty override, and the
                // parent total is refreshed after the new CBM is stored.
                CBM = _cartonCaseManager.CalculateCbm(GetCartonCaseManagerModel());
                ParentViewModel?.UpdateTotal();
                RaisePropertyChanged(() => CBM);
            }

            private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
            {
                // The carton manager's quantity replaces CltQty in the model, and the remaining
                // quantity and CBM are recomputed from it afterwards.
                Model.CltQty = result.OrderItemQty;
                this.Validate(() => CltQty);
                RaisePropertyChanged(() => CltQty);
                Model.QtyCasePack = null;
                Model.CasePack = result.CasePack;
                QtyCasePack = result.QtyCasePack;
                Model.CasePerPallet = result.CasePerPallet;
                Model.NumberOfPallets = result.NumberOfPallets;
                UpdateRemainingQty();
                RecalculateCbm();
                RevalidateCases();
                RaisePropertyChanged(() => WarningsCasePack);
                ParentViewModel?.UpdateTotal();
            }
            #endregion
    }
}
