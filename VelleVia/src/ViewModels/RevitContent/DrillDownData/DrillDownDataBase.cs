namespace VelleVia.ViewModels.RevitContent.DrillDownData;

/// <summary>
/// Base of the rows a drill-down data provider returns for an element.
/// </summary>
public abstract class DrillDownDataBase
{
}
