// A stand-in for Revit's view state (not the real thing): section boxes of 3D views, temporary
// isolation and element bounding boxes (from the element's "BoundingBox" property in the model
// file: { "Min": [x, y, z], "Max": [x, y, z] }). Changes need an open transaction.
namespace Autodesk.Revit.DB
{
    public partial class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
    }

    public enum TemporaryViewMode
    {
        TemporaryHideIsolate,
        RevealHiddenElements,
        WorksharingDisplay,
        RevealConstraints
    }

    public partial class Element
    {
        /// <summary>
        /// The same box in every view; null for an element without one.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view) => D.Get<BoundingBoxXYZ>("BoundingBox");
    }

    public partial class View
    {
        private HashSet<ElementId> _isolatedElementIds;

        /// <summary>
        /// Hides every other element of the view until the temporary mode is disabled.
        /// </summary>
        public void IsolateElementsTemporary(ICollection<ElementId> elementIds)
        {
            var previous = _isolatedElementIds;
            Document.Modify(() => _isolatedElementIds = previous);
            _isolatedElementIds = elementIds.ToHashSet();
        }

        public void DisableTemporaryViewMode(TemporaryViewMode mode)
        {
            if (mode != TemporaryViewMode.TemporaryHideIsolate)
            {
                throw new NotImplementedException();
            }

            var previous = _isolatedElementIds;
            Document.Modify(() => _isolatedElementIds = previous);
            _isolatedElementIds = null;
        }

        public bool IsInTemporaryViewMode(TemporaryViewMode mode) =>
            mode == TemporaryViewMode.TemporaryHideIsolate ? _isolatedElementIds != null : throw new NotImplementedException();

        public bool IsElementVisibleInTemporaryViewMode(TemporaryViewMode mode, ElementId id) =>
            mode == TemporaryViewMode.TemporaryHideIsolate ? _isolatedElementIds?.Contains(id) ?? true : throw new NotImplementedException();
    }

    public partial class View3D
    {
        private BoundingBoxXYZ _sectionBox;
        private bool _isSectionBoxActive;

        public bool IsSectionBoxActive
        {
            get => _isSectionBoxActive;
            set
            {
                var previous = _isSectionBoxActive;
                Document.Modify(() => _isSectionBoxActive = previous);
                _isSectionBoxActive = value;
            }
        }

        /// <summary>
        /// Sets the box and makes it active.
        /// </summary>
        public void SetSectionBox(BoundingBoxXYZ boundingBox)
        {
            var previous = (_sectionBox, _isSectionBoxActive);
            Document.Modify(() => (_sectionBox, _isSectionBoxActive) = previous);
            _sectionBox = new BoundingBoxXYZ { Min = boundingBox.Min, Max = boundingBox.Max };
            _isSectionBoxActive = true;
        }

        public BoundingBoxXYZ GetSectionBox() => _sectionBox == null ? null : new BoundingBoxXYZ { Min = _sectionBox.Min, Max = _sectionBox.Max };
    }
}
