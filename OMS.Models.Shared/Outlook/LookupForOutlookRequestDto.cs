/*
 * Lookup input: sender address, subject, and whether to expand potential matches.
 */
namespace OMS.Models.Shared.Outlook
{
    public class LookupForOutlookRequestDto
    {
        public string SenderEmail { get; set; }
        public string Subject { get; set; }
        public bool ExpandPotentials { get; set; }
    }
}
