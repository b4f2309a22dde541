using OMS.Models.Shared.SaleOrder.CreateRequirements;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.ItemSelector
{
    /// <summary>
    /// Модель содержит информацию о уже выбраных элементы выбора в рамках селектора.
    /// </summary>
    public class ResolvedItemSelectorModel
    {
        /// <summary>
        /// Steps starts empty so that steps can be appended without a null check.
        /// </summary>
        public ResolvedItemSelectorModel()
        {
            Steps = new List<ResolvedRequirementConfigurationStepModel>();
        }

        /// <summary>
        /// Идентификатор покупателя, для которого выбирались NOI.
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Идентификатор документа, элемент которого выбирался.
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// Идентификатор набора структуры, по которому выполняется выбор.
        /// </summary>
        public long ItemSetId { get; set; }

        /// <summary>
        /// Идентификатор подобраного шаблона (при выборе).
        /// </summary>
        public long? ItemConfigurationId { get; set; }

        /// <summary>
        /// Выбранные варианты (по шагам), в рамках которых будет выполняться поиск.
        /// </summary>
        public IList<ResolvedRequirementConfigurationStepModel> Steps { get; set; }
    }
}
