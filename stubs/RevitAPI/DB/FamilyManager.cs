// Stand-in for the Revit API (Autodesk.Revit.DB.FamilyManager): the family parameters of a family document and the
// element parameters (of labels) associated with them.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FamilyManager
    {
        private readonly Document _document;
        private readonly List<FamilyParameter> _parameters = new List<FamilyParameter>();
        private readonly Dictionary<Parameter, FamilyParameter> _associations = new Dictionary<Parameter, FamilyParameter>();

        internal FamilyManager(Document document) { _document = document; }

        public IList<FamilyParameter> Parameters => _parameters.AsReadOnly();

        public FamilyParameter AddParameter(string parameterName, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
        {
            if (!_document.IsModifiable) throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            if (_parameters.Exists(p => p.Definition.Name == parameterName))
                throw new Exceptions.ArgumentException("A parameter with this name already exists in the family.");
            var parameter = new FamilyParameter(new Definition(parameterName, specTypeId), isInstance);
            _parameters.Add(parameter);
            return parameter;
        }

        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter)
        {
            if (!_document.IsModifiable) throw new InvalidOperationException("Attempt to modify the model outside of a transaction.");
            if (familyParameter == null) _associations.Remove(elementParameter);
            else _associations[elementParameter] = familyParameter;
        }

        public FamilyParameter GetAssociatedFamilyParameter(Parameter elementParameter) =>
            _associations.TryGetValue(elementParameter, out FamilyParameter familyParameter) ? familyParameter : null;
    }
}
