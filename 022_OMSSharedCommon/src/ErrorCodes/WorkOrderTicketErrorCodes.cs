namespace OMS.Shared.Common.ErrorCodes
{
    /// <summary>
    /// Error codes the server returns for work order tickets, as keys of the response's errors.
    /// Read by the code, not declared in the first commit.
    /// </summary>
    public static class WorkOrderTicketErrorCodes
    {
        public const string WorkOrderTicketAlreadyAttachedToTransaction = nameof(WorkOrderTicketAlreadyAttachedToTransaction);
    }
}
