/*
 * Attribute that tags a code element with one OnboardingValueType, set once in the constructor and
 * exposed as a readonly field.
 */
using System;
using OMS.Models.Shared.Enums.Onboarding;

namespace OMS.Models.Shared.OnboardingPlan
{
    public class OnboardingPlanValueTypeAttribute : Attribute
    {
        public readonly OnboardingValueType ValueType;

        public OnboardingPlanValueTypeAttribute(OnboardingValueType valueType)
        {
            ValueType = valueType;
        }
    }
}
