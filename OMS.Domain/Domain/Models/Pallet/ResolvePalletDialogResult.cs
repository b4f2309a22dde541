/*
 * Reports the outcome of resolving pallet quantities: whether it was canceled, and each pallet
 * with its quantity to ship. Both values are set through the constructor.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.Pallet
{
    public class ResolvePalletDialogResult
    {
        public ResolvePalletDialogResult(bool canceled, IList<ResolvePalletQtyModel> pallets)
        {
            Canceled = canceled;
            Pallets = pallets;
        }
        public bool Canceled { get; set; }
        public IList<ResolvePalletQtyModel> Pallets { get; set; }
    }
}
