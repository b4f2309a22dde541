/*
 * Output of mapping a session to printable label rows. IsSuccessful defaults to false, and Print
 * refuses to print when it is false or Rows is empty.
 */
using OMS.Reports.DataSources.Label.BoxLabel;
using System.Collections.Generic;

namespace OMS.ViewModels.BoxLabel.Models
{
    public class BoxLabelDataSourceMapResult
    {
        public BoxLabelDataSourceMapResult()
        {
            Rows = new List<BoxLabelDataSource>();
            InvalidItems = new List<BoxLabelItemSession>();
        }
        public bool IsSuccessful { get; set; }

        public IList<BoxLabelDataSource> Rows { get; set; }

        public IList<BoxLabelItemSession> InvalidItems { get; set; }
    }
}
