using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Reason
{
    /// <summary>
    /// A reason as saved on a document or line (an attention-needed note): its id once saved, its
    /// name and the note written with it.
    /// </summary>
    public class ReasonDto : NameDescriptionDto
    {
    }

    /// <summary>
    /// A reason as offered or listed for a document or line: its id, name and description.
    /// </summary>
    public class ReasonLookupDto : NameDescriptionDto
    {
    }
}
