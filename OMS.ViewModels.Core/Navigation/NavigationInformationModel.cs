using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Navigation
{
    /// <summary>
    /// What the current navigation was opened for. ModuleType stays null until an opener sets it.
    /// </summary>
    public class NavigationInformationModel
    {
        public OrderDescriptionType? ModuleType { get; set; }
    }
}
