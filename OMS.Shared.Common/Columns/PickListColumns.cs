/*
 * Column header texts and the table key for the pick list, with sort keys kept in a nested
 * SortKeys class.
 */
namespace OMS.Shared.Common.Columns
{
    public static class PickListColumns
    {
        /// <summary>
        /// Key that names this column set as a whole, not a header.
        /// </summary>
        public const string TableKey = "PickList";

        //Main Columns
        public const string Number = "Number";
        public const string Date = "Date";
        public const string ShipDate = "Ship Date";
        public const string Store = "Store";
        public const string ShipOrderNumber = "SHO #";
        public const string SHOSubStatus = "SHO Sub-Status";
        public const string OrderType = "Order Type";
        public const string Customer = "Customer";
        public const string Memo = "Memo";
        public const string Picker = "Picker";
        public const string Zone = "Zone";
        public const string PickedDate = "Picked Date";
        public const string AwaitingPO = "Awaiting PO";
        public const string Brand = "Brand";
        public const string Category = "Category";
        public const string Carrier = "Carrier";
        public const string Package = "Package";
        public const string CheckerStatus = "Checker Status";
        /// <summary>
        /// One header text covers both remaining-to-pick and pick progress.
        /// </summary>
        public const string RemainingToPickProgress = "Remaining to Pick / Pick Progress";
        /// <summary>
        /// The constant name and the header differ: LocationTagBoxes is displayed as Total Boxes.
        /// </summary>
        public const string LocationTagBoxes = "Total Boxes";

        //System Columns
        public class SortKeys
        {
            /// <summary>
            /// Sort keys are identifiers without spaces, kept apart from the headers; PickedDate
            /// exists both as the header Picked Date and as the sort key PickedDate.
            /// </summary>
            public const string PickOrderDate = "PickOrderDate";
            public const string UpdateDate = "UpdateDate";
            public const string PickedDate = "PickedDate";
            public const string VerificationDate = "VerificationDate";
        }
    }
}
