/*
 * Source lines for one box label run; BoxLabelSession creates one item per line.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.BoxLabel.Models
{
    public class BoxLabelInputModel
    {
        public BoxLabelInputModel()
        {
            SourceLines = new List<BoxLabelSourceLineInput>();
        }

        public IList<BoxLabelSourceLineInput> SourceLines { get; set; }
    }
}
