/*
 * Code-behind that only loads the box label layout from XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.BoxLabel
{
	public partial class BoxLabelControl : BaseChildControl
	{
		public BoxLabelControl()
		{
			InitializeComponent();
		}
	}
}
