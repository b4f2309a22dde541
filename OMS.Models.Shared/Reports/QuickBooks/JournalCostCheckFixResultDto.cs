using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.QuickBooks
{
    /// <summary>
    /// Each requested id is expected in one of the outcome lists; FailureReasons is keyed by the
    /// same document id.
    /// </summary>
    public class JournalCostCheckFixResultDto
    {
        /// <summary>
        /// IDs that were successfully updated.
        /// </summary>
        public IList<long> SucceededDocumentIds { get; set; } = new List<long>();

        /// <summary>
        /// IDs that could NOT be updated (e.g. no QB mapping).
        /// </summary>
        public IList<long> FailedDocumentIds { get; set; } = new List<long>();

        /// <summary>
        /// IDs where the header update succeeded but the mirror record for the
        /// cross-company pair could not be deleted — requires manual cleanup.
        /// </summary>
        public IList<long> MirrorDeleteFailedDocumentIds { get; set; } = new List<long>();

        /// <summary>
        /// Keyed by document id; an id appears here only with a reason to show for a failure.
        /// </summary>
        public IDictionary<long, string> FailureReasons { get; set; } = new Dictionary<long, string>();

        /// <summary>
        /// The failed documents with their reasons: the same as FailureReasons.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public IDictionary<long, string> Failures => FailureReasons;
    }
}
