/*
 * Walks the rows in order, keeping a running sum of TotalAmount (null counts as 0) over rows not
 * marked SkipSubTotal. A subtotal row receives the rounded sum and restarts it, and a dimension
 * group header also restarts it.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers.Interfaces;

namespace OMS.Helpers;

public class CalculateSubtotalAmountHelper : ICalculateSubtotalAmountHelper
{
    public void CalculateSubtotalAmount<T>(IList<T> models) where T : class, ICalculateSubtotalBase
    {
        decimal? subtotalAmount = null;

        foreach (var item in models)
        {
            if (!item.SkipSubTotal)
            {
                // A subtotal row's own amount is added before it is written unless it skips; rows
                // 10 and 20 followed by a skipping subtotal row give RoundTotal(30).
                subtotalAmount = (subtotalAmount ?? 0) + (item.TotalAmount ?? 0);
            }

            if (item.IsSubtotal)
            {
                item.SubtotalAmount = RoundHelper.RoundTotal(subtotalAmount ?? 0, MidpointRounding.AwayFromZero);
                subtotalAmount = null;
            }

            if (item is ICalculateSubtotalWithDimensionHeader calculateSubtotalWithDimension &&
                calculateSubtotalWithDimension.IsDimensionGroupHeader)
            {
                subtotalAmount = null;
            }
        }
    }
}
