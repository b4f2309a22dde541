namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes
{
    /// <summary>
    /// Forms whose form builder settings a screen asks for.
    /// </summary>
    public enum FormBuilderType
    {
        RetailOrder,
    }
}
