namespace OMS.Models.Shared.Reports.ReportChecker;

/// <summary>
/// Represents a single field within a specific report, containing its name and a nullable numeric value.
/// </summary>
public class StandartReportResultBaseFieldDto
{
    /// <summary>
    /// Creates a new instance of <see cref="StandartReportResultBaseFieldDto"/> with the specified name and value.
    /// </summary>
    /// <param name="name">The name of the report field.</param>
    /// <param name="value">The numeric value of the report field, or <c>null</c> if not applicable.</param>
    /// <returns>A new <see cref="StandartReportResultBaseFieldDto"/> instance.</returns>
    public static StandartReportResultBaseFieldDto Create(string name, decimal? value)
    {
        // Stores the value as given; null means the field does not apply.
        return new StandartReportResultBaseFieldDto()
        {
            Name = name,
            Value = value
        };
    }

    /// <summary>
    /// The name of the report field (e.g., "TotalSales", "TotalTransactionPayment").
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// The numeric value of the report field, or <c>null</c> if the value is not applicable or unavailable.
    /// </summary>
    public decimal? Value { get; set; }
}
