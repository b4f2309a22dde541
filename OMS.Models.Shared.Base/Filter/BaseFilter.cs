/*
 * Carries the paging, text search, sort order and update-date window that list queries share, plus
 * three cancellation handles that callers store on the filter. The handles sit behind get/set
 * methods over private fields rather than public properties, so they stay with the object in
 * process but Newtonsoft.Json does not write them out.
 */
using OMS.Shared.Common.Enums;
using System;
using System.Threading;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Base.Filter
{
    public class BaseFilter
    {
        /// <summary>
        /// Each handle is stored and returned exactly as given; the filter itself never creates,
        /// cancels or disposes any of them.
        /// </summary>
        private CancellationTokenSource _counterCancellationToken;
        private CancellationTokenSource _searchCancellationToken;
        private CancellationToken _cancellationToken;
        /// <summary>
        /// Rows to skip and rows to return. FilterExtensions.CheckFilterParams turns a negative
        /// Skip into 0 and a zero Take into a default.
        /// </summary>
        public long Skip { get; set; }
        public long Take { get; set; }
        public virtual string Query { get; set; }
        public virtual string OrderBy { get; set; }
        public virtual OrderDirection OrderDirection { get; set; }

        /// <summary>
        /// The base filter always reports itself as empty; subclasses can override this.
        /// </summary>
        public virtual bool IsEmpty => true;
        public DateTime? UpdatedFrom { get; set; }
        public DateTime? UpdatedTo { get; set; }
        public bool IsExtendedSearch { get; set; }
        public int UtcHourOffSet { get; set; }
        public long? CurrentId { get; set; }

        /// <summary>
        /// Asks for a "Select" entry ahead of the found rows, for pickers that offer no choice.
        /// </summary>
        public bool IncludeSelect { get; set; }

        public CancellationTokenSource GetCounterCancellationToken()
        {
            return _counterCancellationToken;
        }

        public void SetCounterCancellationToken(CancellationTokenSource cts)
        {
            _counterCancellationToken = cts;
        }

        public CancellationTokenSource GetSearchCancellationToken()
        {
            return _searchCancellationToken;
        }

        public void SetSearchCancellationToken(CancellationTokenSource cts)
        {
            _searchCancellationToken = cts;
        }

        public CancellationToken GetCancellationToken()
        {
            return _cancellationToken;
        }

        public void SetCancellationToken(CancellationToken ct)
        {
            _cancellationToken = ct;
        }

        /// <summary>
        /// Always builds a plain BaseFilter, even when given a subclass, so subclass fields,
        /// IncludeSelect and the cancellation handles are not carried over. Virtual members such as
        /// Query are read through any override, and a null argument throws NullReferenceException.
        /// </summary>
        public static BaseFilter Copy(BaseFilter baseFilter)
        {
            return new BaseFilter
            {
                Skip = baseFilter.Skip,
                Take = baseFilter.Take,
                Query = baseFilter.Query,
                OrderBy = baseFilter.OrderBy,
                OrderDirection = baseFilter.OrderDirection,
                UpdatedFrom = baseFilter.UpdatedFrom,
                UpdatedTo = baseFilter.UpdatedTo,
                IsExtendedSearch = baseFilter.IsExtendedSearch,
                UtcHourOffSet = baseFilter.UtcHourOffSet,
                CurrentId = baseFilter.CurrentId
            };
        }
    }
}
