namespace OMS.ViewModels.Core.LandedCost.DetailedPanels.Models
{
    using System.Collections.Generic;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.LandedCost;

    /// <summary>
    /// LandedCostInfoDetailedPanelModel
    /// </summary>
    public class LandedCostInfoDetailedPanelModel : IdModel
    {
        public string ItemName { get; set; }
        
        public string Description { get; set; }
        
        /// <summary>
        /// Set by the panel when this line has no own documents but has related ones.
        /// </summary>
        public bool DisableUnlink { get; set; }
        
        public IList<LandedCostLinkedToOrderItemDocumentModel> LinkedLandedCostDocuments { get; set; }

        /// <summary>
        /// Returns the descriptive string representation of this instance to be displayed in the UI.
        /// </summary>
        public override string ToString() => ItemName;
        
        /// <summary>
        /// Documents from other lines; they are listed as read-only rows and left out of the saved
        /// output.
        /// </summary>
        public IList<LandedCostLinkedToOrderItemDocumentModel> RelatedLinkedLandedCostDocuments { get; set; }
    }
}
