// Stand-in for DevExpress.Data.Filtering (DevExpress is not served by any registry); written from the callers.
// Criteria are built as a tree and written back in the criteria language ("[Name] = 'x' And [Qty] > 1").
using System.Globalization;

namespace DevExpress.Data.Filtering
{
    public abstract class CriteriaOperator
    {
        public static CriteriaOperator And(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.And, operands);
        public static CriteriaOperator Or(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.Or, operands);
        public static CriteriaOperator And(IEnumerable<CriteriaOperator> operands) => GroupOperator.Combine(GroupOperatorType.And, operands);
        public static CriteriaOperator Or(IEnumerable<CriteriaOperator> operands) => GroupOperator.Combine(GroupOperatorType.Or, operands);
        public static bool IsNull(CriteriaOperator criteria) => criteria is null;
        public static string ToString(CriteriaOperator criteria) => criteria?.ToString() ?? string.Empty;

        public static CriteriaOperator operator &(CriteriaOperator left, CriteriaOperator right) => And(left, right);
        public static CriteriaOperator operator |(CriteriaOperator left, CriteriaOperator right) => Or(left, right);
        public static CriteriaOperator operator !(CriteriaOperator operand) => new UnaryOperator(UnaryOperatorType.Not, operand);

        internal static string Quote(object value) => value switch
        {
            null => "null",
            string s => "'" + s.Replace("'", "''") + "'",
            bool b => b ? "True" : "False",
            DateTime d => "#" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#",
            Enum e => Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => "'" + value.ToString()?.Replace("'", "''") + "'",
        };
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty() { }
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
        public override string ToString() => "[" + PropertyName + "]";
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue() { }
        public OperandValue(object value) { Value = value; }
        public object Value { get; set; }
        public override string ToString() => Quote(Value);
    }

    public class ConstantValue : OperandValue
    {
        public ConstantValue() { }
        public ConstantValue(object value) : base(value) { }
    }

    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, BitwiseAnd, BitwiseOr, BitwiseXor, Divide, Modulo, Multiply, Plus, Minus }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator() { }
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type) { LeftOperand = left; RightOperand = right; OperatorType = type; }
        public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal) { }
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type) : this(new OperandProperty(propertyName), value as CriteriaOperator ?? new OperandValue(value), type) { }
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }

        private static string Symbol(BinaryOperatorType t) => t switch
        {
            BinaryOperatorType.Equal => "=", BinaryOperatorType.NotEqual => "<>", BinaryOperatorType.Greater => ">",
            BinaryOperatorType.Less => "<", BinaryOperatorType.LessOrEqual => "<=", BinaryOperatorType.GreaterOrEqual => ">=",
            BinaryOperatorType.BitwiseAnd => "&", BinaryOperatorType.BitwiseOr => "|", BinaryOperatorType.BitwiseXor => "^",
            BinaryOperatorType.Divide => "/", BinaryOperatorType.Modulo => "%", BinaryOperatorType.Multiply => "*",
            BinaryOperatorType.Plus => "+", _ => "-",
        };

        public override string ToString() => $"{LeftOperand} {Symbol(OperatorType)} {RightOperand}";
    }

    public enum GroupOperatorType { And, Or }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator() { }
        public GroupOperator(params CriteriaOperator[] operands) : this(GroupOperatorType.And, operands) { }
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }
        public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            Operands.AddRange(operands.Where(o => o is not null));
        }
        public GroupOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();

        /// <summary>Joins the non-null operands; one operand comes back as it is, none gives null.</summary>
        public static CriteriaOperator Combine(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            var list = (operands ?? Enumerable.Empty<CriteriaOperator>()).Where(o => o is not null).ToList();
            return list.Count switch { 0 => null, 1 => list[0], _ => new GroupOperator(type, list) };
        }
        public static CriteriaOperator Combine(GroupOperatorType type, params CriteriaOperator[] operands) => Combine(type, (IEnumerable<CriteriaOperator>)operands);

        public override string ToString()
            => string.Join(OperatorType == GroupOperatorType.And ? " And " : " Or ", Operands.Select(o => o is GroupOperator ? "(" + o + ")" : o.ToString()));
    }

    public enum UnaryOperatorType { BitwiseNot, Plus, Minus, Not, IsNull }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator() { }
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand) { OperatorType = type; Operand = operand; }
        public UnaryOperator(UnaryOperatorType type, string propertyName) : this(type, new OperandProperty(propertyName)) { }
        public UnaryOperatorType OperatorType { get; set; }
        public CriteriaOperator Operand { get; set; }
        public override string ToString() => OperatorType switch
        {
            UnaryOperatorType.Not => $"Not ({Operand})",
            UnaryOperatorType.IsNull => $"{Operand} Is Null",
            UnaryOperatorType.Minus => $"-{Operand}",
            UnaryOperatorType.Plus => $"+{Operand}",
            _ => $"~{Operand}",
        };
    }

    public class InOperator : CriteriaOperator
    {
        public InOperator() { }
        public InOperator(string propertyName, System.Collections.IEnumerable values)
        {
            LeftOperand = new OperandProperty(propertyName);
            foreach (var v in values) Operands.Add(v as CriteriaOperator ?? new OperandValue(v));
        }
        public InOperator(CriteriaOperator leftOperand, params CriteriaOperator[] operands) { LeftOperand = leftOperand; Operands.AddRange(operands); }
        public CriteriaOperator LeftOperand { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();
        public override string ToString() => $"{LeftOperand} In ({string.Join(", ", Operands)})";
    }

    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator() { }
        public BetweenOperator(string propertyName, object begin, object end)
        {
            TestExpression = new OperandProperty(propertyName);
            BeginExpression = begin as CriteriaOperator ?? new OperandValue(begin);
            EndExpression = end as CriteriaOperator ?? new OperandValue(end);
        }
        public CriteriaOperator TestExpression { get; set; }
        public CriteriaOperator BeginExpression { get; set; }
        public CriteriaOperator EndExpression { get; set; }
        public override string ToString() => $"{TestExpression} Between({BeginExpression}, {EndExpression})";
    }

    public enum FunctionOperatorType { None, Custom, Iif, IsNull, IsNullOrEmpty, Trim, Len, Substring, Upper, Lower, Concat, Contains, StartsWith, EndsWith, ToStr, Round, Abs, Now, Today }

    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator() { }
        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands.AddRange(operands); }
        public FunctionOperator(string customFunctionName, params CriteriaOperator[] operands)
        {
            OperatorType = FunctionOperatorType.Custom;
            Operands.Add(new OperandValue(customFunctionName));
            Operands.AddRange(operands);
        }
        public FunctionOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();
        public override string ToString() => OperatorType == FunctionOperatorType.Custom && Operands.Count > 0 && Operands[0] is OperandValue { Value: string name }
            ? $"{name}({string.Join(", ", Operands.Skip(1))})"
            : $"{OperatorType}({string.Join(", ", Operands)})";
    }
}

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None = 0, Ascending = 1, Descending = 2 }
    public enum UnboundColumnType { Bound = 0, Integer = 1, Decimal = 2, DateTime = 3, String = 4, Boolean = 5, Object = 6 }
    public enum SummaryItemType { Sum = 0, Min = 1, Max = 2, Count = 3, Average = 4, Custom = 5, None = 6 }
}
