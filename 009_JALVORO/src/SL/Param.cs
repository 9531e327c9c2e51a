/*
 * Pairs a parameter name with a unit-type string, and both can be changed after construction.
 */
using Autodesk.Revit.DB;

namespace JALVORO.SL
{
    public class Param
    {
        public string Name { get; set; }

        public string UnitType { get; set; }

        public Param(string name, string unitType)
        {
            Name = name;
            UnitType = unitType;
        }

    }

}
