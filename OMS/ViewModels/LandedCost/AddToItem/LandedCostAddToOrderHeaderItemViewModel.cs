/*
 * Backs a header row in the list of order lines that receive landed cost; it groups child rows
 * that can be collapsed, with a row number and read-only line details. It can be selected unless
 * the parent's applied split mode is OrderLevel or OrderItem. Its CBM is recalculated through the
 * carton case manager. The carton CBM rules used come from the item's selling or purchase rules,
 * depending on the order's document type.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.LandedCost.AddToItem.Base;
using OMS.ViewModels.LandedCost.AddToItem.Enums;

namespace OMS.ViewModels.LandedCost.AddToItem;

public class LandedCostAddToOrderHeaderItemViewModel : LandedCostAddToOrderItemBaseViewModel
{
    private readonly ICartonCaseManager _cartonCaseManager;
    private int _rowNumber;
    private bool _isItemsHidden;
    private ObservableRangeCollection<LandedCostAddToOrderItemBaseViewModel> _orderItems;

    public LandedCostAddToOrderHeaderItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        Messenger messenger,
        NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        ICartonCaseManager cartonCaseManager)
        : base(validationManager, viewParams, messenger, navigationManager, transactionNavigationHelper)
    {
        _cartonCaseManager = cartonCaseManager;
        OrderItems = new ObservableRangeCollection<LandedCostAddToOrderItemBaseViewModel>();
    }
        
    public DelegateCommand CollapseItemsCommand =>
        GetCommand<DelegateCommand>(() => CollapseItemsCommand, CollapseItems);
            
    /// <summary>
    /// Each assignment notifies, so the view shows the number whenever it is reassigned.
    /// </summary>
    public int RowNumber { get => _rowNumber; set { _rowNumber = value; RaisePropertyChanged(() => RowNumber); } }

    public bool IsItemsHidden
    {
        get => _isItemsHidden;
        set
        {
            _isItemsHidden = value;
            RaisePropertyChanged(() => IsItemsHidden);
        }
    }

    public ObservableRangeCollection<LandedCostAddToOrderItemBaseViewModel> OrderItems
    {
        get => _orderItems;
        set => _orderItems = value;
    }

    public NameDto Order => Model.Order;

    /// <summary>
    /// The vendor shown is the model's owner name.
    /// </summary>
    public string VendorName => Model.OwnerName;

    public string ItemName => Model.ItemName;

    public string ItemDescription => Model.ItemDescription;

    public decimal Cost => Model.Cost;

    public decimal ItemAmount => Model.ItemAmount;

    public decimal Qty => Model.Qty;

    public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;

    public decimal? CBM => Model.CBM;

    public override LandedCostAddToOrderItemType LandedCostAddToOrderItemType => LandedCostAddToOrderItemType.HeaderOrderItem;

    /// <summary>
    /// With no parent, or no applied split mode yet, the row is selectable. With OrderLevel or
    /// OrderItem it is not; any other mode allows selection.
    /// </summary>
    public override bool CanSelect
    {
        get
        {
            if (ParentViewModel?.AppliedSplitModeType != null)
            {
                return ParentViewModel.AppliedSplitModeType != LandedCostSplitModeType.OrderLevel &&
                    ParentViewModel.AppliedSplitModeType != LandedCostSplitModeType.OrderItem;
            }

            return true;
        }
    }

    /// <summary>
    /// CBM has no setter, so the model is updated directly and the change raised by hand.
    /// </summary>
    public void RecalculateCbm()
    {
        Model.CBM = _cartonCaseManager.CalculateCbm(GetCartonCaseManagerModel());
        RaisePropertyChanged(() => CBM);
    }

    /// <summary>
    /// Invoices, sale orders, sales quotations, customer credits and export RMAs use the item's
    /// selling rules; other document types use the purchase rules. Without an order the rule list
    /// stays empty.
    /// </summary>
    private CartonCaseManagerModel GetCartonCaseManagerModel()
    {
        IList<CartonCBMRuleDto> cartonCBMRules = new List<CartonCBMRuleDto>();

        if (Order != null)
        {
            if (Order.BusinessObjectType == BusinessObjectType.Invoice ||
                Order.BusinessObjectType == BusinessObjectType.SaleOrder ||
                Order.BusinessObjectType == BusinessObjectType.SalesQuotation ||
                Order.BusinessObjectType == BusinessObjectType.CustomerCredit ||
                Order.BusinessObjectType == BusinessObjectType.ExportRMA)
            {
                cartonCBMRules = Model.ItemModel?.AdditionalInfo?.SellingCartonCBMRules;
            }
            else
            {
                cartonCBMRules = Model.ItemModel?.AdditionalInfo?.PurchaseCartonCBMRules;
            }

        }
            
        // A missing item model, missing additional info or missing rule list all give null here;
        // it is replaced by an empty list so the projection below works.
        cartonCBMRules ??= new List<CartonCBMRuleDto>();
            
        return new CartonCaseManagerModel
        {  
            QtyCasePack = Model.QtyCasePack,
            CasePack = Model.CasePack,
            Qty = Model.Qty,
            UnitOfMeasure = UnitOfMeasure,
            CartonCbmRule = Model.CartonCBMRule,
            ItemTotalCartonCBM = Model.ItemModel?.AdditionalInfo?.ItemTotalCartonCBM,
            AllCartonCbmRules = cartonCBMRules.OfType<ICartonCbmRule>().ToList()
        };  
    }

    private void ChangeItemsVisibility(bool isVisible) => IsItemsHidden = !isVisible;

    /// <summary>
    /// Toggles IsItemsHidden the same way the header on the source side does.
    /// </summary>
    private void CollapseItems() => ChangeItemsVisibility(IsItemsHidden);

    public override string ToString() => ItemName ?? base.ToString();
}
