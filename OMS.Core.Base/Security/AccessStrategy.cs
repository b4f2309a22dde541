using System.Collections.Generic;

namespace OMS.Core.Base.Security;

// Per-line data restrictions as the container load quick view checks them before printing.

/// <summary>
/// The security members whose access strategies the screens ask for.
/// </summary>
public static class SecurityMembers
{
    /// <summary>
    /// Receiving and customer data on order lines.
    /// </summary>
    public const string RecCust = "RecCust";
}

/// <summary>
/// How a security member is accessed: its name and the level of restriction on the data it shows.
/// </summary>
public class AccessStrategy
{
    public string Name { get; set; }

    /// <summary>
    /// 0: no restriction.
    /// </summary>
    public int RestrictionLevel { get; set; }
}

/// <summary>
/// A restriction level: which lines its holder may see.
/// </summary>
public class DataRestriction
{
    public DataRestriction(int level)
    {
        Level = level;
    }

    public int Level { get; }

    /// <summary>
    /// Whether every line is within the restriction's scope; with no restriction every line is.
    /// This version grants access by roles and keeps no per-line restriction, so only level 0
    /// exists.
    /// </summary>
    public bool IsInRestrictionScope<T>(IEnumerable<T> lines)
    {
        return Level == 0;
    }
}
