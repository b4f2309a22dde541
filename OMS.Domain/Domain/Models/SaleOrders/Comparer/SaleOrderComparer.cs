/*
 * Builds a text summary of what changed between two versions of a sale order. CalculateDifferences
 * projects each version's lines into snapshots, diffs them with OrderLineComparer and renders the
 * line changes, then appends warning notes from the saved lines of the current order, then one
 * line per difference found by SmartComparer. The order of these three steps sets the order of the
 * text.
 */
namespace OMS.Domain.Models.SaleOrders.Comparer
{
    using OMS.Models.Shared.Settings;
    using OMS.Shared.Common.Comparer;
    using OMS.Shared.Common.Comparer.OrderLines;
    using System.Linq;
    using System.Text;

    public class SaleOrderComparer
    {
        /// <summary>
        /// Compares the two order models as wholes; its difference messages form the last part of
        /// the output.
        /// </summary>
        private readonly SmartComparer<SaleOrderModel> _saleOrderComparer;

        private readonly SaleOrderLineSnapshotProjector _lineSnapshotProjector;

        private readonly OrderLineComparer _lineComparer;

        private readonly OrderLineChangeTextRenderer _lineChangeTextRenderer;

        public SaleOrderComparer()
        {
            _saleOrderComparer = new SmartComparer<SaleOrderModel>();

            _lineSnapshotProjector = new SaleOrderLineSnapshotProjector();
            _lineComparer = new OrderLineComparer();
            _lineChangeTextRenderer = new OrderLineChangeTextRenderer();
        }

        /// <summary>
        /// initialModel, currentModel and settings must be non-null; both versions are projected
        /// with the same item name display mode so their line texts compare like with like.
        /// </summary>
        public string CalculateDifferences(SaleOrderModel initialModel, SaleOrderModel currentModel,
            CompanySettingsDto settings)
        {
            var oldLines = _lineSnapshotProjector.Project(initialModel.OrderItems, settings.CustomerItemNameDisplayMode);
            var newLines = _lineSnapshotProjector.Project(currentModel.OrderItems, settings.CustomerItemNameDisplayMode);

            var lineChanges = _lineComparer.Compare(oldLines, newLines);

            var sb = new StringBuilder();

            sb.Append(_lineChangeTextRenderer.Render(lineChanges));

            AppendModificationNotes(sb, currentModel);

            AppendHeaderDifferences(sb, initialModel, currentModel);

            return sb.ToString();
        }

        private void AppendModificationNotes(StringBuilder sb, SaleOrderModel currentModel)
        {
            foreach (var saleOrderItemModel in currentModel.OrderItems)
            {
                // Only lines with an Id, meaning saved ones, contribute; each of their warning
                // notes is written on its own line.
                if (saleOrderItemModel.Id.HasValue)
                {
                    var warningNotes = saleOrderItemModel.Notes?.Where(x => x.IsWarning).ToList();
                    if (warningNotes != null && warningNotes.Any())
                    {
                        foreach (var warningNote in warningNotes)
                        {
                            sb.AppendLine(warningNote.Text);
                        }
                    }
                }
            }
        }

        private void AppendHeaderDifferences(StringBuilder sb, SaleOrderModel initialModel, SaleOrderModel currentModel)
        {
            // Each difference adds one line ending with a newline, so two differences give two
            // lines.
            var headerDifferences = _saleOrderComparer.CalculateDifferences(initialModel, currentModel);

            foreach (var difference in headerDifferences)
            {
                sb.AppendLine(difference.Message);
            }
        }
    }
}
