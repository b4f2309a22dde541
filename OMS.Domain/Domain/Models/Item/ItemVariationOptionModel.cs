/*
 * Represents a selectable variation option. Name and ToString both return Text, so Text alone
 * names the option, alongside a checked state and an optional amount.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.ItemSelector;

namespace OMS.Domain.Models.Item
{
    public class ItemVariationOptionModel : IdModel, IStepValue
    {
        public string Name => Text;
        public string Text { get; set; }

        public bool IsChecked { get; set; }

        public decimal? Amount { get; set; }

        #region Methods

        public override string ToString() => Text;

        #endregion
    }
}
