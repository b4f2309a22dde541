/*
 * Comparison operators for automation conditions, each labelled by identical Name and Description
 * text. Values follow declaration order from Equals (0) to Within (17), so inserting a member
 * shifts every later value.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationOperator
{
    [Name("Equals")]
    [Description("Equals")]
    Equals,
    [Name("Not Equals")]
    [Description("Not Equals")]
    NotEquals,
    [Name("Contains")]
    [Description("Contains")]
    Contains,
    /// <summary>
    /// Several labels differ from the member names, among them NotContains, In, NotIn, IsNull ("Is
    /// Empty") and IsNotNull ("Is Not Empty").
    /// </summary>
    [Name("Does Not Contain")]
    [Description("Does Not Contain")]
    NotContains,
    [Name("Starts With")]
    [Description("Starts With")]
    StartsWith,
    [Name("Ends With")]
    [Description("Ends With")]
    EndsWith,
    [Name("Less Than")]
    [Description("Less Than")]
    LessThan,
    [Name("Less Than Or Equal")]
    [Description("Less Than Or Equal")]
    LessThanOrEqual,
    [Name("Greater Than")]
    [Description("Greater Than")]
    GreaterThan,
    [Name("Greater Than Or Equal")]
    [Description("Greater Than Or Equal")]
    GreaterThanOrEqual,
    [Name("Between")]
    [Description("Between")]
    Between,
    [Name("In List")]
    [Description("In List")]
    In,
    [Name("Not In List")]
    [Description("Not In List")]
    NotIn,
    /// <summary>
    /// Label-based matching must use "Is Empty", not the member name IsNull.
    /// </summary>
    [Name("Is Empty")]
    [Description("Is Empty")]
    IsNull,
    [Name("Is Not Empty")]
    [Description("Is Not Empty")]
    IsNotNull,
    [Name("Before")]
    [Description("Before")]
    Before,
    [Name("After")]
    [Description("After")]
    After,
    [Name("Within")]
    [Description("Within")]
    Within
}
