namespace OMS.ViewModels.BoxLabel.Enums
{
	/// <summary>
	/// Description: Outcome of a shared box-label lifecycle rule after the current state is inspected.
	/// </summary>
	public enum BoxLabelLifecycleOutcome
	{
		/// <summary>
		/// Zero is the unset default, kept apart from every real outcome.
		/// </summary>
		None = 0,
		Applied = 1,
		NoChange = 2,
		/// <summary>
		/// DecisionRequired and ConfirmationRequired mean the caller must ask the user before
		/// continuing.
		/// </summary>
		DecisionRequired = 3,
		ConfirmationRequired = 4,
		Rejected = 5
	}

	/// <summary>
	/// Description: Internal workflow mode for shared box-label allocation.
	/// </summary>
	public enum BoxLabelAllocationMode
	{
		/// <summary>
		/// None stays zero so that a default value never means automatic or manual allocation.
		/// </summary>
		None = 0,
		Automatic = 1,
		Manual = 2
	}

	/// <summary>
	/// Description: Decision selected when default qty changes against an existing populated allocation.
	/// </summary>
	public enum BoxLabelDefaultQtyChangeDecision
	{
		/// <summary>
		/// Used only when an allocation is already filled in; Recalculate replaces it.
		/// </summary>
		None = 0,
		Recalculate = 1,
		KeepExistingAllocation = 2
	}

	/// <summary>
	/// Description: Outcome returned by the shared delete operation on box-label rows.
	/// </summary>
	public enum BoxAllocationDeleteOutcome
	{
		/// <summary>
		/// Follows the lifecycle outcome values without DecisionRequired and NoChange, and its
		/// numbers differ.
		/// </summary>
		None = 0,
		Applied = 1,
		ConfirmationRequired = 2,
		Rejected = 3
	}

	/// <summary>
	/// Description: Logical columns on <see cref="BoxLabel.View.BoxLabelView"/> for keyboard jump targets (DefaultQtyPerBox, NumberOfBoxes, Reference).
	/// </summary>
	public enum BoxLabelGridNavigationColumn
	{
		/// <summary>
		/// Keyboard jump targets, stored as logical columns instead of grid indexes.
		/// </summary>
		DefaultQtyPerBox = 0,
		NumberOfBoxes = 1,
		Reference = 2
	}
}
