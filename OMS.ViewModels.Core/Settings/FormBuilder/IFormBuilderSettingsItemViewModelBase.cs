/*
 * Shared base of the form-builder settings items: a display name and UI and PDF display flags,
 * each with a readonly counterpart, plus showing on PDF when empty; every flag is nullable.
 */
namespace OMS.ViewModels.Core.Settings.FormBuilder;

public interface IFormBuilderSettingsItemViewModelBase
{
    string DisplayName { get; set; }

    bool? IsDisplayNameReadonly { get; set; }

    bool? DisplayOnUi { get; set; }

    bool? IsDisplayOnUiReadonly { get; set; }

    bool? DisplayOnPdf { get; set; }

    bool? IsDisplayOnPdfReadonly { get; set; }

    bool? ShowOnPdfEvenWhenEmpty { get; set; }
}
