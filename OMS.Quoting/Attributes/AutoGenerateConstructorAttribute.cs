namespace OMS.Shared.Common.Attributes;

/// <summary>
/// Marks a partial class whose constructor takes one argument per readonly field, in declaration
/// order. A source generator of another build wrote that constructor; here it stands in the
/// class's ".Constructor.cs" piece.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class AutoGenerateConstructorAttribute : Attribute
{
}
