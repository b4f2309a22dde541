namespace OMS.ViewModels.Core.Attributes
{
    /// <summary>
    /// Stages for RuleAttribute.Order: rules of an earlier stage run before those of a later one.
    /// </summary>
    public static class EnumRuleStage
    {
        public const int First = 1;
        public const int Second = 2;
    }
}
