namespace OMS.Models.Shared.Enums.Onboarding;

/// <summary>
/// The values are 1 to 4 in order, so 0 is not a valid kind. Each OnboardingPlanType step names one
/// of these kinds through its attribute.
/// </summary>
public enum OnboardingValueType
{
    /// <summary>Yes/No, ex. company info logo


    YesNo = 1,
    /// <summary>Count, ex. no our of 5


    Count,
    /// <summary>Correct/Incorrect count, ex. 2 of 5


    CorrectIncorrectCount,
    /// <summary>Incorrect Count, ex. inventory duplicate upc count


    IncorrectCount,

    Amount = 5,
    Bool = 6,
    InProgress = 8,
    Valid = 9,
}
