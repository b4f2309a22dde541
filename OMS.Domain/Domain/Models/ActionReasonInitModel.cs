/*
 * Supplies the title, message and button caption for an action-reason prompt.
 */
namespace OMS.Domain.Models
{
    public class ActionReasonInitModel
    {
        public string? Title { get; set; }

        public string? Message { get; set; }

        public string? ButtonName { get; set; }
    }
}
