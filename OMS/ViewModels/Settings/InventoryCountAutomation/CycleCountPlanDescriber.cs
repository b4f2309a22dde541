namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using OMS.Models.Shared.InventoryCount.Automation;
	using OMS.Models.Shared.InventoryCount.SheetRules;
	using OMS.Shared.Common.Enums.InventoryCount;
	using OMS.Shared.Common.Extensions;
	using Dictionary = OMS.Resources.Dictionary;

	/// <summary>
	/// "Preview plan" describer
	///
	/// Given a <see cref="CycleCountCoverageDto"/> returns the plain-language output of the
	/// preview - one summary sentence plus the per-item breakdown underneath it
	///
	/// The figures themselves come with the preview; this class only words them
	/// </summary>
	public class CycleCountPlanDescriber
	{
		/// <summary>
		/// The summary sentences for a plan / its preview. Every figure in the sentence
		/// comes straight off the coverage - never recomputed here
		/// </summary>
		/// <param name="coverage">
		/// The plan's coverage - null before any preview has been run, in which case the
		/// describer says that a preview is pending
		/// </param>
		/// <param name="basis">How the plan counts - items or locations</param>
		/// <param name="targetMode">Whether the plan steers the cycle to fit its counting
		/// window, or counts at a fixed daily rate</param>
		/// <returns>The summary sentences - never null/empty</returns>
		public string Summary(CycleCountCoverageDto coverage, CycleCountRotationBasis basis, CycleCountTargetMode targetMode)
		{
			if (coverage == null)
				return Dictionary.m_inventoryCountCyclePreviewUnavailable;

			// Each UnitWord call takes the figure beside it, so singular and plural follow that
			// figure, e.g. 1 location but 3 items in the same sentence
			List<string> lines = new List<string>
			{
				string.Format(Dictionary.m_inventoryCountCycleHolds, coverage.TotalEligibleUnitCount, this.UnitWord(basis, coverage.TotalEligibleUnitCount), coverage.TotalEligibleCount)
			};

			// Only FullCoveragePeriod gets the within-period wording; every other target mode is read as
			// a fixed daily rate
			lines.Add(targetMode == CycleCountTargetMode.FullCoveragePeriod
				? string.Format(Dictionary.m_inventoryCountCycleWithinPeriod, coverage.TotalEligibleUnitCount, this.UnitWord(basis, coverage.TotalEligibleUnitCount), coverage.CycleLengthDays, coverage.DailyTarget, this.UnitWord(basis, coverage.DailyTarget))
				: string.Format(Dictionary.m_inventoryCountCycleAtThisRate, coverage.DailyTarget, this.UnitWord(basis, coverage.DailyTarget), coverage.CycleLengthDays));

			lines.Add(string.Format(Dictionary.m_inventoryCountCycleNextRun, coverage.NextRunUnitCount, this.UnitWord(basis, coverage.NextRunUnitCount), coverage.NextRunRowCount));

			// Sentences are joined with a single space, so each resource string must carry its own
			// closing punctuation
			return string.Join(" ", lines);
		}

		/// <summary>
		/// One line describing how the items held break down by their latest stock level - the
		/// plain-language reading of the shape of the group this plan is sampling
		/// </summary>
		/// <param name="coverage">The plan's coverage - null before any preview has been run</param>
		/// <param name="basis">How the plan counts - items or locations</param>
		/// <returns>The breakdown sentence, or null when there is no coverage</returns>
		public string Breakdown(CycleCountCoverageDto coverage, CycleCountRotationBasis basis)
		{
			if (coverage == null)
				return null;

			return string.Format(Dictionary.m_inventoryCountCycleBreakdown, coverage.PositiveStockCount, coverage.ZeroStockCount, coverage.NegativeStockCount, coverage.NeverCountedCount, coverage.AlreadyOnOpenCountCount);
		}

		/// <summary>
		/// One line drawing attention to the items the plan could not place against a known
		/// location - those are exactly the ones it needs the operator to look at
		/// </summary>
		/// <param name="coverage">The plan's coverage - null before any preview has been run</param>
		/// <returns>The attention sentence, or null when there is no coverage or nothing to draw
		/// attention to</returns>
		public string Attention(CycleCountCoverageDto coverage)
		{
			// Zero attention items gives null rather than a sentence saying none need attention
			if (coverage == null || coverage.ItemsNeedingAttentionCount == 0)
				return null;

			return string.Format(Dictionary.m_inventoryCountCycleAttention, coverage.ItemsNeedingAttentionCount);
		}

		/// <summary>
		/// The preview counts as name/value figures, so the view can draw them - in the same
		/// order the operator reads them
		/// </summary>
		/// <param name="coverage">
		/// The plan's coverage - null before any preview has been run, in which case there are
		/// no figures to draw
		/// </param>
		/// <param name="basis">How the plan counts - items or locations</param>
		/// <returns>The preview figures, in order - empty before any preview has been run</returns>
		public IList<CycleCountPreviewFigure> Figures(CycleCountCoverageDto coverage, CycleCountRotationBasis basis)
		{
			if (coverage == null)
				return new List<CycleCountPreviewFigure>();

			return new List<CycleCountPreviewFigure>
			{
				new CycleCountPreviewFigure(string.Format(Dictionary.l_inventoryCountCycleFigureNextUnits, this.UnitWord(basis, coverage.NextRunUnitCount)), coverage.NextRunUnitCount, CycleCountPreviewList.NextRunUnits),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureNextRows, coverage.NextRunRowCount, CycleCountPreviewList.NextRunRows),
				new CycleCountPreviewFigure(string.Format(Dictionary.l_inventoryCountCycleFigureEligible, this.UnitWord(basis, coverage.TotalEligibleUnitCount)), coverage.TotalEligibleUnitCount, CycleCountPreviewList.Units),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureRows, coverage.TotalEligibleCount, CycleCountPreviewList.Rows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigurePositive, coverage.PositiveStockCount, CycleCountPreviewList.PositiveRows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureZero, coverage.ZeroStockCount, CycleCountPreviewList.ZeroRows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureNegative, coverage.NegativeStockCount, CycleCountPreviewList.NegativeRows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureNeverCounted, coverage.NeverCountedCount, CycleCountPreviewList.NeverCountedRows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureAlreadyCounting, coverage.AlreadyOnOpenCountCount, CycleCountPreviewList.AlreadyBeingCounted),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureAttention, coverage.ItemsNeedingAttentionCount, CycleCountPreviewList.Attention)
			};
		}

		/// <summary>
		/// Cycle count preview figures in stage order, for the dialog's staged explanation
		/// - what the next run plans, what it creates, and how much of the whole is already covered
		/// </summary>
		/// <param name="coverage">The preview's figures</param>
		/// <param name="basis">How the plan counts</param>
		/// <returns>The preview figures, grouped in order</returns>
		public IList<ScheduledRuleCountPreviewStageViewModel> CycleCountCards(
			CycleCountCoverageDto coverage,
			CycleCountRotationBasis basis)
		{
			if (coverage == null)
				return new List<ScheduledRuleCountPreviewStageViewModel>();

			// Worded from the next-run figure only; the total-countable label below takes its own
			// word, since the two counts can differ in number
			string unitWord = this.UnitWord(basis, coverage.NextRunUnitCount);
			List<CycleCountPreviewFigure> matched = new List<CycleCountPreviewFigure>
			{
				new CycleCountPreviewFigure("Planned " + unitWord, coverage.NextRunUnitCount, CycleCountPreviewList.NextRunUnits),
				new CycleCountPreviewFigure("Rows to create", coverage.NextRunRowCount, CycleCountPreviewList.NextRunRows),
				new CycleCountPreviewFigure("Sheets to create", coverage.SheetCount, CycleCountPreviewList.Sheets)
			};
			// Three figures here open the same next-run rows list, so clicking either
			// known-location or Find Item figures shows all next-run rows
			List<CycleCountPreviewFigure> output = new List<CycleCountPreviewFigure>
			{
				new CycleCountPreviewFigure("Count at known locations", coverage.KnownLocationRowCount, CycleCountPreviewList.NextRunRows),
				new CycleCountPreviewFigure("Find Item tasks", coverage.FindItemTaskCount, CycleCountPreviewList.NextRunRows),
				new CycleCountPreviewFigure("Already on open counts", coverage.AlreadyOnOpenCountCount, CycleCountPreviewList.AlreadyBeingCounted),
				new CycleCountPreviewFigure("Items needing attention", coverage.ItemsNeedingAttentionCount, CycleCountPreviewList.Attention)
			};
			List<CycleCountPreviewFigure> alreadyCounted = new List<CycleCountPreviewFigure>
			{
				new CycleCountPreviewFigure("Total countable " + this.UnitWord(basis, coverage.TotalEligibleUnitCount), coverage.TotalEligibleUnitCount, CycleCountPreviewList.Units),
				new CycleCountPreviewFigure("Already counted or in progress", coverage.UnitsAlreadyCoveredCount, CycleCountPreviewList.AlreadyBeingCounted)
			};

			return new List<ScheduledRuleCountPreviewStageViewModel>
			{
				new ScheduledRuleCountPreviewStageViewModel(CycleCountPreviewStage.Matched, matched, this.NextCountNote(coverage)),
				new ScheduledRuleCountPreviewStageViewModel(CycleCountPreviewStage.Output, output, this.Sentences(this.SearchScopeNote(coverage.FindItemSearchScope), this.ExcludedNote(coverage.ExcludedCount))),
				new ScheduledRuleCountPreviewStageViewModel(CycleCountPreviewStage.KnownLocationLines, alreadyCounted, this.RotationPaceNote(coverage))
			};
		}

		private string SearchScopeNote(string searchScope)
		{
			return string.IsNullOrWhiteSpace(searchScope) ? null : "Find Item tasks will say: " + searchScope + ".";
		}

		private string Sentences(params string[] notes)
		{
			// Blank notes are filtered out so joining never leaves double spaces; an all-blank
			// input gives null, which callers treat as no note
			List<string> nonEmpty = notes.Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
			return nonEmpty.Count == 0 ? null : string.Join(" ", nonEmpty);
		}

		private string ExcludedNote(int excludedCount)
		{
			// Any non-zero count gets the note, including a negative one; only zero leaves it out
			return excludedCount != 0 ? excludedCount + " item(s) are deliberately left out by the settings above." : null;
		}

		private string RotationPaceNote(CycleCountCoverageDto coverage)
		{
			// Zero or a negative cycle length has no meaningful pace, so no note is shown
			return coverage.CycleLengthDays <= 0 ? null : "At this pace a full pass takes about " + coverage.CycleLengthDays + " counting day(s).";
		}

		private string NextCountNote(CycleCountCoverageDto coverage)
		{
			if (!coverage.TargetCountDate.HasValue)
				return "This program has no scheduled counting day, so nothing will run automatically.";

			// Formatted with the current culture, so day and month names follow the operator's
			// locale
			string date = coverage.TargetCountDate.Value.ToString("dddd d MMMM yyyy");
			// Only prepared and completed states get their own wording; every other state is read
			// as not yet prepared
			switch (coverage.OccurrenceState)
			{
				case InventoryCountOccurrenceProgress.Prepared:
					return date + " is already prepared and waiting to be walked.";
				case InventoryCountOccurrenceProgress.Completed:
					return date + " has already been counted.";
				default:
					return "For " + date + ", which has not been prepared yet.";
			}
		}

		/// <summary>
		/// Cycle count preview figures for the stock breakdown of the countable rows
		/// </summary>
		/// <param name="coverage">The preview's figures</param>
		/// <returns>The cycle count figures, left to right</returns>
		public IList<CycleCountPreviewFigure> CycleCountDiagnostics(CycleCountCoverageDto coverage)
		{
			// A subset of Figures: the breakdown only, without the next-run, open-count or
			// attention figures
			return coverage == null
				? new List<CycleCountPreviewFigure>()
				: new List<CycleCountPreviewFigure>
				{
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureRows, coverage.TotalEligibleCount, CycleCountPreviewList.Rows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigurePositive, coverage.PositiveStockCount, CycleCountPreviewList.PositiveRows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureZero, coverage.ZeroStockCount, CycleCountPreviewList.ZeroRows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureNegative, coverage.NegativeStockCount, CycleCountPreviewList.NegativeRows),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountCycleFigureNeverCounted, coverage.NeverCountedCount, CycleCountPreviewList.NeverCountedRows)
				};
		}

		/// <summary>
		/// A plain statement of why a preview produced no new count rows
		/// </summary>
		/// <param name="coverage">The cycle count preview figures</param>
		/// <returns>The explanation, or null when rows will be created</returns>
		public string CycleCountZeroOutputReason(CycleCountCoverageDto coverage)
		{
			if (coverage == null || coverage.NextRunRowCount > 0)
				return null;
			// The occurrence state wins over every figure: a completed day explains the zero
			// output even when candidates exist and none are on open counts
			if (coverage.OccurrenceState == InventoryCountOccurrenceProgress.Completed)
				return "No new count will be created. This day has already been counted.";
			// Checked before the open-count and eligibility cases, so a day that is already
			// prepared is given as the reason even when open counts or an empty match would also
			// explain the zero
			if (coverage.OccurrenceState == InventoryCountOccurrenceProgress.Prepared)
				return "No new count will be created. This day is already prepared.";
			if (coverage.AlreadyOnOpenCountCount > 0)
				return "No new count will be created. All available candidates are already included on open counts.";
			// Nothing eligible and nothing needing attention means the settings matched nothing;
			// the attention case below needs attention items to exist
			if (coverage.TotalEligibleCount == 0 && coverage.ItemsNeedingAttentionCount == 0)
				return "No new count will be created. Nothing in this warehouse matches the settings above.";
			if (coverage.ItemsNeedingAttentionCount > 0)
				return "No new count will be created. Every selected item needs a location before it can be counted - see Items Needing Attention.";
			// Reached with nothing on open counts and nothing needing attention, yet eligible rows
			// exist; the candidates are reported as already counted or in progress
			return "No new count will be created. All available candidates have already been counted or are in progress.";
		}

		/// <summary>
		/// The preview counts as name/value figures for the scheduled rule dialog, in the same
		/// order as the plan summary - what is hit, what is split, what is already covered,
		/// and what the apply step would create
		/// </summary>
		/// <param name="preview">The preview, or null before one is run</param>
		/// <returns>The preview figures, in order - empty before a preview has been run</returns>
		public IList<CycleCountPreviewFigure> RuleFigures(ScheduledRuleCountPreviewDto preview)
		{
			if (preview == null)
				return new List<CycleCountPreviewFigure>();

			return new List<CycleCountPreviewFigure>
			{
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureItems, preview.MatchingItemCount, CycleCountPreviewList.MatchedItems, CycleCountPreviewUnit.Items, CycleCountPreviewStage.Matched),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureLines, preview.EligibleKnownLocationCount, CycleCountPreviewList.Rows, CycleCountPreviewUnit.CountLines, CycleCountPreviewStage.KnownLocationLines),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureWithStock, preview.PositiveStockCount, CycleCountPreviewList.PositiveRows, CycleCountPreviewUnit.CountLines, CycleCountPreviewStage.KnownLocationLines),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureNegative, preview.NegativeStockCount, CycleCountPreviewList.NegativeRows, CycleCountPreviewUnit.CountLines, CycleCountPreviewStage.KnownLocationLines),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureAlreadyCounting, preview.AlreadyOnOpenCountCount, CycleCountPreviewList.AlreadyBeingCounted, CycleCountPreviewUnit.CountLines, CycleCountPreviewStage.AlreadyInProgress),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureZeroStock, preview.ZeroStockCount, CycleCountPreviewList.ZeroRows, CycleCountPreviewUnit.Items, CycleCountPreviewStage.UnknownLocation),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureNeedsLocation, preview.ItemsNeedingAttentionCount, CycleCountPreviewList.Attention, CycleCountPreviewUnit.Items, CycleCountPreviewStage.UnknownLocation),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureNewShelfLines, preview.KnownLocationRowCount, CycleCountPreviewList.NextRunKnownLocationRows, CycleCountPreviewUnit.CountLines, CycleCountPreviewStage.Output),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureFindItemTasks, preview.FindItemTaskCount, CycleCountPreviewList.NextRunFindItemTasks, CycleCountPreviewUnit.CountLines, CycleCountPreviewStage.Output),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureRowsToGenerate, preview.RowsToGenerateCount, CycleCountPreviewList.NextRunRows, CycleCountPreviewUnit.CountLines, CycleCountPreviewStage.Output),
				new CycleCountPreviewFigure(Dictionary.l_inventoryCountRuleFigureSheetsToGenerate, preview.SheetCount, CycleCountPreviewList.Sheets, CycleCountPreviewUnit.Sheets, CycleCountPreviewStage.Output)
			};
		}

		/// <summary>
		/// Scheduled rule preview figures in stage order, for the dialog's staged explanation
		/// </summary>
		/// <param name="preview">The preview, or null before one is run</param>
		/// <param name="zeroStockHandling">Zero-stock handling from the form</param>
		/// <param name="unknownLocationPolicy">Unknown-location policy from the form</param>
		/// <returns>The preview figures, grouped in order</returns>
		public IList<ScheduledRuleCountPreviewStageViewModel> RuleFigureStages(
			ScheduledRuleCountPreviewDto preview,
			InventoryCountZeroStockHandling zeroStockHandling = InventoryCountZeroStockHandling.DoNotInclude,
			InventoryCountUnknownLocationPolicy unknownLocationPolicy = InventoryCountUnknownLocationPolicy.FlagForAttention)
		{
			// Stages are ordered by enum value, not by the order RuleFigures lists them, and a
			// stage with no figures gets no group and no note
			return this.RuleFigures(preview)
				.GroupBy(x => x.Stage)
				.OrderBy(x => x.Key)
				.Select(x => new ScheduledRuleCountPreviewStageViewModel(x.Key, x.ToList(), this.StageNote(x.Key, preview, zeroStockHandling, unknownLocationPolicy)))
				.ToList();
		}

		private string StageNote(
			CycleCountPreviewStage stage,
			ScheduledRuleCountPreviewDto preview,
			InventoryCountZeroStockHandling zeroStockHandling,
			InventoryCountUnknownLocationPolicy unknownLocationPolicy)
		{
			switch (stage)
			{
				// The remaining-lines note hangs off the in-progress stage, where the open-count
				// figure is shown, rather than the known-location stage
				case CycleCountPreviewStage.AlreadyInProgress:
					return string.Format(Dictionary.m_inventoryCountRuleNoteKnownLocationRemaining, this.KnownLocationLinesToAdd(preview));
				case CycleCountPreviewStage.Output:
					// Sentences drops a null note, so a stage whose notes are all empty gets null
					// rather than an empty string
					return this.Sentences(
						this.SearchScopeNote(preview.FindItemSearchScope),
						this.ExcludedNote(preview.ExcludedCount));
				case CycleCountPreviewStage.UnknownLocation:
					return this.Sentences(
						this.ZeroStockNote(preview, zeroStockHandling),
						this.AttentionNote(preview, zeroStockHandling, unknownLocationPolicy));
				default:
					return null;
			}
		}

		/// <summary>
		/// How many eligible count lines the preview found at known shelf locations
		/// </summary>
		/// <param name="preview">The preview</param>
		/// <returns>The eligible known-location count lines</returns>
		private int KnownLocationLineCount(ScheduledRuleCountPreviewDto preview)
		{
			return preview.EligibleKnownLocationCount;
		}

		/// <summary>
		/// What zero-stock items will do
		/// </summary>
		/// <param name="preview">The preview</param>
		/// <param name="zeroStockHandling">The configured zero-stock policy</param>
		/// <returns>The sentence, or null when there are none</returns>
		private string ZeroStockNote(ScheduledRuleCountPreviewDto preview, InventoryCountZeroStockHandling zeroStockHandling)
		{
			if (preview.ZeroStockCount == 0)
				return null;

			switch (zeroStockHandling)
			{
				case InventoryCountZeroStockHandling.FindThem:
					return string.Format(Dictionary.m_inventoryCountRuleNoteZeroStockFindItem, preview.ZeroStockCount, preview.FindItemTaskCount);
				case InventoryCountZeroStockHandling.CountAtSelectedLocations:
					return string.Format(Dictionary.m_inventoryCountRuleNoteZeroStockPlaced, preview.ZeroStockCount);
				default:
					return string.Format(Dictionary.m_inventoryCountRuleNoteZeroStockExcluded, preview.ZeroStockCount);
			}
		}

		/// <summary>
		/// What items without a known location will do
		/// </summary>
		private string AttentionNote(
			ScheduledRuleCountPreviewDto preview,
			InventoryCountZeroStockHandling zeroStockHandling,
			InventoryCountUnknownLocationPolicy unknownLocationPolicy)
		{
			if (preview.ItemsNeedingAttentionCount == 0)
				return null;

			// The searched wording, with its Find Item task figure, is used only when both
			// policies line up; any other pairing falls back to the queued wording
			return zeroStockHandling == InventoryCountZeroStockHandling.CountAtSelectedLocations && unknownLocationPolicy == InventoryCountUnknownLocationPolicy.QueueFindItem
				? string.Format(Dictionary.m_inventoryCountRuleNoteUnknownSearched, preview.FindItemTaskCount)
				: Dictionary.m_inventoryCountRuleNoteUnknownQueued;
		}

		/// <summary>
		/// How many count lines the apply step will add for known shelf locations — eligible
		/// known-location lines minus the ones already counting, never below zero
		/// </summary>
		/// <param name="preview">The preview</param>
		/// <returns>The remaining count - always zero or more</returns>
		private int KnownLocationLinesToAdd(ScheduledRuleCountPreviewDto preview)
		{
			// Clamped because the open-count figure may exceed the eligible known-location figure,
			// e.g. 10 eligible with 12 already counting gives 0, not -2
			return Math.Max(preview.EligibleKnownLocationCount - preview.AlreadyOnOpenCountCount, 0);
		}

		/// <summary>
		/// Plain-language summary for the scheduled rule preview - one sentence per section,
		/// all counts from the preview
		/// </summary>
		/// <param name="preview">The preview, or null before one is run</param>
		/// <returns>Summary sentences</returns>
		public string RuleResultExplanation(
			ScheduledRuleCountPreviewDto preview,
			InventoryCountZeroStockHandling zeroStockHandling,
			InventoryCountUnknownLocationPolicy unknownLocationPolicy)
		{
			if (preview == null)
				return null;

			List<string> lines = new List<string>
			{
				string.Format(Dictionary.m_inventoryCountRuleExplainMatch, preview.MatchingItemCount)
			};

			// Skipped entirely when no eligible known-location lines exist, so the sentence never
			// reports "0 lines"
			if (this.KnownLocationLineCount(preview) > 0)
			{
				// The "all counted" wording is picked when nothing is left to add, e.g. 8 eligible
				// with 8 on open counts; both formats get the eligible and open-count figures
				lines.Add(string.Format(
					this.KnownLocationLinesToAdd(preview) == 0 ? Dictionary.m_inventoryCountRuleExplainLinesAllCounted : Dictionary.m_inventoryCountRuleExplainLines,
					this.KnownLocationLineCount(preview),
					preview.AlreadyOnOpenCountCount));
			}

			string zeroNote = this.ZeroStockNote(preview, zeroStockHandling);
			if (zeroNote != null)
				lines.Add(zeroNote);

			string attention = this.AttentionNote(preview, zeroStockHandling, unknownLocationPolicy);
			if (attention != null)
				lines.Add(attention);

			lines.Add(string.Format(
				Dictionary.m_inventoryCountRuleExplainOutput,
				preview.RowsToGenerateCount,
				preview.SheetCount,
				this.Plural(preview.RowsToGenerateCount, Dictionary.l_inventoryCountRuleWordLine, Dictionary.l_inventoryCountRuleWordLines),
				this.Plural(preview.SheetCount, Dictionary.l_inventoryCountRuleWordSheet, Dictionary.l_inventoryCountRuleWordSheets)));

			return string.Join(" ", lines);
		}

		private string Plural(int count, string singular, string plural)
		{
			// Only exactly 1 is singular; 0 and negatives take the plural form
			return count == 1 ? singular : plural;
		}

		/// <summary>
		/// The word for one unit of the rotation basis - items or locations, in the right form
		/// for a count
		/// </summary>
		/// <param name="basis">How the plan counts</param>
		/// <param name="count">How many it is</param>
		/// <returns>"item"/"items", or "location"/"locations"</returns>
		private string UnitWord(CycleCountRotationBasis basis, int count)
		{
			// Any basis other than Location is worded as items
			if (basis == CycleCountRotationBasis.Locations)
				return count == 1 ? Dictionary.l_inventoryCountCycleLocation : Dictionary.l_inventoryCountCycleLocations;

			return count == 1 ? Dictionary.l_inventoryCountCycleItem : Dictionary.l_inventoryCountCycleItems;
		}
	}
}
