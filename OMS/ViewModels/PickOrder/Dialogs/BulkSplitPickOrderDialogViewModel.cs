/*
 * Reads the pick order ids from the view params, then loads the active shipping zones for the user
 * to pick from. Saving is enabled only while the id list is not empty. It sends the ids and the
 * chosen zone, if any, to the server's bulk split and closes the window with the server's answer.
 * Cancelling closes it with false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.PickOrder;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.PickOrder.Dialogs
{
    /// <summary>
    /// Dialog that splits the pick orders whose ids come in ViewParams["Id"], optionally into one
    /// shipping zone, and returns true when the server did the split.
    /// </summary>
    public class BulkSplitPickOrderDialogViewModel : EditViewModel
    {
        private readonly PickOrderService _pickOrderService;
        private readonly ZoneService _zoneService;
        /// <summary>
        /// Starts as an empty list, so PickOrdersCount reads 0 and saving stays disabled when the
        /// view params carry no "Id" list.
        /// </summary>
        private IList<long> _pickOrderIds = new List<long>();
        private ObservableRangeCollection<NameDto> _shippingZones = new();
        private NameDto _selectedShippingZone;

        public BulkSplitPickOrderDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, PickOrderService pickOrderService, ZoneService zoneService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _pickOrderService = pickOrderService;
            _zoneService = zoneService;
        }

        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseChildControl>(() => CancelDialogCommand, CancelDialog);

        public int PickOrdersCount => _pickOrderIds.Count;

        public ObservableRangeCollection<NameDto> ShippingZones { get => _shippingZones; set { _shippingZones = value; RaisePropertyChanged(() => ShippingZones); } }

        public NameDto SelectedShippingZone { get => _selectedShippingZone; set { _selectedShippingZone = value; RaisePropertyChanged(() => SelectedShippingZone); } }

        protected override void InitViewParamsInternal()
        {
            // Without a List<long> under "Id", the empty default list stays in place.
            if (ViewParams.HasValue<List<long>>("Id"))
            {
                _pickOrderIds = ViewParams.Get<List<long>>("Id");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Only active zones are offered; the zone list is replaced as a whole, so the
            // ShippingZones setter raises its change.
            ShippingZones = new ObservableRangeCollection<NameDto>(await _zoneService.SearchByName(new ZoneFilter(NameFilter.Empty(), ActiveState.Active)));
            // PickOrdersCount is computed and has no setter, so its change is raised here, once
            // the ids are read and the zones are loaded.
            RaisePropertyChanged(() => PickOrdersCount);

            return true;
        }

        /// <summary>
        /// For example, with three ids the command is enabled; with none it stays disabled.
        /// </summary>
        private bool CanSaveDialog(BaseChildControl window) => _pickOrderIds.Any();

        private async void SaveDialog(BaseChildControl window)
        {
            // With no zone selected, ShippingZoneId goes out as null.
            var result = await _pickOrderService.BulkSplit(new BulkSplitPickOrdersModel
            {
                Ids = _pickOrderIds,
                ShippingZoneId = SelectedShippingZone?.Id
            });

            // The caller gets the value BulkSplit returned as the window's result, not a fixed
            // true.
            NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter() { Result = result });
        }

        private void CancelDialog(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter() { Result = false });
        }
    }
}
