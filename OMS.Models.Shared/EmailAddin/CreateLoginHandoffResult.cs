/*
 * A reply carrying the code of a newly created login handoff.
 */
namespace OMS.Models.Shared.EmailAddin
{
    public class CreateLoginHandoffResult
    {
        public string Code { get; set; }
    }
}
