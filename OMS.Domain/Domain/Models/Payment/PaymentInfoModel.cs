using System;
using OMS.Domain.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// Payment list row, selectable in lists and raising change notifications.
    /// </summary>
    public class PaymentInfoModel : SimpleNotifyModel, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Fields
        bool _selected;
        #endregion
        #region Properties
        /// <summary>
        /// Only Selected raises PropertyChanged. The other properties change without notifying the
        /// view.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Id платежа
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// Id покупателя
        /// </summary>
        public long? CustomerId { get; set; }

        /// <summary>
        /// Название покупателя
        /// </summary>
        public string Customer { get; set; }

        /// <summary>
        /// Дата платежа
        /// </summary>
        public DateTime? PaymentDate { get; set; }

        /// <summary>
        /// Сумма платежа
        /// </summary>
        public decimal? Payment { get; set; }

        /// <summary>
        /// Тип платежа
        /// </summary>
        public PaymentType PaymentType { get; set; }

        /// <summary>
        /// Примечание к платежу
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// QBId для синхронизации с QuickBook
        /// </summary>
        public string QBId { get; set; }

        /// <summary>
        /// QBSyncToken для синхронизации с QuickBook
        /// </summary>
        public string QBSyncToken { get; set; }

        /// <summary>
        /// Ошибка при синхронизации
        /// </summary>
        public bool Error { get; set; }

        /// <summary>
        /// Причина ошибки
        /// </summary>
        public string ErrorReason { get; set; }
        #endregion
    }
}
