namespace OMS.ViewModels.LocationTags.Models
{
    /// <summary>
    /// View-parameters input for <c>LocationTagPrintCopiesDialog</c> ("How many copies?").
    /// </summary>
    public class LocationTagPrintCopiesDialogInputModel
    {
        /// <summary>Zone name shown in the dialog.</summary>
        public string LocationTagName { get; set; }

        /// <summary>Box total for this zone.</summary>
        public decimal Boxes { get; set; }
    }
}
