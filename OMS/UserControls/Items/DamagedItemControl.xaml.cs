/*
 * Dialog content typed by DamagedItemInitParam whose only work beyond loading its markup is
 * passing the initialization parameter on to its view model. Both the synchronous and asynchronous
 * initialization paths do this.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.DamagedItem;
using OMS.ViewModels.DamagedItem.Params;
using System.Threading.Tasks;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for DamagedItemControl.xaml
    /// </summary>
    public partial class DamagedItemControl : BaseDialogContent<DamagedItemInitParam>
    {
        public DamagedItemControl()
        {
            InitializeComponent();
        }

        public override void Initialize(DamagedItemInitParam param)
        {
            // Base initialization runs first. The parameter then reaches Init only when
            // DataContext is a DamagedItemViewModel; otherwise the call is skipped without error.
            base.Initialize(param);
            (DataContext as DamagedItemViewModel)?.Init(param);
        }

        public override async Task InitializeAsync(DamagedItemInitParam param)
        {
            // The base step is awaited before forwarding, so Init sees the parameter only after
            // base initialization finishes.
            await base.InitializeAsync(param);
            (DataContext as DamagedItemViewModel)?.Init(param);
        }
    }
}
