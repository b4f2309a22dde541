namespace OMS.ViewModels.Item {
	/// <sumary>
	/// Key used for grouping item locations.
	/// </sumary>
	public class LocationsInfoGroupKey {
		
		public string Warehouse {
			get;
			set;
		}
		
		public string Location {
			get;
			set;
		}
		
		public string Lot {
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> ExpirationDate {
			get;
			set;
		}
	}
}
