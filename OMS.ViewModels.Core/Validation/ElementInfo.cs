/*
 * Pairs a WPF element with a dependency property and lazily fetches their binding expression.
 */
using System.Windows;
using System.Windows.Data;

namespace OMS.ViewModels.Core.Validation
{
    public class ElementInfo
    {
        private BindingExpression _expression;

        public FrameworkElement Element { get; set; }
        public DependencyProperty Property { get; set; }

        public BindingExpression Expression
        {
            get
            {
                // Cached once found; later changes to Element or Property don't refresh it.
                return _expression ?? (_expression = BindingOperations.GetBindingExpression(Element, Property));
            }
        }
    }
}
