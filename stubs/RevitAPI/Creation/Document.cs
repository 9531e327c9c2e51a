// Stand-in for the Revit API (Autodesk.Revit.Creation.Document): creates elements in a document.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Creation
{
    public class Document
    {
        private readonly DB.Document _document;

        internal Document(DB.Document document) { _document = document; }

        /// <summary>
        /// A group of the elements; owned by their view when they all belong to one view (a detail group).
        /// </summary>
        public Group NewGroup(ICollection<ElementId> elementIds)
        {
            if (!_document.IsModifiable) throw new System.InvalidOperationException("Attempt to modify the model outside of a transaction.");
            List<ElementId> owners = elementIds.Select(id => _document.GetElement(id).OwnerViewId).Distinct().ToList();
            var group = new Group(_document) { Name = "Group " + (_document.Elements.OfType<Group>().Count() + 1) };
            group.ChangeTypeId(new GroupType(_document) { Name = group.Name }.Id);
            group.MemberIds.AddRange(elementIds);
            if (owners.Count == 1) group.OwnerViewId = owners[0];
            return group;
        }

        private void Modifiable()
        {
            if (!_document.IsModifiable) throw new System.InvalidOperationException("Attempt to modify the model outside of a transaction.");
        }

        public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
        {
            Modifiable();
            DetailCurve curve = geometryCurve is Line ? new DetailLine(_document) : new DetailCurve(_document);
            curve.GeometryCurve = geometryCurve;
            curve.OwnerViewId = view.Id;
            return curve;
        }

        /// <summary>
        /// An area of the plan's scheme at the point; the stand-in draws no area boundary lines, so it is not enclosed.
        /// </summary>
        public Area NewArea(ViewPlan areaView, UV point)
        {
            Modifiable();
            if (areaView?.ViewType != ViewType.AreaPlan) throw new Autodesk.Revit.Exceptions.ArgumentException("The view is not an area plan.");
            return new Area(_document) { Location = new LocationPoint(new XYZ(point.U, point.V, areaView.GenLevel?.Elevation ?? 0)) };
        }

        /// <summary>
        /// A room on the level at the point; the stand-in has no walls to bound it, so it is not enclosed.
        /// </summary>
        public Room NewRoom(Level level, UV point)
        {
            Modifiable();
            return new Room(_document) { Location = new LocationPoint(new XYZ(point.U, point.V, level.Elevation)) };
        }

        /// <summary>
        /// An instance of the family type at the point: in a view, an annotation symbol owned by the view. It bears the
        /// type's name, category and parameters.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, View specView)
        {
            Modifiable();
            if (!symbol.IsActive) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
            FamilyInstance instance = specView == null ? new FamilyInstance(_document) : new AnnotationSymbol(_document) { OwnerViewId = specView.Id };
            instance.Symbol = symbol;
            instance.Name = symbol.Name;
            instance.Category = symbol.Category;
            instance.Location = new LocationPoint(location);
            foreach (Parameter parameter in symbol.Parameters)
                instance.Parameters.Insert(parameter.Copy());
            return instance;
        }
    }
}
