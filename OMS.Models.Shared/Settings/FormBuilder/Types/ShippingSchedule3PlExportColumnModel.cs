namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// One column of the third-party (3PL) shipping schedule export, as carried in
/// ShippingSchedule3PlDataSourceRow.Columns. No caller reads a member of it, so it declares none.
/// </summary>
public class ShippingSchedule3PlExportColumnModel
{
}
