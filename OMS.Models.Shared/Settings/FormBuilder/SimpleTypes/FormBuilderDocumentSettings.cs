namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes
{
    /// <summary>
    /// Form builder settings of one form, as a screen reads them.
    /// </summary>
    public class FormBuilderDocumentSettings
    {
        public ReturnOrderFormBuilderSettings ReturnOrderSettings { get; set; }
    }
}
