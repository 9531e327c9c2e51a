/*
 * Adds a project parameter to one Revit category. The parameter's definition is created in a
 * shared-parameter file beside the add-in assembly, then bound to the active document. The
 * constructor resolves the category and the document. In InsertParametr, GetGroup calls
 * GetSharedParamsFile, which saves the user's shared-parameter path, empties a ".prm" file named
 * after the DLL, points Revit at it, and opens it; GetGroup then gets or creates the group in that
 * file. InsertParametr either widens an existing binding that has the same name or inserts a new
 * instance or type binding. Its finally block puts back the saved path.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;

namespace NorveVik
{
    public class AddParametr
    {
        Autodesk.Revit.ApplicationServices.Application revitApp;
        Autodesk.Revit.UI.ExternalCommandData m_revit;
        Autodesk.Revit.DB.Document m_document;
        /// <summary>
        /// Resolved once in the constructor from the BuiltInCategory; every InsertParametr call
        /// binds to this same category.
        /// </summary>
        Autodesk.Revit.DB.Category add_category;

        /// <summary>
        /// Holds the user's shared-parameter path between GetSharedParamsFile and the finally block
        /// of InsertParametr. Null means no path has been saved yet.
        /// </summary>
        private string sharedParamsFileName;
        /// <summary>
        /// Set only when a new binding is created, so it keeps the binding from the most recent
        /// such call.
        /// </summary>
        internal Binding binding;
        /// <summary>
        /// Chooses between an instance and a type binding, but only when a new binding is made.
        /// </summary>
        private bool isInstance = true;

        public AddParametr(ExternalCommandData revit, BuiltInCategory bCat, bool isInst)
        {
            revitApp = revit.Application.Application;
            m_revit = revit;
            m_document = m_revit.Application.ActiveUIDocument.Document;
            isInstance = isInst;
            add_category = m_document.Settings.Categories[bCat];
        }


        /// <summary>
        /// A definition is created in the temporary file on every call. If the document already
        /// binds a parameter with this name, the category is added to that binding and ReInsert is
        /// called, which keeps its instance or type kind. The shared-parameter path that was saved
        /// before the temporary file replaced it is restored when the call ends.
        /// </summary>
        public void InsertParametr(string paramName, ParameterType paramType)
        {
            try
            {
                var defGroup = GetGroup();
                // If the file could not be opened or the group could not be made, GetGroup fails
                // or returns null, and this line throws; the finally block still puts back the
                // saved path.
                Definition def = defGroup.Definitions.Create(paramName, paramType);

                ElementBinding elementBinding = null;
                Definition bindingMapDef = null;

                // Bindings are matched by name only. When a name matches, the definition created
                // above goes unused.
                var iterator = m_document.ParameterBindings.ForwardIterator();
                while (iterator.MoveNext())
                {
                    string name_param = iterator.Key.Name;
                    if (name_param == paramName)
                    {
                        bindingMapDef = iterator.Key;
                        elementBinding = iterator.Current as ElementBinding;
                        break;
                    }
                }

                if (elementBinding != null)
                {
                    elementBinding.Categories.Insert(add_category);
                    m_document.ParameterBindings.ReInsert(bindingMapDef, elementBinding);
                }
                else
                {
                    // A new set holding just this category is made for a name that has no binding
                    // yet.
                    var categorySet = revitApp.Create.NewCategorySet();
                    categorySet.Insert(add_category);

                    if (isInstance)
                    {
                        binding = revitApp.Create.NewInstanceBinding(categorySet);
                    }
                    else
                    {
                        binding = revitApp.Create.NewTypeBinding(categorySet);
                    }

                    m_document.ParameterBindings.Insert(def, binding);
                }
            }
            finally
            {
                // The path is put back only if GetSharedParamsFile got far enough to save one.
                // Resetting the field to null makes the next call save the current path again.
                if (sharedParamsFileName != null)
                {
                    revitApp.SharedParametersFilename = sharedParamsFileName;
                    sharedParamsFileName = null;
                }
            }
        }

        DefinitionGroup GetGroup()
        {
            DefinitionFile sharedParamsFile = GetSharedParamsFile();
            DefinitionGroup defGroup = GetOrCreateSharedParamsGroup(sharedParamsFile, "Lanrerex_group");
            return defGroup;
        }

        public DefinitionFile GetSharedParamsFile()
        {
            try
            {
                // The path is saved only when the field is null, so a path saved earlier and not
                // yet put back is not overwritten by the temporary one.
                if (sharedParamsFileName == null)
                    sharedParamsFileName = revitApp.SharedParametersFilename;
            }
            catch (System.Exception)
            {
                // On failure the saved path is "", and the finally block in InsertParametr later
                // writes that back as the shared-parameter path.
                sharedParamsFileName = "";
                System.Windows.Forms.MessageBox.Show("No shared params file set.");
            }
            var path = this.GetType().Assembly.Location;
            // Replace changes every ".dll" in the full path, not only the extension. For
            // "NorveVik.dll" it gives "NorveVik.prm".
            path = path.Replace(".dll", ".prm");
            // Opening and closing a StreamWriter leaves the file empty, so definitions written by
            // earlier calls are discarded each time.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(path);
            sw.Close();
            revitApp.SharedParametersFilename = path;

            try
            {
                return revitApp.OpenSharedParameterFile();
            }
            catch (System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("Cannnot open shared params file.");
                // A null here makes GetOrCreateSharedParamsGroup throw when it reads Groups.
                return null;
            }
        }

        public DefinitionGroup GetOrCreateSharedParamsGroup(DefinitionFile sharedParametersFile, string groupName)
        {
            // A group missing by name reads as null here. A failed create is swallowed and also
            // gives null.
            var group = sharedParametersFile.Groups[groupName];

            if (group == null)
            {
                try
                {
                    group = sharedParametersFile.Groups.Create(groupName);
                }
                catch (System.Exception)
                {
                    group = null;
                }
            }
            return group;
        }

        /// <summary>
        /// Looks up the definition by name and creates it, with the given visibility, only when it
        /// is absent. A failed create returns null instead of throwing.
        /// </summary>
        public Definition GetOrCreateSharedParamsDefinition(DefinitionGroup defGroup, ParameterType defType, string defName, bool visible)
        {
            var def = defGroup.Definitions[defName];
            
            if (def == null)
            {
                try
                {
                    def = defGroup.Definitions.Create(defName, defType, visible);
                }
                catch (System.Exception)
                {
                    def = null;
                }
            }
            return def;
        }
    }
}
