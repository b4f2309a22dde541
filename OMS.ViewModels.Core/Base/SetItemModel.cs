using OMS.Models.Shared.Item.SellingItem;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// Модель для установки товара
    /// </summary>
    public class SetItemModel
    {
        /// <summary>
        /// Товар
        /// </summary>
        public SellingItemModel Item { get; set; }

        /// <summary>
        /// Пропускать ли обновление уровня цены
        /// </summary>
        public bool SkipPriceLevelInfoUpdate { get; set; }

        /// <summary>
        /// Добавляем как новую строку
        /// </summary>
        public bool AddAsNewLine { get; set; }

        /// <summary>
        /// Пропускать ли дубликаты
        /// </summary>
        public bool SkipDuplicates { get; set; }

        /// <summary>
        /// The search text the item was looked up with; null when it was added as a new line.
        /// </summary>
        public string ItemLookupCodeSearch { get; set; }

        /// <summary>
        /// Set when the row should not refresh its view for the item set.
        /// </summary>
        public bool SkipViewOnItemSet { get; set; }
    }
}
