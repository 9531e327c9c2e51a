// Stand-in for the Revit API (Autodesk.Revit.DB.FamilySymbol): a type of a family; activating it changes the model.
using System;

namespace Autodesk.Revit.DB
{
    public class FamilySymbol : ElementType
    {
        public FamilySymbol(Document document) : base(document) { }

        public Family Family { get; set; }

        public bool IsActive { get; set; }

        public void Activate()
        {
            if (IsActive) return;
            if (!Document.IsModifiable) throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            IsActive = true;
        }
    }
}
