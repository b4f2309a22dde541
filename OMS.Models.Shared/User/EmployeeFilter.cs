namespace OMS.Models.Shared.User;

/// <summary>
/// Searches the users of the current company; IsEmployee limits the result to employees.
/// </summary>
public class EmployeeFilter
{
    public bool IsEmployee { get; set; }
}
