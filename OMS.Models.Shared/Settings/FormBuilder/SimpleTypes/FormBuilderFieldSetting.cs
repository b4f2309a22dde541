namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes
{
    /// <summary>
    /// How the form builder treats one field of a form: whether the field exists on the form,
    /// whether it is shown, and the name it is shown under.
    /// </summary>
    public class FormBuilderFieldSetting
    {
        public bool IsAvailable { get; set; }

        public bool IsVisible { get; set; }

        public string DictionaryName { get; set; }
    }
}
