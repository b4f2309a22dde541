/*
 * Displays an item dimension as a label and value pair. SetModel derives both from the dto, then
 * raises notification for all properties, since the auto-properties notify nothing by themselves.
 */
using System.Linq;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Remote.Services;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item
{
    public class ItemDimensionViewModel : EditViewModel<DimensionDto>
    {
        public string Name { get; set; }

        public string Value { get; set; }
        
        public ItemDimensionViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, ViewModels.Core.Navigation.NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public void SetModel(DimensionDto model)
        {
            Model = model;
            Name = model.Name + ":";
            // A dimension named "Color" with values "Red" and "Blue" gives Name "Color:" and Value
            // "Red,Blue".
            Value = string.Join(",", model.Values.Select(x => x.Value));
            RaisePropertiesChanged();
        }
    }
}
