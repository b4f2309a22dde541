using System;
using OMS.Models.Shared.Base.ItemSelector;

namespace OMS.Models.Shared.SaleOrder.CreateRequirements
{
    /// <summary>
    /// Значения вариантов применимого только для стиля 'Enum'.
    /// </summary>
    public class EnumStyleModel: IStepValue
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public int? Value { get; set; }
    }

    /// <summary>
    /// Значения вариантов применимого только для стиля 'Manual'.
    /// </summary>
    public class ManualStyleModel : IStepValue
    {
        /// <summary>
        /// Identifier of the step value.
        /// </summary>
        public long? Id { get; set; }

        public string Name
        {
            get;
            set;
        }

        public string Description { get; set; }
    }
}
