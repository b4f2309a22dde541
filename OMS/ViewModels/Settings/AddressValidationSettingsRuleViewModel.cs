/*
 * Wraps an address validation rule model and exposes its ship-to required flags read-only. Each
 * flag is read straight from Model, so Model must be set before any of them is read. SetProperty
 * is overridden so that each successful change, unless the caller asks to skip command refreshes,
 * also makes the parent view model re-evaluate its commands.
 */
using OMS.Shared.Common;
using CoreBase = OMS.Core.Base;
using TUtilsMessenger = OMS.Utils.Helpers.Messenger;
using OMS.Core.Base;
using OMS.Models.Shared.Settings;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq.Expressions;
using TNotificationObject = MireDex.Client.ViewModels.NotificationObject;
using TViewParams = MireDex.Client.Utils;

namespace OMS.ViewModels.Settings
{
    public class AddressValidationSettingsRuleViewModel : EditViewModel<AddressValidationSettingsRuleDto>
    {
        #region Fields

        /// <summary>
        /// The parent is held through WeakReferenceEx and typed as IBaseViewModel, so any view
        /// model that offers RaiseCanExecuteChanged can own this rule.
        /// </summary>
        private WeakReferenceEx<IBaseViewModel> _parentViewModel;

        #endregion

        #region Constructors

        public AddressValidationSettingsRuleViewModel(IValidationManager validationManager, TViewParams.ViewParams viewParams, NavigationManager navigationManager, TUtilsMessenger.Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Properties

        public IBaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IBaseViewModel>(value);
        }
        public bool RequiredShipToAddressName => Model.RequiredShipToAddressName;
        public bool RequiredShipToLine1 => Model.RequiredShipToLine1;
        public bool RequiredShipToCity => Model.RequiredShipToCity;
        public bool RequiredShipToState => Model.RequiredShipToState;
        public bool RequiredShipToZip => Model.RequiredShipToZip;
        public bool RequiredShipToCountry => Model.RequiredShipToCountry;
        public bool RequiredShipToPhone => Model.RequiredShipToPhone;

        #endregion

        #region Methods
        /// <summary>
        /// Refreshes the parent only when the base call reports success and skipCanExecuteRaise is
        /// false, the same flag the base call receives. A missing parent is ignored.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var result = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (result && !skipCanExecuteRaise)
                ParentViewModel?.RaiseCanExecuteChanged();

            return result;
        }

        #endregion
    }
}
