namespace OMS.Models.Shared.Outlook
{
    /// <summary>
    /// The OMS field the signal matched against.
    /// </summary>
    public enum MatchedOmsField
    {
        /// <summary>Leads.MainEmail / Customers.MainEmail.</summary>
        MainEmail = 1,

        /// <summary>Leads.AltEmail / Customers.AltEmail.</summary>
        AltEmail = 2,

        /// <summary>ContactCards.Email on any contact card tied to the entity.</summary>
        ContactCardEmail = 3,

        /// <summary>Leads.Name / Customers.Name (raw OMS name).</summary>
        Name = 4,

        /// <summary>Significant token of Leads.Name / Customers.Name (words of cleaned Types.FullName minus noise tokens).</summary>
        NameToken = 5
    }
}
