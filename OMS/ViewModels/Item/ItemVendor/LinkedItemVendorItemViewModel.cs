/*
 * Wraps one vendor link of an item as an editable grid row, passing Cost, Discount, Preferred,
 * CustomDescription, Notes and LastCost straight through to the underlying model and raising
 * change notices. LastCost is edited in two steps: EditLastCostCommand copies the current value
 * into TempLastCost and sets LastCostEditing, and ApplyLastCostCommand writes TempLastCost back to
 * the model and ends editing. UpdateLastCost fetches the stored last cost for the current item and
 * vendor pair. A row flagged IsEmptyItem becomes a real row through InitValidation the first time
 * its vendor selection changes.
 */
using System.Collections.ObjectModel;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ItemVendor;

public class LinkedItemVendorItemViewModel : LinkedItemVendorItemBaseViewModel<LinkedItemVendorModel>
{
    /// <summary>
    /// Used only by UpdateLastCost to look up the stored vendor item.
    /// </summary>
    private readonly VendorItemsService _vendorItemsService;
    
    /// <summary>
    /// Backing state for the two-step last cost edit; TempLastCost holds the pending value so the
    /// model keeps its old LastCost until apply.
    /// </summary>
    private bool _lastCostEditing;
    private decimal? _tempLastCost;

    public LinkedItemVendorItemViewModel(IValidationManager validationManager, ViewParams viewParams, VendorService vendorService,
        NavigationExplorer navigationExplorer, NavigationManager navigationManager, Messenger messenger, VendorItemGroupService vendorItemGroupService, VendorItemsService vendorItemsService)
        : base(validationManager, viewParams, vendorService, navigationExplorer, navigationManager, messenger, vendorItemGroupService)
    {
        _vendorItemsService = vendorItemsService;
    }

    public DelegateCommand EditLastCostCommand => GetCommand(() => EditLastCostCommand, () =>
    {
        TempLastCost = LastCost;
        LastCostEditing = true;
    });
    
    public DelegateCommand ApplyLastCostCommand => GetCommand(() => ApplyLastCostCommand, ApplyLastCost);

    public long? VendorId => Model.VendorId;

    public decimal? Cost
    {
        get => Model.ListCost;
        set
        {
            Model.ListCost = value;
            RaisePropertyChanged(() => Cost);
        }
    }
   
    public decimal? Discount
    {
        get => Model.Discount;
        set
        {
            Model.Discount = value;
            RaisePropertyChanged(() => Discount);
        }
    }

    public bool Preferred
    {
        get => Model.Preferred;
        set
        {
            Model.Preferred = value;
            RaisePropertyChanged(() => Preferred);
        }
    }

    public string CustomDescription
    {
        get => Model.CustomDescription;
        set
        {
            Model.CustomDescription = value;
            RaisePropertyChanged(() => CustomDescription);
        }
    }

    public ObservableCollection<OrderNoteModel> Notes
    {
        get => Model.Notes;
        set
        {
            Model.Notes = value;
            RaisePropertyChanged(() => Notes);
        }
    }

    public decimal? LastCost
    {
        get => Model.LastCost;
        set
        {
            Model.LastCost = value;
            RaisePropertyChanged(() => LastCost);
        }
    }

    public bool LastCostEditing
    {
        get => _lastCostEditing;
        set
        {
            _lastCostEditing = value;
            RaisePropertyChanged(() => LastCostEditing);
        }
    }

    public decimal? TempLastCost
    {
        get => _tempLastCost;
        set
        {
            _tempLastCost = value;
            RaisePropertyChanged(() => TempLastCost);
        }
    }

    /// <summary>
    /// An id of 0 means no item or no vendor yet, so the cost is cleared instead of queried. A
    /// missing server record also yields null through the ?. access. The model is written directly,
    /// so LastCost is raised by hand at the end.
    /// </summary>
    protected override async void UpdateLastCost()
    {
        if (Model.ItemId != 0 && Model.VendorId != 0)
        {
            var linkedVendorItemModel = await _vendorItemsService.GetLinkedVendorItemAsync(Model.VendorId, Model.ItemId);

            Model.LastCost = linkedVendorItemModel?.LastCost;
        }
        else
        {
            Model.LastCost = null;
        }
        
        RaisePropertyChanged(() => LastCost);
    }

    /// <summary>
    /// When a placeholder row gets a vendor, InitValidation clears IsEmptyItem, so later vendor
    /// changes on the same row skip this step.
    /// </summary>
    private void OnSelectedVendorChanged(object sender, GenericEventArgs<VendorListDto> e)
    {
        if (IsEmptyItem) InitValidation();
    }

    /// <summary>
    /// Subscribes here and unsubscribes in DestroyInternal, so the handler lives exactly as long as
    /// the row.
    /// </summary>
    protected override void AttachEvents()
    {
        base.AttachEvents();

        SelectedVendorChanged += OnSelectedVendorChanged;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        SelectedVendorChanged -= OnSelectedVendorChanged;
    }

    /// <summary>
    /// Sets up the validation manager, enables it according to DefaultValidationMode, and marks the
    /// row as no longer a placeholder.
    /// </summary>
    public void InitValidation()
    {
        InitValidationManager();

        ValidationManager.Enabled = DefaultValidationMode;

        IsEmptyItem = false;
    }

    /// <summary>
    /// Commits the pending value and leaves edit mode; LastCost is raised by hand because the model
    /// is set directly.
    /// </summary>
    private void ApplyLastCost()
    {
        Model.LastCost = TempLastCost;
        RaisePropertyChanged(() => LastCost);
        
        LastCostEditing = false;
    }
}
