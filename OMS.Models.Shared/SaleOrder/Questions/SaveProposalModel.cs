/*
 * Bundles a proposal with the form-builder settings and company settings that travel with it in
 * one object.
 */
using OMS.Models.Shared.Settings.FormBuilder;

namespace OMS.Models.Shared.SaleOrder.Questions;

public class SaveProposalModel
{
    public SaleOrderProposalModel Proposal { get; set; }

    public CustomerFormBuilderSettingsModel FormBuilderSettings { get; set; }

    public CustomerCompanySettingsModel CompanySettings { get; set; }
}
