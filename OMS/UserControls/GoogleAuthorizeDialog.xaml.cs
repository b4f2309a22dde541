using System;
using System.Threading.Tasks;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls
{
    /// <summary>
    /// Shows the external sign-in page (Google or Microsoft) whose URL is passed in.
    /// </summary>
    public partial class GoogleAuthorizeDialog : BaseDialogContent<string>
    {
        public GoogleAuthorizeDialog()
        {
            InitializeComponent();
        }

        public override Task InitializeAsync(string param)
        {
            Initialize(param);

            return base.InitializeAsync(param);
        }

        public override void Initialize(string param)
        {
            if (!string.IsNullOrEmpty(param))
            {
                webView.Source = new Uri(param);
            }
        }
    }
}
