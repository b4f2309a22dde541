namespace OMS.Domain.Models.SaleOrders.Save
{
    /// <summary>
    /// A resolved configuration for a quote that is still being prepared: whether it has been
    /// packed and reviewed.
    /// </summary>
    public class ResolvedRequirementConfigurationDraftSaveModel : ResolvedRequirementConfigurationSaveModel
    {
        public bool IsPacked { get; set; }

        public bool IsReviewed { get; set; }
    }
}
