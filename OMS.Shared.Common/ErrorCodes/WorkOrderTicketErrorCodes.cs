namespace OMS.Shared.Common.ErrorCodes
{
    /// <summary>
    /// Error codes the server returns for work order tickets, as keys of the response's errors.
    /// </summary>
    public static class WorkOrderTicketErrorCodes
    {
        public const string WorkOrderTicketAlreadyAttachedToTransaction = nameof(WorkOrderTicketAlreadyAttachedToTransaction);
    }
}
