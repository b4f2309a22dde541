/*
 * Base for objects that validate themselves against a set of rules. GetErrors runs each rule's
 * Output and collects the messages of invalid outcomes, in rule order. The rules come from a
 * delegate that is invoked on every GetErrors call. The params constructor wraps a fixed array in
 * such a delegate.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Primitives.Validation;

namespace OMS.Shared.Common.Primitives.ValidationHelpers
{
    public abstract class XlsValidatedWrap : IXlsValidated
    {
        private readonly Func<IEnumerable<IRule>> _rules;

        protected XlsValidatedWrap(params IRule[] rules) : this(() => rules)
        {
        }

        protected XlsValidatedWrap(Func<IEnumerable<IRule>> func)
        {
            _rules = func;
        }

        public IEnumerable<string> GetErrors()
        {
            var output = new System.Collections.Generic.List<string>();

            foreach (var rule in _rules())
            {
                var outcome = rule.Output();

                if (!outcome.Valid())
                {
                    output.Add(outcome.Message());
                }
            }

            return output;
        }
    }
}
