using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.ProductionRequest
{
	/// <summary>
	/// Groups the wizard rows under a single item, identified by ItemUniqueIdentifier when it is
	/// set.
	/// </summary>
	public class ItemMarkerWizardResultModel
	{
		public Guid? ItemUniqueIdentifier { get; set; }

		public IList<ItemMarkerWizardResultItemModel> Items { get; set; }

		/// <summary>
		/// Set when the markers must be saved to the order at once.
		/// </summary>
		public bool SaveRequired { get; set; }

		/// <summary>
		/// The marker the wizard created, handed on when SetMarkerCreated is set.
		/// </summary>
		public bool SetMarkerCreated { get; set; }

		public OMS.Models.Shared.Base.NameDto ItemMarkerCreated { get; set; }

		/// <summary>
		/// The features the made items have in common.
		/// </summary>
		public IList<OMS.Models.Shared.Base.NameDto> ProductCommonFeatures { get; set; }
	}
}
