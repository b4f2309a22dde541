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
    }
}
