namespace OMS.Domain.Models.CustomerCredit
{
    /// <summary>
    /// Print options chosen in the customer credit print dialog.
    /// </summary>
    public class CustomerCreditPrintTemplateModel
    {
        /// <summary>
        /// Whether inventory is shown on the printout; such a printout is previewed before it is
        /// printed.
        /// </summary>
        public bool InventoryVisibility { get; set; }
    }
}
