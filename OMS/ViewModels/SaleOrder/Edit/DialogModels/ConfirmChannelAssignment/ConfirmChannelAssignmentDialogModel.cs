/*
 * Input holds the channel and customer names; output returns one AssignToCustomer flag for the
 * dialog's answer.
 */
namespace OMS.ViewModels.SaleOrder.Edit.DialogModels.ConfirmChannelAssignment;

public class ConfirmChannelAssignmentInputParam
{
    public string ChannelName { get; set; }

    public string CustomerName { get; set; }
}

public class ConfirmChannelAssignmentOutputParam
{
    public bool AssignToCustomer { get; set; }
}
