using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Onboarding;

namespace OMS.Models.Shared.OnboardingPlan
{
    /// <summary>
    /// Onboarding Plan Dto
    /// </summary>
    public class OnboardingPlanDto : BaseUidDto
    {
        /// <summary>
        /// Plan Type
        /// </summary>
        public OnboardingPlanType Type { get; set; }
        
        /// <summary>
        /// Onboarding Category
        /// </summary>
        public OnboardingCategory Category { get; set; }
        
        /// <summary>
        /// Value
        /// </summary>
        public int? Value { get; set; }
        
        /// <summary>
        /// Sort Order
        /// </summary>
        public int Order { get; set; }
        
        /// <summary>
        /// Is Active
        /// </summary>
        public bool IsActive { get; set; }
    }
}
