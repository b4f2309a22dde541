namespace OMS.Server.Core.DataContracts
{
    /// <summary>
    /// Option row for an item variation; Id is null for an option not yet saved.
    /// </summary>
    public class ItemVariationOptionContract
    {
        public long? Id { get; set; }
        public string Text { get; set; }
        public bool IsChecked { get; set; }
        public decimal? Amount { get; set; }
        /// <summary>When true the user may type the option's amount.</summary>
        public bool IsAllowManualAmount { get; set; }
    }
}
