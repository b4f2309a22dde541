/*
 * Row for the suggested purchase order report that exposes only a nullable Id.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.SuggestPo
{
    [HighlightedClass]
    public class SuggestPoDataSourceItemRow
    {
        [HighlightedMember]
        public long? Id { get; set; }


    }
}
