namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes
{
    /// <summary>
    /// Form builder fields of a return (credit) order.
    /// </summary>
    public class ReturnOrderFormBuilderSettings
    {
        public FormBuilderFieldSetting WarehouseArea { get; set; }

        public FormBuilderFieldSetting UnitPerCase { get; set; }

        public FormBuilderFieldSetting NumberOfCases { get; set; }

        public FormBuilderFieldSetting Discount { get; set; }

        public FormBuilderFieldSetting RestockingFee { get; set; }
    }
}
