using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Ship.Dialogs
{
	/// <summary>
	/// Interaction logic for LabelCountDialog.xaml
	/// </summary>
	public partial class LabelCountDialog : BaseChildControl
	{
		/// <summary>
		/// Child control; the label count input is bound in XAML.
		/// </summary>
		public LabelCountDialog() : base()
		{
			this.InitializeComponent();
		}
	}
}
