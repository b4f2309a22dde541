/*
 * Backs a dialog that lets the user pick one value from a list of enum values.
 * InitViewParamsInternal reads a RadioButtonDialogInitEnumModel from the "InputParameter" view
 * parameter. InitializeInternal then builds one bindable boolean per enum value and pre-ticks the
 * one equal to DefaultValue. Save is enabled once any item is ticked and returns the first ticked
 * enum value. Cancel returns null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dialogs.Models;
using System;

namespace OMS.ViewModels.Dialogs
{
    public class RadioButtonDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// Pairs each offered enum value with the bindable flag its radio button binds to.
        /// </summary>
        private List<KeyValuePair<Enum, BindableValue<bool>>> _enumItems;
        private string _message;
        private string _applyButtonName;

        public RadioButtonDialogViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams)
            : base(navigationManager, messenger, viewParams)
        {
        }

        public DelegateCommand CancelDialogCommand => GetCommand(() => CancelDialogCommand, CancelDialog);
        public DelegateCommand SaveDialogCommand => GetCommand(() => SaveDialogCommand, SaveDialog, CanSaveDialog);
        public RadioButtonDialogInitEnumModel InitModel { get; set; }
        public List<KeyValuePair<Enum, BindableValue<bool>>> EnumItems => _enumItems;
        public string Message => _message;
        public string ApplyButtonName => _applyButtonName;

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<RadioButtonDialogInitEnumModel>("InputParameter"))
            {
                InitModel = ViewParams.Get<RadioButtonDialogInitEnumModel>("InputParameter");
            }
        }

        protected override Task<bool> InitializeInternal()
        {
            // The base initialization task is kept and returned after the synchronous setup below.
            var result = base.InitializeInternal();

            var enumItems = new List<KeyValuePair<Enum, BindableValue<bool>>>();
            if (InitModel != null)
            {
                foreach (var enumValue in InitModel.EnumValues)
                {
                    var isSelected = DependencyLocatorBase.Resolve<BindableValue<bool>>();
                    // Without a DefaultValue, each flag keeps whatever value the resolved
                    // BindableValue starts with.
                    if (InitModel.DefaultValue != null)
                    {
                        // Enum equality checks both the enum type and the value, so a default of a
                        // different enum type never matches.
                        isSelected.Value = Equals(enumValue, InitModel.DefaultValue);
                    }
                    enumItems.Add(new KeyValuePair<Enum, BindableValue<bool>>(enumValue, isSelected));
                }
            }

            // When no InitModel was supplied the list stays empty, so CanSaveDialog is false and
            // only cancel can close the dialog.
            _enumItems = enumItems;
            _message = InitModel?.Message;
            _applyButtonName = InitModel?.ApplyButtonName;

            return result;
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // If several flags are true, the first in list order is returned. If none are, saving
            // does nothing.
            if (EnumItems.Any(x => x.Value.Value))
            {
                dialog?.DialogContainer.SetResult(EnumItems.First(x => x.Value.Value).Key);
            }
        }

        private bool CanSaveDialog(BaseDialogContent dialog)
        {
            return EnumItems.Any(x => x.Value.Value);
        }
    }
}
