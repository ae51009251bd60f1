using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using VelleVia.Commands.RevitAsync.Helpers;
using VelleVia.Utils;
using Revit.Async.ExternalEvents;

namespace VelleVia.Commands.RevitAsync;

/// <summary>
/// An asynchronous event handler that creates a section box around the selected element to open it's view.
/// </summary>
public class CropElementCommandEventHandler : SyncGenericExternalEventHandler<int, bool>
{
    /// <summary>
    /// Added on every axis: Min is lowered and Max is raised by this amount, so a box from (0,0,0)
    /// to (2,2,2) becomes (-1,-1,-1) to (3,3,3) in model units.
    /// </summary>
    private const double BoundingBoxMargin = 1;
    
    /// <summary>
    /// Stored so that the transaction callbacks, which take no arguments, can reach the request.
    /// </summary>
    private UIApplication _app;
    private int _elementId;

    /// <inheritdoc/>
    public override string GetName()
    {
        return nameof(CropElementCommandEventHandler);
    }

    /// <inheritdoc/>
    public override object Clone()
    {
        return new CropElementCommandEventHandler();
    }

    /// <summary>
    /// Creates the section box around the selected element
    /// </summary>
    /// <param name="app">The UI Application.</param>
    /// <param name="elementId">The element id of the selected element.</param>
    /// <returns></returns>
    protected override bool Handle(UIApplication app, int elementId)
    {
        _app = app;
        _elementId = elementId;
        // ExecuteAction runs inside the named transaction and PostExecute runs after it, so the
        // zoom sees the new section box.
        TransactionManager.CreateTransaction(app, nameof(CropElementCommandEventHandler), ExecuteAction, PostExecute);
        return true;
    }

    /// <summary>
    /// Calls a zoom extents to fit the active view.
    /// </summary>
    private void PostExecute()
    {
        // Uses whatever view is active at this point, which may not be a 3D view.
        RevitViewHelper.ZoomExtends(_app, _app.ActiveUIDocument.ActiveView);
    }
    
    /// <summary>
    /// Executes the creation of the section box for 3d view type
    /// </summary>
    private void ExecuteAction()
    {
        List<XYZ> mins = new List<XYZ>();
        List<XYZ> maxs = new List<XYZ>();
        
        Element element = _app.ActiveUIDocument.Document.GetElement(new ElementId(_elementId));
        List<Element> elements = new List<Element> { element };
        
        // Only 3D views support a section box; in any other view nothing is changed, but the zoom
        // still runs.
        if (_app.ActiveUIDocument.ActiveView is not View3D view3d)
        {
            return;
        }

        // Each bounding box is taken relative to the 3D view, and the list form lets several
        // elements be merged into one box. A missing element, or one without geometry in the view,
        // adds no corners.
        foreach (Element e in elements)
        {
            BoundingBoxXYZ elementBox = e?.get_BoundingBox(view3d);
            if (elementBox is null)
            {
                continue;
            }

            mins.Add(elementBox.Min);
            maxs.Add(elementBox.Max);
        }

        // With no corners there is nothing to enclose, and the section box is left as it is.
        if (mins.Count == 0)
        {
            return;
        }
        
        // Min and Max are folded separately, so the result encloses all collected corners plus the
        // margin.
        BoundingBoxXYZ boundingBox = MinAndMaxBoundingBox(mins, maxs);
        view3d.SetSectionBox(boundingBox);
    }
    
    /// <summary>
    /// Extends the bounding box by the given min and max.
    /// </summary>
    /// <param name="minBoundingBoxes"></param>
    /// <param name="maxBoundingBoxes"></param>
    /// <returns></returns>
    private BoundingBoxXYZ MinAndMaxBoundingBox(List<XYZ> minBoundingBoxes, List<XYZ> maxBoundingBoxes)
    {
        return new BoundingBoxXYZ()
        {
            Min = GetMinXyzFromListOfBoundingBoxes(minBoundingBoxes),
            Max = GetMaxXyzFromListOfBoundingBoxes(maxBoundingBoxes)
        };
    }

    /// <summary>
    /// Gets the Min XYZ from the list of bounding boxes.
    /// </summary>
    /// <param name="boundingBoxes"></param>
    /// <returns></returns>
    private XYZ GetMinXyzFromListOfBoundingBoxes(List<XYZ> boundingBoxes)
    {
        double? minX = null;
        double? minY = null;
        double? minZ = null;
        
        foreach (XYZ xyz in boundingBoxes)
        {
            minX = GetMinValue(minX, xyz.X);
            minY = GetMinValue(minY, xyz.Y);
            minZ = GetMinValue(minZ, xyz.Z);
        }
        
        // With an empty list each axis falls back to 0, giving a box from -margin to +margin
        // around the origin.
        return new XYZ((minX ?? 0) - BoundingBoxMargin, (minY ?? 0) - BoundingBoxMargin, (minZ ?? 0) - BoundingBoxMargin);
    }
    
    /// <summary>
    /// Gets the Max XYZ from the list of bounding boxes.
    /// </summary>
    /// <param name="boundingBoxes"></param>
    /// <returns></returns>
    private XYZ GetMaxXyzFromListOfBoundingBoxes(List<XYZ> boundingBoxes)
    {
        double? maxX = null;
        double? maxY = null;
        double? maxZ = null;
        
        foreach (XYZ xyz in boundingBoxes)
        {
            maxX = GetMaxValue(maxX, xyz.X);
            maxY = GetMaxValue(maxY, xyz.Y);
            maxZ = GetMaxValue(maxZ, xyz.Z);
        }
        
        return new XYZ((maxX ?? 0) + BoundingBoxMargin, (maxY ?? 0) + BoundingBoxMargin, (maxZ ?? 0) + BoundingBoxMargin);
    }

    /// <summary>
    /// Compares values to get the minimum.
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <returns></returns>
    private double? GetMinValue(double? v1, double v2)
    {
        // A null accumulator means no value has been seen yet, so the first coordinate is taken as
        // it is.
        if (v1 > v2 || v1 == null)
        {
            return v2;
        }
        // v1 cannot be null here because of the check above, so the 0 fallback is never used.
        return v1 ?? 0;
    }
    
    /// <summary>
    /// Compares values to get the maximum.
    /// </summary>
    /// <param name="v1"></param>
    /// <param name="v2"></param>
    /// <returns></returns>
    private double? GetMaxValue(double? v1, double v2)
    {
        // Same rule as GetMinValue with the comparison reversed; a null accumulator takes the
        // first value.
        if (v1 < v2 || v1 == null)
        {
            return v2;
        }
        return v1 ?? 0;
    }
}
