/*
 * Represents one possible cost source for a customer credit line as a selectable option in a list.
 * InitializeFromDto copies a cost source DTO into private-set properties, then derives
 * CheckboxLabel and Description from the source type. ToDto copies the same data fields back out.
 * Changing IsSelected calls the virtual OnSelected or OnDeselected hooks, which subclasses can
 * override. OpenSourceDocumentCommand maps the source type to a transaction type and opens the
 * referenced invoice, purchase order or adjustment through the navigation helper.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.DetailedPanels;

namespace OMS.ViewModels.CustomerCredit.DetailedPanels.CostOptions;

public class BaseCostOptionViewModel : BaseViewModel
{
    #region Fields

    private bool _isSelected;
    private string _description;
    private string _checkboxLabel;
    private CustomerCreditCostSourceType _sourceType;
    private decimal _calculatedCost;
    private DateTime? _sourceDate;
    private long? _sourceReferenceId;
    private string _sourceReferenceName;
    // Stores the customer credit detail line this option represents
    private long _customerCreditItemId;
    private long _itemId;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    #endregion

    #region Properties

    /// <summary>
    /// The change notification is raised on every set, even when the value is unchanged. The
    /// OnSelected or OnDeselected hook runs only on a real change, so setting true twice in a row
    /// calls OnSelected once.
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            var changed = _isSelected != value;
            _isSelected = value;
            RefreshProperty(() => IsSelected);
            if (changed)
            {
                if (value)
                    OnSelected();
                else
                    OnDeselected();
            }
        }
    }

    /// <summary>
    /// Description and CheckboxLabel are set only by SetLabelsForSourceType, so they stay null
    /// until InitializeFromDto runs with a source type that the switch handles.
    /// </summary>
    public string Description
    {
        get => _description;
        private set
        {
            _description = value;
            RefreshProperty(() => Description);
        }
    }

    public string CheckboxLabel
    {
        get => _checkboxLabel;
        private set
        {
            _checkboxLabel = value;
            RefreshProperty(() => CheckboxLabel);
        }
    }

    /// <summary>
    /// SourceType decides the checkbox text, whether the source document can be opened, and which
    /// kind of transaction is opened.
    /// </summary>
    public CustomerCreditCostSourceType SourceType
    {
        get => _sourceType;
        private set
        {
            _sourceType = value;
            RefreshProperty(() => SourceType);
        }
    }

    public decimal CalculatedCost
    {
        get => _calculatedCost;
        private set
        {
            _calculatedCost = value;
            RefreshProperty(() => CalculatedCost);
        }
    }

    public DateTime? SourceDate
    {
        get => _sourceDate;
        private set
        {
            _sourceDate = value;
            RefreshProperty(() => SourceDate);
        }
    }

    /// <summary>
    /// This is the Id of the document opened by OpenSourceDocument; when it is null the command
    /// does nothing.
    /// </summary>
    public long? SourceReferenceId
    {
        get => _sourceReferenceId;
        private set
        {
            _sourceReferenceId = value;
            RefreshProperty(() => SourceReferenceId);
        }
    }

    public string SourceReferenceName
    {
        get => _sourceReferenceName;
        private set
        {
            _sourceReferenceName = value;
            RefreshProperty(() => SourceReferenceName);
        }
    }

    public long CustomerCreditItemId
    {
        get => _customerCreditItemId;
        private set
        {
            _customerCreditItemId = value;
            RefreshProperty(() => CustomerCreditItemId);
        }
    }

    public long ItemId
    {
        get => _itemId;
        private set
        {
            _itemId = value;
            RefreshProperty(() => ItemId);
        }
    }

    /// <summary>
    /// Whether this option can be selected (has data).
    /// Override in derived classes if needed.
    /// </summary>
    public virtual bool CanSelect => true;

    /// <summary>
    /// Error message if option cannot be selected.
    /// </summary>
    public virtual string ErrorMessage => string.Empty;

    /// <summary>
    /// Whether this source type has a document that can be opened
    /// </summary>
    public bool CanOpenSourceDocument =>
        SourceType == CustomerCreditCostSourceType.FromInvoiceInventory ||
        SourceType == CustomerCreditCostSourceType.FromInvoiceNotTrackable ||
        SourceType == CustomerCreditCostSourceType.FromInvoicePONotTrackable ||
        SourceType == CustomerCreditCostSourceType.CustomerPurchaseOrder ||
        SourceType == CustomerCreditCostSourceType.ItemPurchaseOrder ||
        SourceType == CustomerCreditCostSourceType.InventoryAdjustment;

    /// <summary>
    /// Command to open the source transaction
    /// </summary>
    public DelegateCommand OpenSourceDocumentCommand =>
        GetCommand(() => OpenSourceDocumentCommand, OpenSourceDocument);

    #endregion

    #region Constructor

    /// <summary>
    /// The navigation manager, messenger and view params go to the base view model; only the
    /// transaction navigation helper is kept here, for opening source documents.
    /// </summary>
    public BaseCostOptionViewModel(
        ITransactionNavigationHelper transactionNavigationHelper,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Initializes the option from a DTO.
    /// </summary>
    public void InitializeFromDto(Models.Shared.CustomerCredit.CustomerCreditCostSourceDto dto)
    {
        // Every data property is assigned before the labels are built, because the label text
        // reads SourceReferenceName, SourceDate and CalculatedCost. Building the labels earlier
        // would use defaults or values left from a previous DTO.
        CustomerCreditItemId = dto.CustomerCreditItemId;
        ItemId = dto.ItemId;
        SourceType = dto.CostSource;
        CalculatedCost = dto.CalculatedCost;
        SourceDate = dto.SourceDate;
        SourceReferenceId = dto.SourceReferenceId;
        SourceReferenceName = dto.SourceReferenceName;

        // Set labels and descriptions based on source type
        SetLabelsForSourceType(dto.CostSource);
    }

    /// <summary>
    /// Converts this option to a DTO.
    /// </summary>
    public Models.Shared.CustomerCredit.CustomerCreditCostSourceDto ToDto()
    {
        // Only the data fields round-trip. CheckboxLabel and Description are not in the DTO but
        // are rebuilt by InitializeFromDto from the source type, and IsSelected is not carried at
        // all.
        return new Models.Shared.CustomerCredit.CustomerCreditCostSourceDto
        {
            CustomerCreditItemId = CustomerCreditItemId,
            ItemId = ItemId,
            CostSource = SourceType,
            CalculatedCost = CalculatedCost,
            SourceDate = SourceDate,
            SourceReferenceId = SourceReferenceId,
            SourceReferenceName = SourceReferenceName,
        };
    }

    /// <summary>
    /// Sets the CheckboxLabel and Description based on the cost source type.
    /// </summary>
    private void SetLabelsForSourceType(CustomerCreditCostSourceType? sourceType)
    {
        // A null source type leaves the labels as they were; so does any enum value not listed in
        // the switch, since the switch has no default case.
        if (!sourceType.HasValue)
            return;

        switch (sourceType.Value)
        {
            case CustomerCreditCostSourceType.FromInvoiceInventory:
                CheckboxLabel = "Use Related Invoice Cost (Inventory)";
                // For document sources the description is a prefix plus the reference name, with "
                // - Date: " and the date as MM/dd/yyyy appended only when SourceDate has a value;
                // with reference name INV-100 and no date the result is "From Invoice: INV-100".
                Description = $"From Invoice: {SourceReferenceName}" +
                             (SourceDate.HasValue ? $" - Date: {SourceDate:MM/dd/yyyy}" : "");
                break;

            case CustomerCreditCostSourceType.FromInvoiceNotTrackable:
                CheckboxLabel = "Use Related Invoice Cost (Non-Trackable)";
                Description = $"From Invoice: {SourceReferenceName}" +
                             (SourceDate.HasValue ? $" - Date: {SourceDate:MM/dd/yyyy}" : "");
                break;
            case CustomerCreditCostSourceType.FromInvoicePONotTrackable:
                CheckboxLabel = "Use Related Invoice Cost (PO Non-Trackable)";
                Description = $"From Invoice: {SourceReferenceName}" +
                            (SourceDate.HasValue ? $" - Date: {SourceDate:MM/dd/yyyy}" : "");
                break;
            case CustomerCreditCostSourceType.CustomerPurchaseOrder:
                CheckboxLabel = "Use Customer's Most Recent Purchase Order";
                Description = $"From PO: {SourceReferenceName}" +
                             (SourceDate.HasValue ? $" - Date: {SourceDate:MM/dd/yyyy}" : "");
                break;

            case CustomerCreditCostSourceType.ItemPurchaseOrder:
                CheckboxLabel = "Use Item's Most Recent Purchase Order";
                Description = $"From PO: {SourceReferenceName}" +
                             (SourceDate.HasValue ? $" - Date: {SourceDate:MM/dd/yyyy}" : "");
                break;

            case CustomerCreditCostSourceType.InventoryAdjustment:
                CheckboxLabel = "Use Inventory Adjustment Cost";
                Description = $"From Adjustment: {SourceReferenceName}" +
                             (SourceDate.HasValue ? $" - Date: {SourceDate:MM/dd/yyyy}" : "");
                break;

            case CustomerCreditCostSourceType.ItemAvgCost:
                CheckboxLabel = "Use Item Average Cost";
                // The average and last cost options show an amount instead of a document, using
                // the current culture's currency format; 12.5 under a US culture gives "Item AVG
                // Cost: $12.50".
                Description = $"Item AVG Cost: {CalculatedCost:C}";
                break;

            case CustomerCreditCostSourceType.ItemLastCost:
                CheckboxLabel = "Use Item Last Cost";
                Description = $"Item Last Cost: {CalculatedCost:C}";
                break;
        }
    }

    /// <summary>
    /// Opens the source transaction in a tab
    /// </summary>
    private async void OpenSourceDocument()
    {
        // Both guards are needed: CanOpenSourceDocument limits opening to the six document source
        // types, and a missing reference Id leaves nothing to open.
        if (!SourceReferenceId.HasValue || !CanOpenSourceDocument)
            return;

        // Navigation exceptions are caught and dropped here; because the method is async void, an
        // exception escaping it would not reach the command that invoked it.
        try
        {
            var businessObjectType = GetBusinessObjectTypeForSource(SourceType);
            // A null result means the source type has no document; for every type allowed by
            // CanOpenSourceDocument, the mapping returns a value.
            if (businessObjectType.HasValue)
            {
                await _transactionNavigationHelper.OpenTransaction(
                    businessObjectType.Value,
                    SourceReferenceId.Value);
            }
        }
        catch
        {
            // Ignore navigation errors - invoice/PO might not be accessible
        }
    }

    /// <summary>
    /// Gets the BusinessObjectType for a given CustomerCreditCostSourceType
    /// </summary>
    private BusinessObjectType? GetBusinessObjectTypeForSource(CustomerCreditCostSourceType sourceType)
    {
        // Maps the three invoice sources to Invoice, the two purchase order sources to
        // PurchaseOrder, and InventoryAdjustment to Adjustment. This set must stay in step with
        // CanOpenSourceDocument; otherwise the command would skip an openable type or be enabled
        // for a type with no target.
        return sourceType switch
        {
            // Invoice sources
            CustomerCreditCostSourceType.FromInvoiceInventory => BusinessObjectType.Invoice,
            CustomerCreditCostSourceType.FromInvoiceNotTrackable => BusinessObjectType.Invoice,
            CustomerCreditCostSourceType.FromInvoicePONotTrackable => BusinessObjectType.Invoice,

            // Purchase Order sources
            CustomerCreditCostSourceType.CustomerPurchaseOrder => BusinessObjectType.PurchaseOrder,
            CustomerCreditCostSourceType.ItemPurchaseOrder => BusinessObjectType.PurchaseOrder,

            // Adjustment
            CustomerCreditCostSourceType.InventoryAdjustment => BusinessObjectType.Adjustment,

            // Item average or last cost are not source documents that can be opened
            _ => null
        };
    }

    /// <summary>
    /// Called when the option is selected. Override to perform custom selection logic.
    /// </summary>
    protected virtual void OnSelected()
    {
    }

    /// <summary>
    /// Called when the option is deselected. Override to clean up or reset state.
    /// </summary>
    protected virtual void OnDeselected()
    {
    }

    #endregion
}
