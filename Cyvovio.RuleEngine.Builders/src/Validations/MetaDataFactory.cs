/*
 * Turns each metadata config entry into a query-selector metadata object, keeping its label and
 * handing selector construction to the injected selector factory.
 */
using System.Collections.Generic;
using Cyvovio.RuleEngine.Builders.MetaData;
using Cyvovio.RuleEngine.Builders.Models;
using Cyvovio.RuleEngine.Builders.Selectors;

namespace Cyvovio.RuleEngine.Builders.Validations
{
    public class MetaDataFactory : IMetaDataFactory
    {
        private readonly ISelectorFactory _selectorFactory;

        public MetaDataFactory(ISelectorFactory selectorFactory)
        {
            _selectorFactory = selectorFactory;
        }

        public List<IMetaData> Build(List<RuleMetadata> config)
        {
            var metaDataList = new List<IMetaData>();
            // Output order and count follow the input list one to one; an empty list gives an
            // empty result, and duplicate entries are kept.
            foreach (var metadataConfig in config)
            {
                var metaData = new QuerySelectorMetaData
                {
                    Label = metadataConfig.Label,
                    QuerySelector = _selectorFactory.Build(metadataConfig.Selector)
                };
                metaDataList.Add(metaData);
            }

            return metaDataList;
        }
    }
}
