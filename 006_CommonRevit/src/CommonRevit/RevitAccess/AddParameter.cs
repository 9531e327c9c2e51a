using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.ComponentModel;
using System;
using System.IO;
using System.Reflection;
using LicenseValidation;
namespace CommonRevit.RevitAccess
{
    /// <summary>
    /// This class makes it easy to add a shared or project parameter
    /// </summary>
    /// History
    /// v1.0.0.1 =>Add this header
    [LicenseProvider(typeof(ComponentLicenseProvider))]
    public class AddParameter
    {
        internal Binding binding;
        Autodesk.Revit.ApplicationServices.Application revitApp;
        string sharedParamsFileName;
        ExternalCommandData m_revit;
        Document m_document;
        Category add_category;
        bool isInstance;
        /// <summary>
        /// Parameters are bound to the built-in category given here; isInst chooses an instance or
        /// a type binding when no binding of the same name exists yet.
        /// </summary>
        public AddParameter(ExternalCommandData revit, BuiltInCategory bCat, bool isInst)
        {
            revitApp = revit.Application.Application;
            m_revit = revit;
            m_document = m_revit.Application.ActiveUIDocument.Document;
            isInstance = isInst;
            add_category = Category.GetCategory(m_document, bCat);
        }
        public void InsertParameter(string paramName, RVT_PARAMETER_TYPE paramType)
        {
            Definition paramDefinition = null;
            ElementBinding existingBinding = null;
            Definition existingDefinition = null;

            ExternalDefinitionCreationOptions pParameterOption = new ExternalDefinitionCreationOptions(paramName, MapRvtParamType.Map(paramType));
            
            // The definition is made before the binding lookup, but it is used only when no
            // binding with this name exists yet. The shared parameter file path that
            // GetSharedParamsFile saved is restored once the definition is made in the scratch file.
            try { paramDefinition = this.GetGroup().Definitions.Create(pParameterOption); }
            finally { if (sharedParamsFileName != null) revitApp.SharedParametersFilename = sharedParamsFileName; sharedParamsFileName = null; }

            DefinitionBindingMapIterator paramMapIter = this.m_document.ParameterBindings.ForwardIterator();
            while (paramMapIter.MoveNext())
            {
                // Bindings are matched by name alone and the first match wins.
                if (paramMapIter.Key.Name == paramName)
                {
                    existingDefinition = paramMapIter.Key;
                    existingBinding = paramMapIter.Current as ElementBinding;
                    break;
                }
            }

            if (existingBinding != null)
            {
                existingBinding.Categories.Insert(add_category);
                // Writes the enlarged category set back under the definition already in the map,
                // so the existing parameter gains the category.
                this.m_document.ParameterBindings.ReInsert(existingDefinition, existingBinding);
                return;
            }

            Autodesk.Revit.DB.CategorySet set = revitApp.Create.NewCategorySet();
            set.Insert(add_category);

            // Instance parameters go on each element, type parameters on the element type.
            if (isInstance)															// INSTANCE PARAM
            {
                binding = revitApp.Create.NewInstanceBinding(set);
            }
            else																	// TYPE PARAM
            {
                binding = revitApp.Create.NewTypeBinding(set);
            }

            m_document.ParameterBindings.Insert(paramDefinition, binding);
        }




        /// <summary>
        /// satisfy group requirements first and then check existence if found then return group named defGroup
        /// </summary>
        
        DefinitionGroup GetGroup()//no need o parameters to be passed since they are all global
        {var sharedParametersFile = this.GetSharedParamsFile();return this.GetOrCreateSharedParamsGroup(sharedParametersFile, ResourceHelpers.LocalizedTexts.Xkqp1CKB3(0));
        }


        public Autodesk.Revit.DB.DefinitionFile GetSharedParamsFile()
        {
            // Saves the current path so InsertParameter can restore it; if reading fails the saved
            // name is cleared and an error is shown.
            if (sharedParamsFileName == null)
                try { sharedParamsFileName = revitApp.SharedParametersFilename; } catch (Exception) { sharedParamsFileName = ""; Message.ShowError(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(26)); }
            string sFileName = GetType().Assembly.Location;
            sFileName = sFileName.Replace(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(108), ResourceHelpers.LocalizedTexts.Xkqp1CKB3(120));
            // Creates or empties the scratch file on every call, so the group and definition below
            // are always made new and never meet a duplicate name.
            new StreamWriter(sFileName).Close();
            revitApp.SharedParametersFilename = sFileName;
            DefinitionFile sharedParamsFile = null;
            try { sharedParamsFile = revitApp.OpenSharedParameterFile(); }
            catch (Exception er) { Message.ShowError(ResourceHelpers.LocalizedTexts.Xkqp1CKB3(132) + er.Message); sharedParamsFile = null; }
            return sharedParamsFile;
        }
        public DefinitionGroup GetOrCreateSharedParamsGroup(DefinitionFile sharedParametersFile, string groupName)
        {
            //CHECK IF THE GROUP BY NAME groupName is in the file if so the group is returned
            DefinitionGroup defGroup = null;
            defGroup = sharedParametersFile.Groups[groupName];
            // Returns null when the group is neither found nor created.
            if (defGroup == null) //IF THERE IS NO SUCH GROUP IN THE FILE A NEW GROUP IS CREATED WITH THE NAME GroupName AND RETURNED    
                try { defGroup = sharedParametersFile.Groups.Create(groupName); }
                catch (Exception) { defGroup = null; }
            return defGroup;
        }
        public Definition GetOrCreateSharedParamsDefinition(DefinitionGroup defGroup, RVT_PARAMETER_TYPE defType, string defName, bool visible)
        {
            //CHECK IF THE DEFINITION BY NAME defName IS IN THE GROUP OF DEFINITIONS defGroup IF SO THE DEFINITION IS RETURNED
            Definition def = default(Definition); def = defGroup.Definitions[defName]; if (def == null)
                try 
                { 
                    ExternalDefinitionCreationOptions options = new ExternalDefinitionCreationOptions(defName, MapRvtParamType.Map(defType)); 
                    // Visible is set only when hiding, so the option default applies otherwise.
                    if (visible==false) { options.Visible= visible;}
                    def = defGroup.Definitions.Create(options); 
                }//IF THERE IS NO SUCH DEFINITION IN THE GROUP OF DEFINITIONS NO SUCH PARAMTER
                catch (Exception) { def = null; }//EXISTS A NEW PARAMETER IS CREATED OF THE DEFINITION NAME defName AND RETURNED  
            return def;
        }
        static AddParameter()
        {
            // Runs once before the first use of the class; if validation throws, the class cannot
            // be used.
            LicenseManager.Validate(typeof(AddParameter));
        }
    }
}
