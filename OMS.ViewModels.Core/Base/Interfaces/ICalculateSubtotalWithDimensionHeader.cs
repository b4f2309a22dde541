/*
 * Subtotal row contract that also tells whether the row is a dimension group header.
 */
namespace OMS.ViewModels.Core.Base.Interfaces
{
    public interface ICalculateSubtotalWithDimensionHeader : ICalculateSubtotal, ICalculateSubtotalBase
    {
        bool IsDimensionGroupHeader { get; }
    }
}
