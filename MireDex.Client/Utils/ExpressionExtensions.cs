using System.Linq.Expressions;
using System.Reflection;

namespace MireDex.Client.Utils
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// The property named by "() =&gt; x.Prop" (a boxed value arrives wrapped in a conversion);
        /// null when the body names no property.
        /// </summary>
        public static PropertyInfo ExtractProperty<T>(this Expression<Func<T>> expression)
        {
            var body = expression.Body is UnaryExpression { NodeType: ExpressionType.Convert or ExpressionType.ConvertChecked } unary
                ? unary.Operand
                : expression.Body;

            return (body as MemberExpression)?.Member as PropertyInfo;
        }
    }
}
