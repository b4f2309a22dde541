using OMS.ECommerce.Models.EcommerceShippingSchedule;
using OMS.Shared.Common.Helpers;

namespace OMS.ViewModels.EcommerceShippingSchedule
{
    /// <summary>
    /// The titles of the schedule's exported lists: the schedule with the bucket shown, and the
    /// attention bucket.
    /// </summary>
    public class EcommerceShippingScheduleListModel
    {
        private const string ScheduleTitle = "E-commerce Shipping Schedule";

        public EcommerceShippingScheduleListModel(ECommerceShippingScheduleBucket bucket)
        {
            Title = $"{ScheduleTitle} - {bucket.GetName()}";
            AttentionBucketTitle = $"{ScheduleTitle} - {ECommerceShippingScheduleBucket.Attention.GetName()}";
        }

        public string Title { get; }

        public string AttentionBucketTitle { get; }
    }
}
