namespace OMS.Models.Shared.Reports.ReportChecker;

/// <summary>
/// Represents the comparison result of a single report field between expected and actual values.
/// </summary>
public class StandardReportFieldComparisonResultDto
{
    /// <summary>
    /// The name of the report field being compared (e.g., "ReceivedQty", "ReturnAmount").
    /// </summary>
    public string FieldName { get; set; }

    /// <summary>
    /// The expected numeric value for this field, or <c>null</c> if the field is not applicable.
    /// </summary>
    public decimal? Expected { get; set; }

    /// <summary>
    /// The actual numeric value for this field, or <c>null</c> if the field is not applicable.
    /// </summary>
    public decimal? Actual { get; set; }

    /// <summary>
    /// The outcome of the comparison for this field.
    /// </summary>
    public ComparisonResultStatus Status { get; set; }

    /// <summary>
    /// Returns <c>true</c> if the expected and actual values are considered equal (rounded to 2 decimal places).
    /// </summary>
    public bool IsGood() => Status == ComparisonResultStatus.Equal;

    /// <summary>
    /// Builds a comparison and sets Status from the two values at once, so Status matches them when
    /// created.
    /// </summary>
    public static StandardReportFieldComparisonResultDto Create(string fieldName, decimal? expected, decimal? actual)
    {
        return new StandardReportFieldComparisonResultDto()
        {
            FieldName = fieldName,
            Expected = expected,
            Actual = actual,
            Status = GetStatus(expected, actual)
        };
    }

    /// <summary>
    /// Null on either side gives NotApplicable, not NotEqual.
    /// </summary>
    private static ComparisonResultStatus GetStatus(decimal? expected, decimal? actual)
    {
        if (expected.HasValue && actual.HasValue)
        {
            // Rounds both sides to cents with midpoint away from zero, e.g. 10.005 becomes 10.01,
            // so 10.004 and 10.00 count as Equal.
            var expectedRounded = Math.Round(expected.Value, 2, MidpointRounding.AwayFromZero);
            var actualRounded = Math.Round(actual.Value, 2, MidpointRounding.AwayFromZero);
            if (expectedRounded != actualRounded)
                return ComparisonResultStatus.NotEqual;
            return ComparisonResultStatus.Equal;
        }

        return ComparisonResultStatus.NotApplicable;
    }
}
