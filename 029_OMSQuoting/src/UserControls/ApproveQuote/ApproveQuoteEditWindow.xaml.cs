using System.Windows.Controls;
using OMS.Domain.Enums;
using OMS.Domain.Filter;
using OMS.Domain.Quoting.Models.CustomerPrice;
using OMS.Domain.ViewModels.Quoting.CustomerPrice;
using OMS.Managers.Interfaces.Quoting;
using OMS.ViewModels.Quoting.ViewModels.CustomerPrice;
using OMS.View.Core.Attributes;
using OMS.View.Core.Events.Dialog;
using System.Windows;
using OMS.Application.Core.ServiceCollection;
using OMS.Domain.DataServices.Interfaces;
using OMS.Domain.Events.DialogPanel;
using OMS.Domain.Events.Generic;
using OMS.Quoting.UserControls.CustomerPrice;
using OMS.Resources.Resources;
using OMS.View.Core.ServiceProvider;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Window;
using OMS.ViewModels.Core.ViewModels.Base;
using OMS.ViewModels.Resources;
using OMSWPF.DialogViews;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.DXStatusBar;
using OMS.ViewModels.DataServices.Interfaces;
using OMS.ViewModels.Quoting.ViewModels.Quote;
using OMS.Domain.Quoting.Models.Quote;
using OMS.Managers.Interfaces.Purchasing;
using OMS.Quoting.Models;
using OMS.Shared.Common.Enumerations;
using OMS.ViewModels.Interfaces.Purchasing;
using OMS.Quoting.Events;
using OMS.Domain.DataServices.Interfaces.Quoting;
using OMS.Domain.Entities.Quoting;
using OMS.Domain.Utils;
using OMS.ViewModels.Quoting.Infrastructure;
using OMS.Resources.Statics;
using OMS.Utils.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.Quoting.UserControls.ComparePricing;

namespace OMS.Quoting.UserControls.ApproveQuote;

public partial class ApproveQuoteEditWindow : BaseChildControl
{
    /// <summary>
    /// The XAML declares no child elements. All content comes from BaseChildControl.
    /// </summary>
    public ApproveQuoteEditWindow()
    {
        InitializeComponent();
    }
}
