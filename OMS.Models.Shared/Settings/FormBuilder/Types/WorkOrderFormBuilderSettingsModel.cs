using System.ComponentModel;

namespace OMS.Models.Shared.Settings.FormBuilder.Types;

/// <summary>
/// Work order settings: the bill of materials switch and the item kinds it locks.
/// </summary>
public class WorkOrderFormBuilderSettingsModel : FormBuilderSettingsBaseModel
{
    [Description("Bill Of Materials")]
    public FormBuilderSettingsItemModel BillOfMaterials { get; set; }

    [Description("Inventory Items")]
    public FormBuilderSettingsItemModel InventoryItems { get; set; }

    [Description("Non Inventory Items")]
    public FormBuilderSettingsItemModel NonInventoryItems { get; set; }

    [Description("Service Items")]
    public FormBuilderSettingsItemModel ServiceItems { get; set; }

    [Description("Assembly Items")]
    public FormBuilderSettingsItemModel AssemblyItems { get; set; }
}
