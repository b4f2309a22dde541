/*
 * Finds the nearest BasePaymentPartControl above the container and returns the template that
 * matches its Mode. Touch gives TouchTemplate, and Default or any other mode gives
 * DefaultTemplate.
 */
using OMS.Controls.Payment;
using OMS.Domain.Enums;
using OMS.View.Core.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Selectors.TemplateSelectors;

public class ReceivePaymentControlTemplateSelector:DataTemplateSelector
{
    public DataTemplate? DefaultTemplate { get; set; }
    public DataTemplate? TouchTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        var paymentPart = container.FindParent<BasePaymentPartControl>();

        return paymentPart.Mode switch
               {
                   ControlMode.Default => DefaultTemplate,
                   ControlMode.Touch => TouchTemplate,
                   _ => DefaultTemplate
               };
    }
}
