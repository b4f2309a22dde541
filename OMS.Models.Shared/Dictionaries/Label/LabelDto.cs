/*
 * Label with colour, activity and filter flags, its task configuration and templates, flattened
 * task defaults and the tags allowed next. Every property is virtual, so subclasses can override
 * any of them.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Dictionaries.Tag;

namespace OMS.Models.Shared.Dictionaries.Label;

public class LabelDto : NameDto
{
    public virtual bool IsInactive { get; set; }
    
    public virtual string Color { get; set; }
    
    public virtual bool ShowOnRelatedDocuments { get; set; }

    public virtual bool IncludeInDocumentListFilters { get; set; }
    public virtual LabelTaskConfigDto TaskConfig { get; set; }
    public virtual IList<LabelTaskTemplateDto> TaskTemplates { get; set; }

    public virtual CreateTaskMode? CreateTaskMode { get; set; }
    public virtual long? AssigneeUserId { get; set; }
    public virtual string AssigneeUserName { get; set; }
    public virtual int? DueDateDaysAhead { get; set; }
    public virtual NextStepMode? NextStepMode { get; set; }
    public virtual string TaskName { get; set; }
    public virtual string Description { get; set; }

    /// <summary>
    /// Starts as an empty list, unlike TaskTemplates, which stays null until assigned.
    /// </summary>
    public virtual IList<AllowedNextTagRef> AllowedNext { get; set; } = new List<AllowedNextTagRef>();
}
