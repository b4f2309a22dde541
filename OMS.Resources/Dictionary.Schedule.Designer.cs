namespace OMS.Resources {
    // Keys the production scheduling panel reads that no other Dictionary piece declares.
    public partial class Dictionary {
        
        public static string Schedule {
            get {
                return ResourceManager.GetString("Schedule", resourceCulture);
            }
        }
        
        public static string ScheduleConfirmMoveDateAfter {
            get {
                return ResourceManager.GetString("ScheduleConfirmMoveDateAfter", resourceCulture);
            }
        }
        
        public static string ScheduleConfirmMoveDateAfterContent {
            get {
                return ResourceManager.GetString("ScheduleConfirmMoveDateAfterContent", resourceCulture);
            }
        }
        
        public static string ScheduleSaven {
            get {
                return ResourceManager.GetString("ScheduleSaven", resourceCulture);
            }
        }
    }
}
