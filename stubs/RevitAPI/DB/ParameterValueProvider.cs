// Stand-in for the Revit API (Autodesk.Revit.DB.ParameterValueProvider): reads one parameter of an element for a filter rule (the type parameter gives the type id).
namespace Autodesk.Revit.DB
{
    public class ParameterValueProvider
    {
        public ParameterValueProvider(ElementId parameter) { Parameter = parameter; }

        public ElementId Parameter { get; }

        internal ElementId GetElementIdValue(Element element)
        {
            if (Parameter.Value == (long)BuiltInParameter.ELEM_TYPE_PARAM)
                return element.GetTypeId();
            foreach (Parameter p in element.Parameters)
            {
                if (p.Id == Parameter && p.StorageType == StorageType.Double)
                    return new ElementId((long)p.AsDouble());
            }
            return null;
        }
    }
}
