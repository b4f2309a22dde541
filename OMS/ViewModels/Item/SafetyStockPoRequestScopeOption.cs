/*
 * Immutable pair of a nullable SafetyStockPoRequestScope value and its display text, both fixed by
 * the constructor.
 */
namespace OMS.ViewModels.Item
{
    using OMS.Shared.Common.Enums.Settings;

    public class SafetyStockPoRequestScopeOption
    {
        public SafetyStockPoRequestScopeOption(SafetyStockPoRequestScope? value, string display)
        {
            Value = value;
            Display = display;
        }

        public SafetyStockPoRequestScope? Value { get; }

        public string Display { get; }
    }
}
