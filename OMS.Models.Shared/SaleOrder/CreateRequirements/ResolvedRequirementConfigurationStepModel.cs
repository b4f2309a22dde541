/*
 * Holds one resolved step of a requirement configuration: chosen dimension values, item
 * variations, related and substituted items, manual and enum style values, and how the step
 * auto-resolves. Several display and naming flags are kept only in memory and are not serialized.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using OMS.Models.Shared.Enums.SaleOrder.CreateRequirements;

namespace OMS.Models.Shared.SaleOrder.CreateRequirements
{
    public class ResolvedRequirementConfigurationStepModel
    {
        public ResolvedRequirementConfigurationStepModel()
        {
            // Only these four lists start empty. ResolvedStepIds, ManualStyleModels and
            // EnumStyleModels stay null until set, so code reading them must check for null.
            ResolvedDimensionValues = new List<long>();
            ItemVariations = new List<string>();
            RelatedItems = new List<long>();
            SubstitutedItems = new List<long>();
        }

        public long? Id { get; set; }
        public long? ItemSetId { get; set; }
        public IList<long> ResolvedStepIds { get; set; }

        public IList<long> ResolvedDimensionValues { get; set; }

        public IList<string> ItemVariations { get; set; }
        public IList<long> RelatedItems { get; set; }
        public IList<long> SubstitutedItems { get; set; }

        /// <summary>
        /// Properties marked JsonIgnore are skipped by Newtonsoft.Json. These are the naming order,
        /// the spacing, MultipleBySwing, the prefix and suffix flags and the line-break flag. After
        /// a JSON round trip they come back with their default values.
        /// </summary>
        [JsonIgnore]
        public int NamingOrder { get; set; }
        [JsonIgnore]
        public bool AddSpaceToName { get; set; }
        public IList<ManualStyleModel> ManualStyleModels { get; set; }
        public List<EnumStyleModel> EnumStyleModels { get; set; }
        public AutoResolveDimensionBy AutoResolveStepBy { get; set; }
        [JsonIgnore]
        public virtual bool MultipleBySwing { get; set; }

        [JsonIgnore]
        public bool AddByPrefixToBomHeadSet { get; set; }

        [JsonIgnore]
        public bool AddBySuffixToBomHeadSet { get; set; }

        [JsonIgnore]
        public bool? BreakNewLineInDescription { get; set; }
    }
}
