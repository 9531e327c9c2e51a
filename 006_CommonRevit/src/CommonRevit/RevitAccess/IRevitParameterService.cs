using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace CommonRevit.RevitAccess;

public interface IRevitParameterService
{
    void ClearParameterData(UIDocument uidoc, Parameter param);
}
