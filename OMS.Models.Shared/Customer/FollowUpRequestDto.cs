using System;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// A follow-up request: the approval application opened when an order's shipping override
    /// could not be approved at once.
    /// </summary>
    public class FollowUpRequestDto
    {
        public Guid Id { get; set; }

        public string Subject { get; set; }

        public string Description { get; set; }

        public string Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime? CreatedDate { get; set; }

        public string OrderReference { get; set; }
    }
}
