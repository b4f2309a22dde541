/*
 * Contract for filling in subtotal amounts across a list of rows that implement the subtotal base
 * contract.
 */
using System.Collections.Generic;
using OMS.ViewModels.Core.Base.Interfaces;

namespace OMS.ViewModels.Core.Helpers.Interfaces
{
    public interface ICalculateSubtotalAmountHelper
    {
        void CalculateSubtotalAmount<T>(IList<T> models) where T : class, ICalculateSubtotalBase;
    }
}
