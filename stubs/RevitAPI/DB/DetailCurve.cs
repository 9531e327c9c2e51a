// Stand-in for the Revit API (Autodesk.Revit.DB.DetailCurve): a line or arc drawn in one view, in a line style.
namespace Autodesk.Revit.DB
{
    public class DetailCurve : Element
    {
        public DetailCurve(Document document) : base(document) { }

        public Curve GeometryCurve { get; set; }

        private Element _lineStyle;

        /// <summary>A line style: a GraphicsStyle (as Revit, anything else is refused).</summary>
        public Element LineStyle
        {
            get => _lineStyle;
            set => _lineStyle = value is GraphicsStyle ? value : throw new Exceptions.ArgumentException("The element is not a line style.");
        }
    }
}
