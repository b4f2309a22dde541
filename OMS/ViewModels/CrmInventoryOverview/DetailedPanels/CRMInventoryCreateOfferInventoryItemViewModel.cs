using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.CrmInventoryOverview.DetailedPanels
{
    /// <summary>
    /// Row view model for one inventory item in the create-offer panel. Most values read straight
    /// through to Model; selection, suggested price and the two PDF flags live only on the view
    /// model.
    /// </summary>
    public class CRMInventoryCreateOfferInventoryItemViewModel : NotificationObject, ISelectableItemViewModel
    {
        /// <summary>
        /// The parent is held through a weak reference, so a row kept by the grid does not keep the
        /// panel alive. ParentViewModel returns null once the panel has been collected or was never
        /// set.
        /// </summary>
        private WeakReferenceEx<CRMInventoryCreateOfferDetailedPanelViewModel> _parentViewModel;

        /// <summary>
        /// Coppies the <see cref="Price"/> into the <see cref="SuggestedPrice"/> of the selected <see cref="CRMInventoryCreateOfferInventoryItemViewModel"/>.
        /// </summary>
        public DelegateCommand CopyToSuggestedPriceCommand => GetCommand(() => CopyToSuggestedPriceCommand, CopyToSuggestedPrice);

        /// <summary>
        /// The parent <see cref="CRMInventoryCreateOfferDetailedPanelViewModel"/>.
        /// </summary>
        public CRMInventoryCreateOfferDetailedPanelViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<CRMInventoryCreateOfferDetailedPanelViewModel>(value); }
        }

        /// <summary>
        /// The <see cref="CRMInventoryCreateOfferInventoryItemDto"/> model.
        /// </summary>
        public CRMInventoryCreateOfferInventoryItemDto Model { get; set; }

        private bool _selected;

        /// <summary>
        /// Shows whether this row is selected in the parent <see cref="CRMInventoryCreateOfferDetailedPanelViewModel"/> items.
        /// </summary>
        public bool Selected { get => _selected; set => SetProperty(() => Selected, ref _selected, value); }

        /// <summary>
        /// <see cref="ItemDto.Name"/>
        /// </summary>
        public string Name => Model.Name;

        /// <summary>
        /// <see cref="ItemDto.Description"/>
        /// </summary>
        public string Description => Model.Description;

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.Qty"/>
        /// </summary>
        public decimal Qty => Model.Qty;
        
        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.IncomingPO"/>
        /// </summary>
        public decimal IncomingPO => Model.IncomingPO;

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.Total"/>
        /// </summary>
        public decimal Total => Model.Total;

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.Expected"/>
        /// </summary>
        public DateTime? Expected => Model.Expected;

        /// <summary>
        /// This flag is backed by a private field that nothing here assigns, so it stays false and
        /// does not follow the DTO value its summary points to.
        /// </summary>
        private bool _showQtyAndTotalAtPdf;

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.ShowQtyAndTotalAtPdf"/>
        /// </summary>
        public bool ShowQtyAndTotalAtPdf => _showQtyAndTotalAtPdf;

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.Lots"/>
        /// </summary>
        public IList<NameDto> Lots => Model.Lots;

        private bool _showLotNumberAtPdf;

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.ShowLotNumberAtPdf"/>
        /// </summary>
        public bool ShowLotNumberAtPdf => _showLotNumberAtPdf;

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.Price"/>
        /// </summary>
        public decimal Price
        {
            get { return Model.Price; }
            set { SetProperty(() => Price, () => Model.Price, Model, value); }
        }

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.SuggestedQty"/>
        /// </summary>
        public decimal SuggestedQty
        {
            get { return Model.SuggestedQty; }
            set { SetProperty(() => SuggestedQty, () => Model.SuggestedQty, Model, value); }
        }

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.UnitOfMeasureAbbreviation"/>
        /// </summary>
        public string UnitOfMeasureAbbreviation => Model.UnitOfMeasureAbbreviation;

        /// <summary>
        /// Suggested price is kept on the view model, not written to Model, so edits here never
        /// reach the DTO through this property. Null means no suggestion has been set.
        /// </summary>
        private decimal? _suggestedPrice;

        /// <summary>
        /// <see cref="CRMInventoryCreateOfferInventoryItemDto.SuggestedPrice"/>
        /// </summary>
        public decimal? SuggestedPrice
        {
            get { return _suggestedPrice; }
            set
            {
                _suggestedPrice = value;
                RaisePropertyChanged(() => SuggestedPrice);
            }
        }

        /// <summary>
        /// Selection is set by the owner rather than through a public setter, so Selected stays
        /// read-only to bindings. It raises change notification even when the value is the same.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// This overwrites any suggestion already entered. For example, Price 12.50 with
        /// SuggestedPrice 10 leaves SuggestedPrice at 12.50.
        /// </summary>
        private void CopyToSuggestedPrice()
        {
            SuggestedPrice = Price;
        }
    }
}
