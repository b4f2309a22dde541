namespace OMS.Domain.Base
{
    /// <summary>
    /// A line of a document offered for a user task, with the name of the group line it sits under.
    /// </summary>
    public class GroupSubItemNameModel : NameModel
    {
        public string GroupName { get; set; }
    }
}
