/*
 * Backs a dialog that loads substitute bill-of-material items for an input model and returns the
 * one the user picks. The input model comes from the view parameters, and initialization passes it
 * to the schedule service to load the list. The two commands then close the hosting dialog
 * container, with null or with the selected item as the result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Production.Contracts;
using OMS.Remote.Services.Schedule.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ReserveInventory.Dialogs
{
    public class SelectSubstituteItemDialogViewModel : BaseViewModel
    {
        readonly ScheduleService _scheduleService;
        /// <summary>
        /// Stays null when the view parameters have no "InputModel" entry, and is then passed to
        /// the service unchanged.
        /// </summary>
        LoadSubstitutedBillOfMaterialsModel _inputModel;
        IList<ItemSubstitutedBillOfMaterialDto> _items;
        ItemSubstitutedBillOfMaterialDto _selectedItem;
        bool _hasItems;

        public SelectSubstituteItemDialogViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            ScheduleService scheduleService) : base(navigationManager, messenger, viewParams)
        {
            _scheduleService = scheduleService;
        }

        public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

        /// <summary>
        /// Enabled only while an item is selected, so a non-null dialog result comes from Apply and
        /// a null result means the dialog was closed.
        /// </summary>
        public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply, x => SelectedItem != null);

        public bool HasItems
        {
            get => _hasItems;
            private set
            {
                _hasItems = value;
                RaisePropertyChanged(nameof(HasItems));
            }
        }

        public ItemSubstitutedBillOfMaterialDto SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(nameof(SelectedItem)); } }

        public IList<ItemSubstitutedBillOfMaterialDto> Items
        {
            get => _items;
            private set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<LoadSubstitutedBillOfMaterialsModel>("InputModel"))
            {
                _inputModel = ViewParams.Get<LoadSubstitutedBillOfMaterialsModel>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();

            Items = await _scheduleService.LoadSubstitutedBillOfMaterials(_inputModel);
            // Computed once after the load; Items has a private setter and is not reassigned
            // elsewhere, so the flag stays in step with the list.
            HasItems = Items.Count > 0;

            return result;
        }

        private void CloseDialog(BaseDialogContent dialog)
        {
            // The command parameter is the dialog content; a null parameter makes this a no-op.
            dialog?.DialogContainer.SetResult(null);
        }

        private void Apply(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(SelectedItem);
        }
    }
}
