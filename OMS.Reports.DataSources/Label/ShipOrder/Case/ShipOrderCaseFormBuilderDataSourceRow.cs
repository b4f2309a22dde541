/*
 * Holds column visibility switches for a ship-order case label builder, one bool per column. Every
 * switch defaults to false, so a new instance shows no columns until the caller turns them on.
 * Unlike the other rows in this document, none of these properties carry HighlightedMember, even
 * though the class does carry HighlightedClass.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.Label.ShipOrder.Case
{
    [HighlightedClass]
    public class ShipOrderCaseFormBuilderDataSourceRow
    {
        /// <summary>
        /// The two address switches are independent, so the sender and recipient columns can be
        /// shown or hidden separately.
        /// </summary>
        public bool ShowAddressFromColumn { get; set; }
        public bool ShowAddressToColumn { get; set; }
        public bool ShowSaleOrderNumberColumn { get; set; }
        public bool ShowCustomerPoNumberColumn { get; set; }
        public bool ShowItemBarcodeColumn { get; set; }
        public bool ShowShippingInstructionsColumn { get; set; }
        public bool ShowCustomerColumn { get; set; }
        public bool ShowShipOrderNumberColumn { get; set; }
        public bool ShowCaseColumn { get; set; }
        public bool ShowUomColumn { get; set; }
        public bool ShowItemNameColumn { get; set; }
        public bool ShowTagColumn { get; set; }
        public bool ShowManufacturerPartNumberColumn { get; set; }
        public bool ShowParentItemNameColumn { get; set; }
        public bool ShowBrandColumn { get; set; }
        public bool ShowDepartmentColumn { get; set; }
        public bool ShowCategoryColumn { get; set; }
        public bool ShowLocationColumn { get; set; }
        public bool ShowDescriptionColumn { get; set; }
        public bool ShowTotalQtyColumn { get; set; }
        public bool ShowCartonsColumn { get; set; }
        /// <summary>
        /// The total quantity, cartons and unit-per-case columns each have their own switch;
        /// nothing here makes one imply another.
        /// </summary>
        public bool ShowUnitPerCaseColumn { get; set; }
    }
}
