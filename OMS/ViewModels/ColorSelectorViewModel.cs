/*
 * View model for a color selection window. It takes an optional starting color string from
 * "InputParameter" and, on save, closes the window with the current Color as the result and
 * IsCancel false.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels
{
    public class ColorSelectorViewModel : EditViewModel
    {
        private string _color;

        public ColorSelectorViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public string Color { get => _color; set => SetProperty(() => Color, ref _color, value); }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<string>("InputParameter"))
            {
                // Assigned through the field, so no change notification is raised for this
                // starting value.
                _color = ViewParams.Get<string>("InputParameter");
            }
        }

        protected override Task<bool> Save(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter { Result = Color, IsCancel = false });

            return Task.FromResult(true);
        }
    }
}
