namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	using OMS.Shared.Common.Enums.InventoryCount;
	using OMS.Shared.Common.Extensions;

	/// <summary>
	/// A figure read off a cycle count preview, paired with the candidate list behind it
	///
	/// The preview produces counts, not lists - this is what carries one of those counts
	/// together with the name of the list it counts, so the dialog can say "13 in progress"
	/// and still know which list to open when the operator clicks the 13
	/// </summary>
	public class CycleCountPreviewFigure
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CycleCountPreviewFigure"/> class
		/// </summary>
		/// <param name="label">The section heading the figure is read under</param>
		/// <param name="count">The figure itself</param>
		/// <param name="list">The candidate list the figure counts</param>
		/// <param name="unit">What the figure counts - catalogue items, count lines or sheets. Kept so the dialog can say what it is
		/// opening once the figure has been clicked</param>
		/// <param name="stage">The preview stage the figure is grouped under</param>
		public CycleCountPreviewFigure(string label, int count, CycleCountPreviewList list, CycleCountPreviewUnit unit = CycleCountPreviewUnit.None, CycleCountPreviewStage stage = CycleCountPreviewStage.Matched)
		{
			// Defaults put a figure with no unit or stage under Matched with no unit name, as the
			// cycle-count figures that omit both do
			this.Label = label;
			this.Count = count;
			this.List = list;
			this.Unit = unit;
			this.Stage = stage;
		}

		/// <summary>
		/// The section heading the figure is read under
		/// </summary>
		public string Label { get; }

		/// <summary>
		/// The figure itself
		/// </summary>
		public int Count { get; }

		/// <summary>
		/// The candidate list the figure counts
		/// </summary>
		public CycleCountPreviewList List { get; }

		/// <summary>
		/// What the figure counts - catalogue items, count lines or sheets
		/// </summary>
		public CycleCountPreviewUnit Unit { get; }

		/// <summary>
		/// The preview stage the figure is grouped under
		/// </summary>
		public CycleCountPreviewStage Stage { get; }

		/// <summary>
		/// Whether there is anything behind the figure - a zero figure has no list worth
		/// opening
		/// </summary>
		public bool CanOpen => this.Count > 0;

		/// <summary>
		/// What the figure counts, as words the operator sees - derived from
		/// <see cref="Unit"/>, so a display form lives with the enum rather than being
		/// hand-maintained here
		/// </summary>
		public string UnitName => this.Unit == CycleCountPreviewUnit.None ? null : this.Unit.GetEnumName();

		/// <summary>
		/// What clicking the figure will show. It is interactive only where something exists to
		/// show
		/// </summary>
		public string ActionHint => this.CanOpen
			? $"View the {this.Count:#,0} {this.UnitName ?? "records"} behind this figure"
			: "Nothing to show - this figure is zero";
	}
}
