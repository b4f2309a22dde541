// SubTotal as written in BillViewModel.12.cs: that piece is another version of BillViewModel.2.cs and stays out of the
// build; this member (IPaymentBasedViewModel.SubTotal, set in BillViewModel.3.cs) stands in no other piece.
namespace OMS.ViewModels.Bill.Edit
{
    public partial class BillViewModel
    {
        /// <summary>
        /// Gets or sets the model sub total.
        /// </summary>
        public decimal SubTotal
        {
            get => Model.SubTotal;
            set => SetProperty(() => SubTotal, () => Model.SubTotal, Model, value);
        }
    }
}
