/*
 * Evaluates one validation check when Output is called and returns either Success or a Fail that
 * carries its message. The enabled predicate is checked first, so a disabled rule succeeds without
 * reading the scalar. The message delegate runs only on failure. The shorter constructors default
 * enabled to always-true and wrap a fixed message in a delegate.
 */
using System;
using OMS.Shared.Common.Primitives.Scalar;

namespace OMS.Shared.Common.Primitives.Validation
{
    public class Rule : IRule
    {
        private readonly IScalar<bool> _scalar;

        private readonly Func<bool> _enabled;

        private readonly Func<string> _message;

        public Rule(IScalar<bool> scalar, string message) : this(scalar, () => true, message)
        {
        }

        public Rule(IScalar<bool> scalar, Func<string> message) : this(scalar, () => true, message)
        {
        }

        public Rule(IScalar<bool> scalar, Func<bool> enabled, string message) : this(scalar, enabled, () => message)
        {
        }

        public Rule(IScalar<bool> scalar, Func<bool> enabled, Func<string> message)
        {
            _message = message;
            _enabled = enabled;
            _scalar = scalar;
        }

        public IRuleOutput Output()
        {
            if (!_enabled())
            {
                return new Success();
            }

            if (_scalar.Value())
            {
                return new Success();
            }

            return new Fail(_message());
        }
    }
}
