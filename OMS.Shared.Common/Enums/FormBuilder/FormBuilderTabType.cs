/*
 * Tab kinds numbered in order, with Unknown at 0 as the default value.
 */
namespace OMS.Shared.Common.Enums.FormBuilder
{
    public enum FormBuilderTabType
    {
        Unknown,
        Info,
        Grid,
        Custom,
        General
    }
}
