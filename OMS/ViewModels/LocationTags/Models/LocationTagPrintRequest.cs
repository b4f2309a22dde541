namespace OMS.ViewModels.LocationTags.Models
{
    /// <summary>
    /// Label print options for one zone.
    /// </summary>
    public class LocationTagPrintRequest
    {
        /// <summary>Copies printed per case; defaults to 1.</summary>
        public int CopiesPerCase { get; set; } = 1;

        /// <summary>Print box labels.</summary>
        public bool PrintBoxLabel { get; set; }

        /// <summary>Print the pallet label.</summary>
        public bool PrintPalletLabel { get; set; }
    }
}
