/*
 * Lists five wording forms: singular, plural, abbreviation, bulk-assign title and lowercase
 * singular.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;


namespace OMS.View.Core.Converters
{
    public enum OutboundHandlingUnitTerm
    {
        Singular,
        Plural,
        Abbreviation,
        BulkAssignTitle,
        SingularLower,
    }
}
