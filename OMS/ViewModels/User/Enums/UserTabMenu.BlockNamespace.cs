/*
 * User edit tabs with explicit values 0 and 1.
 */
namespace OMS.ViewModels.User.Enums
{
    public enum UserTabMenu
    {
        BasicDetails     = 0,
        SmtpSettings     = 1
    }
}
