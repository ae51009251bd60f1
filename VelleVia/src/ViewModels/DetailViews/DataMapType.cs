/*
 * Value kinds a data mapping can hold: text, integer, number, date or boolean.
 */
using Autodesk.Revit.DB;

namespace VelleVia.ViewModels.DetailViews;
public enum DataMapType
{
    String,

    Integer,

    Number,

    Date,

    Boolean
}
