namespace OMS.Models.Shared.Automation
{
    /// <summary>
    /// Result of validating a candidate custom-SQL string without executing it.
    /// </summary>
    public class SqlValidationResultDto
    {
        public bool Passed { get; set; }

        public string Reason { get; set; }

        /// <summary>
        /// Ok sets Reason to an empty string, not null, so callers can show Reason without a null
        /// check.
        /// </summary>
        public static SqlValidationResultDto Ok() => new SqlValidationResultDto { Passed = true, Reason = string.Empty };

        public static SqlValidationResultDto Fail(string reason) => new SqlValidationResultDto { Passed = false, Reason = reason };
    }
}
