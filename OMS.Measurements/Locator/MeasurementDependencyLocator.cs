/*
 * Exposes the item selector and count view models as static properties; each read of a property
 * calls the inherited Initialize again.
 */
using OMS.Measurements.ViewModels;
using OMS.ViewModels.Core.Locators;

namespace OMS.Measurements.Locator
{
    public class MeasurementDependencyLocator : DependencyLocatorBase
    {
        public static ItemSelectorViewModel ItemSelector => Initialize<ItemSelectorViewModel>();

        public static CountViewModel CountViewModel => Initialize<CountViewModel>();
    }
}
