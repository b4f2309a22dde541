/*
 * Describes a view model with three settings items, PublicLink and two question items, exchanged
 * with SendEmailFormBuilderSettingsModel through SetModel and GetModel and initialized
 * asynchronously.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types;

public interface ISendEmailFormBuilderSettingsViewModel
{
    IFormBuilderSettingsItemViewModel PublicLink { get; set; }

    IFormBuilderSettingsItemViewModel TermsAndConditionsQuestion { get; set; }

    IFormBuilderSettingsItemViewModel PaymentTermsQuestion { get; set; }

    Task Initialize();

    SendEmailFormBuilderSettingsModel GetModel();

    void SetModel(SendEmailFormBuilderSettingsModel model);
}
