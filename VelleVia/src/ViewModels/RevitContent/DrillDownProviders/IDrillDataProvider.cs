/*
 * Returns drill-down entries for the element with the given ID and drill-into category.
 */
using VelleVia.ViewModels.RevitContent.DrillDownData;

namespace VelleVia.ViewModels.RevitContent.DrillDownProviders;

public interface IDrillDataProvider
{
    public List<DrillDownDataBase> GetData ( long elementId , DrillIntoType drillIntoType );
}
