using System.Collections.Generic;

namespace Cyvovio.RuleEngine.Validations
{
    /// <summary>
    /// The results of a ValidationCollection's sub validations and how they were joined.
    /// </summary>
    public class SubValidationResultsCollection
    {
        public SubValidationResultsCollection(List<ValidationResult> results, ValidationOperator @operator)
        {
            Results = results;
            Operator = @operator;
        }

        public List<ValidationResult> Results { get; }

        public ValidationOperator Operator { get; }
    }
}
