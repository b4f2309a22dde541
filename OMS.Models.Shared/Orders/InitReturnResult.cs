namespace OMS.Models.Shared.Orders
{
    /// <summary>
    /// CreditId and ErrorReason describe the outcome of starting a return.
    /// </summary>
    public class InitReturnResult
    {
        /// <summary>
        /// Id of created Credit
        /// </summary>
        public long? CreditId { get; set; }

        /// <summary>
        /// If not empty, an error occurred while creating the return
        /// </summary>
        public string ErrorReason { get; set; }

        /// <summary>
        /// Has error
        /// </summary>
        public bool HasError => !string.IsNullOrEmpty(ErrorReason);
    }
}
