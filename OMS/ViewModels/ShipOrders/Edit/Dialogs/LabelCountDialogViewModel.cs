/*
 * Asks the user for a positive whole number, usually a package count, and returns it as the result
 * when the window closes. The prompt comes from the "InputParameter" string or a default resource
 * text, and "Total" pre-fills the value.
 */
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;

namespace OMS.ViewModels.ShipOrders.Edit.Dialogs
{
    using Dictionary = OMS.Resources.Dictionary;
    public class LabelCountDialogViewModel : EditViewModel
    {
        private readonly NavigationManager _navigationManager;

        private string _labelText;
        private int? _count;

        public LabelCountDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationManager = navigationManager;
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            _labelText = ViewParams.HasValue<string>("InputParameter") ? ViewParams.Get<string>("InputParameter") : Dictionary.l_EnterQtyOfPackages;
            // When "Total" is missing, Count starts as null, so saving stays blocked until the
            // user enters a number.
            _count = ViewParams.HasValue<int>("Total") ? ViewParams.Get<int>("Total") : null;
        }

        public string LabelText => _labelText;
        /// <summary>
        /// Raises a change notification so that bindings see each new value.
        /// </summary>
        public int? Count { get => _count; set { _count = value; RaisePropertyChanged(() => Count); } }

        protected override bool CanSave(BaseChildControl window)
        {
            // The pattern is false for null, 0 and negative values, so only a count of 1 or more
            // can be saved.
            return base.CanSave(window) && Count is > 0;
        }

        protected override Task<bool> Save(BaseChildControl window)
        {
            // The caller reads the entered Count from CloseParameter.Result.
            _navigationManager.CloseWindow(window, new CloseParameter { Result = Count });

            return Task.FromResult(true);
        }
    }
}
