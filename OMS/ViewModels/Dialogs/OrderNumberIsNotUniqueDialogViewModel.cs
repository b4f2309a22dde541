/*
 * Shows an order number and its business object type, read from the Number and OrderType
 * parameters, when that number is not unique. The dialog only informs the user. Its single command
 * closes the exchange with a null result, so the opener learns nothing beyond the user's
 * acknowledgement.
 */
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dialogs
{
    public class OrderNumberIsNotUniqueDialogViewModel : BaseViewModel
    {
        private string _number;
        private BusinessObjectType _type;

        public OrderNumberIsNotUniqueDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
            : base(navigationManager, messenger, viewParams)
        {
        }

        #region Commands

        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

        #endregion

        #region Properties

        public string Number => _number;

        public BusinessObjectType Type => _type;

        #endregion

        /// <summary>
        /// A missing key leaves Number null and Type at the enum's default value.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<string>("Number"))
                _number = ViewParams.Get<string>("Number");

            if (ViewParams.HasValue<BusinessObjectType>("OrderType"))
                _type = ViewParams.Get<BusinessObjectType>("OrderType");
        }

        /// <summary>
        /// Confirming always sets a null result; nothing the user sees here is returned.
        /// </summary>
        private void SaveDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(null);
    }
}
