using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Item;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.DamagedItem.Params;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    // The damaged goods of a receipt line and the grid of lines the line editing works on.
    public partial class ItemReceiptViewModel
    {
        private ItemReceiptEditGridViewModel _editGridViewModel;

        /// <summary>
        /// The grid of lines as the line editing sees it.
        /// </summary>
        public ItemReceiptEditGridViewModel EditGridViewModel => _editGridViewModel ??= new ItemReceiptEditGridViewModel(this);

        /// <summary>
        /// Asks for the damaged goods of the line (quantities by grade of damage) in the grade of
        /// damage dialog; the line keeps what is entered. Returns the grade of the largest damaged
        /// quantity, or null when the dialog is cancelled.
        /// </summary>
        public async Task<DamagedItemGradeResult> AddDamagedItem(ItemReceiptItemViewModel line)
        {
            var dialog = new DialogControl<IList<DamagedItemModel>>(typeof(PosGradeOfDamageDialog));

            var result = await dialog.ShowDialog(new DamagedItemInitParam
            {
                IsView = IsView,
                Qty = Math.Abs(line.ReceivedQty ?? 0),
                Items = line.Model.DamagedItems,
                ShowRma = false,
                RowItemsCount = 5
            }, title: OMS.Resources.Dictionary.t_GradeOfDamage);

            if (result == null)
            {
                return null;
            }

            line.Model.DamagedItems = result;

            return new DamagedItemGradeResult
            {
                Items = result,
                Grade = result.Where(x => x.DamageType != null).OrderByDescending(x => x.Qty ?? 0).FirstOrDefault()?.DamageType.Name
            };
        }
    }

    /// <summary>
    /// The damaged goods entered for a line and their grade.
    /// </summary>
    public class DamagedItemGradeResult
    {
        public IList<DamagedItemModel> Items { get; set; }

        public string Grade { get; set; }
    }
}
