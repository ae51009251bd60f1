/*
 * Decides whether a view or sheet of a given view type may be opened, by looking the type name up
 * in a fixed table. The static constructor fills a private list of name and flag pairs before
 * first use, and CheckCanOpenViewSheet searches it by exact, case-sensitive name. Any name missing
 * from the table, including null, is reported as not openable.
 */
using System.Collections.Generic;
using System.Linq;

namespace VelleVia.Views.UserControls;

public static class CanOpenViewSheetProvider
{
    /// <summary>
    /// Filled only in the static constructor and never changed afterwards, so lookups just read it.
    /// </summary>
    private static readonly List<CanOpenViewSheetInfo> CanOpenViewSheetInfos;

    static CanOpenViewSheetProvider()
    {
        CanOpenViewSheetInfos = new List<CanOpenViewSheetInfo>();
        // Entries are matched by exact spelling, so a misspelled or renamed entry silently reads
        // as false. If a name were added twice, the earlier entry would win, because lookups take
        // the first match.
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Undefined", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "FloorPlan", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "CeilingPlan", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Elevation", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "ThreeD", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Schedule", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "DrawingSheet", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "ProjectBrowser", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Report", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "DraftingView", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Legend", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "SystemBrowser", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "EngineeringPlan", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "AreaPlan", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Section", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Detail", CanOpen = true });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "CostReport", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "LoadsReport", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "PressureLossReport", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "ColumnSchedule", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "PanelSchedule", CanOpen = false});
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Walkthrough", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Rendering", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "SystemsAnalysisReport", CanOpen = false });
        CanOpenViewSheetInfos.Add(new CanOpenViewSheetInfo { ViewType = "Internal", CanOpen = false });
    }

    /// <summary>
    /// Example: "FloorPlan" finds its entry and returns true, and "Report" returns its stored
    /// false. "floorplan" matches nothing, so the null from the failed lookup falls back to false.
    /// </summary>
    public static bool CheckCanOpenViewSheet(string viewType)
    {
        return CanOpenViewSheetInfos.FirstOrDefault(d => string.Equals(d.ViewType, viewType))?.CanOpen ?? false;
    }

    /// <summary>
    /// Pairs one view type name with its open flag, and is used only by this table.
    /// </summary>
    private class CanOpenViewSheetInfo
    {
        public string ViewType { get; set; }
        public bool CanOpen { get; set; }
    }
}
