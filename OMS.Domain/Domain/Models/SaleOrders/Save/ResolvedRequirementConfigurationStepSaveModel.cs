/*
 * Carries the choices made in one step of a requirement configuration for a save request, as lists
 * of ids, strings and style models, plus the auto-resolve mode. None of the lists is initialized
 * here, so each is null on a new instance until assigned. ItemSetId and IsItemSet are stored
 * independently.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums.SaleOrder.CreateRequirements;
using OMS.Models.Shared.SaleOrder.CreateRequirements;

namespace OMS.Domain.Models.SaleOrders.Save
{
    public class ResolvedRequirementConfigurationStepSaveModel
    {
        public long? ItemSetId { get; set; }

        public bool IsItemSet { get; set; }

        public long? GeneralStepId { get; set; }

        public List<long> ResolvedDimensionValues { get; set; }
        
        public List<string> ItemVariations { get; set; }
        
        public List<long> RelatedItems { get; set; }
        
        public List<long> SubstitutedItems { get; set; }

        public List<long> ResolvedStepIds { get; set; }

        public List<ManualStyleModel> ManualStyleModels { get; set; }

        public List<EnumStyleModel> EnumStyleModels { get; set; }
        
        public AutoResolveDimensionBy AutoResolveStepBy { get; set; }
    }
}
