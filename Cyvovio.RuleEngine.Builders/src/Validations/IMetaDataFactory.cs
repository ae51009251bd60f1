/*
 * Contract for turning a rule's metadata configs into labelled values reported for failing
 * elements.
 */
using System.Collections.Generic;
using Cyvovio.RuleEngine.Builders.MetaData;
using Cyvovio.RuleEngine.Builders.Models;

namespace Cyvovio.RuleEngine.Builders.Validations
{
    public interface IMetaDataFactory
    {
        List<IMetaData> Build(List<RuleMetadata> config);
    }
}
