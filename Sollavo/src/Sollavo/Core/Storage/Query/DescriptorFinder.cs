/*
 * Takes a query expression, runs it through Evaluator.PartialEval, and passes the result to the
 * DescriptorQueryExpressionTranslator that each instance holds.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Query;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Query
{
    class DescriptorFinder
    {
        public IEnumerable<IMetadataValue> Find(Expression exp)
        {
            _translator.Translate(Evaluator.PartialEval(exp));
            return new List<IMetadataValue>();
        }
        private readonly DescriptorQueryExpressionTranslator _translator = new DescriptorQueryExpressionTranslator();
    }
}
