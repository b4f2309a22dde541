/*
 * Supplies the values for a brand opportunity email, where each property's EmailShortcut attribute
 * ties it to one shortcut type in a template.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.BrandOpportunity;

public class BrandOpportunityEmailDto
{
    [EmailShortcut(EmailShortcutType.CustomerDisplayName)]
    public string CustomerDisplayName { get; set; }
    
    /// <summary>
    /// RequestDate fills the CreateDate shortcut, not a shortcut of its own.
    /// </summary>
    [EmailShortcut(EmailShortcutType.CreateDate)]
    public DateTime RequestDate { get; set; }
    
    [EmailShortcut(EmailShortcutType.Brand)]
    public string Brand { get; set; }
    
    [EmailShortcut(EmailShortcutType.ShipToAddress)]
    public string ShipToAddress { get; set; }
    
    [EmailShortcut(EmailShortcutType.UserName)]
    public string UserName { get; set; }
}
