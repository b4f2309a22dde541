/*
 * Holds one preview stage, its figures and an optional note, all fixed at construction. The title
 * and explanation come from the stage enum's name and description.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class ScheduledRuleCountPreviewStageViewModel
	{
		public ScheduledRuleCountPreviewStageViewModel(CycleCountPreviewStage stage, IList<CycleCountPreviewFigure> figures, string note = null)
		{
			Stage = stage;
			Figures = figures;
			Note = note;
		}

		public CycleCountPreviewStage Stage { get; }

		public IList<CycleCountPreviewFigure> Figures { get; }

		public string Note { get; }

		/// <summary>
		/// An empty note counts as no note.
		/// </summary>
		public bool HasNote => !string.IsNullOrEmpty(Note);

		public string Title => Stage.GetEnumName();

		public string Explanation => Stage.GetEnumDescription();
	}
}
