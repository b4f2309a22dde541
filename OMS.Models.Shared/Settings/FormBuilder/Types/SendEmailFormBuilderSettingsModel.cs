/*
 * Holds the send email dialog's three options: the public link and the terms and conditions and
 * payment terms questions. Each option is a FormBuilderSettingsItemModel that stays null until it
 * is set.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Options of the send email dialog.
/// </summary>
public class SendEmailFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Public Link")]
    public FormBuilderSettingsItemModel PublicLink { get; set; }

    [Description("Terms And Conditions Question")]
    public FormBuilderSettingsItemModel TermsAndConditionsQuestion { get; set; }

    [Description("Payment Terms Question")]
    public FormBuilderSettingsItemModel PaymentTermsQuestion { get; set; }
}
