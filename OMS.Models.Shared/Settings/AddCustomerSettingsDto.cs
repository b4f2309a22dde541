/*
 * Holds five quick-add customer field settings in the slots Field1 to Field5, each a
 * QuickAddCustomerSettingDto, with no logic.
 */
namespace OMS.Models.Shared.Settings
{
    public class AddCustomerSettingsDto
    {      
        public QuickAddCustomerSettingDto Field1 { get; set; }    
        public QuickAddCustomerSettingDto Field2 { get; set; }   
        public QuickAddCustomerSettingDto Field3 { get; set; }    
        public QuickAddCustomerSettingDto Field4 { get; set; }    
        public QuickAddCustomerSettingDto Field5 { get; set; }   
    }
}
