/*
 * Extends BaseFilter with the id of the chat whose messages are listed.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Workspace.Messaging
{
    public class MessageFilter : BaseFilter
    {
        public string ChatId { get; set; }
    }
}
