/*
 * Extends the resolved item selector state, including its step list, with a list of requirement
 * ids and a SkipBom flag.
 */
using OMS.Models.Shared.SaleOrder.ItemSelector;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.CreateRequirements
{
    public class ResolvedRequirementConfigurationModel : ResolvedItemSelectorModel
    {
        public ResolvedRequirementConfigurationModel()
        {
        }

        /// <summary>
        /// Работa с NOI шаблонами для покупателя.
        /// </summary>
        public IList<long> RequirementIds { get; set; }
        public bool SkipBom { get; set; }
    }
}
