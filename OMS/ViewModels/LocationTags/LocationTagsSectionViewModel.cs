namespace OMS.ViewModels.LocationTags
{
    /// <summary>
    /// One sale order on an Item Receipt in the LOCATION TAGS grid — binds the
    /// section header plus an embedded <see cref="LocationTagsPanelViewModel"/>.
    /// </summary>
    public class LocationTagsSectionViewModel
    {
        /// <summary>
        /// Null ship order numbers become an empty list so the header can bind without null checks.
        /// </summary>
        public LocationTagsSectionViewModel(string saleOrderNumber, string customerName, IList<string> shipOrderNumbers, LocationTagsPanelViewModel panel)
        {
            SaleOrderNumber = saleOrderNumber;
            CustomerName = customerName;
            ShipOrderNumbers = shipOrderNumbers ?? new List<string>();
            Panel = panel;
        }

        public string SaleOrderNumber { get; }

        public string CustomerName { get; }

        public IList<string> ShipOrderNumbers { get; }

        public LocationTagsPanelViewModel Panel { get; }
    }
}
