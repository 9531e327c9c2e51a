/*
 * Reads elements from the active Revit document. The constructor stores the command's
 * UIApplication and active document in static fields, and both query methods then run a
 * FilteredElementCollector over that document. Each query returns a list that is never null. It is
 * empty or partial when a Revit argument exception occurs, which is shown through
 * Message.ShowError. The collector is disposed in finally on every path.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace CommonRevit.RevitAccess.Snoop
{
    public class CmdSnoopDB
    {
        #region Class Members
        /// <summary>
        /// Static, so every instance shares the application and document, and constructing a new
        /// CmdSnoopDB redirects the queries of all existing instances.
        /// </summary>
        public static UIApplication m_app;
        public static Document m_activeDoc;
        #endregion

        /// <summary>
        /// Queries the document active in the command's session.
        /// </summary>
        public CmdSnoopDB(ExternalCommandData commandData)
        {
            m_app = commandData.Application;
            // Needs an open active UI document; if ActiveUIDocument is null this line throws a
            // NullReferenceException.
            m_activeDoc = m_app.ActiveUIDocument.Document;
        }

        /// <summary>
        /// Gets all project area symbols.
        /// </summary>
        /// <returns></returns>
        public List<AnnotationSymbol> GetProjectAreaSymbols()
        {
            FilteredElementCollector collector = null;
            List<AnnotationSymbol> areaSymbolList = new List<AnnotationSymbol>();
            try
            {
                collector = new FilteredElementCollector(m_activeDoc);
                // Narrows by class only to FamilyInstance; the name test below does the rest of
                // the filtering.
                IList<Element> collection = collector.OfClass(typeof(FamilyInstance)).ToElements();
                foreach (Element e in collection)
                {
                    // The empty catch skips an element whose checks throw, so one bad element does
                    // not stop the scan.
                    try
                    {
                        AnnotationSymbol symbLabel = null;
                        if (e.Name.Contains(ShareAppData.StringConstants.AutoAreaLabelName))
                        {
                            // The cast yields null for a name-matching element that is not an
                            // AnnotationSymbol, and that null is still added.
                            symbLabel = e as AnnotationSymbol;
                        }
                        else
                        {
                            continue;
                        }
                        areaSymbolList.Add(symbLabel);
                    }
                    catch { }
                }
            }
            catch (Autodesk.Revit.Exceptions.ArgumentNullException ex)
            {
                Message.ShowError(ex.Message);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                Message.ShowError(ex.Message);
            }
            finally
            {
                // Runs even when the method returns early or throws, so the collector is released
                // on every path.
                collector?.Dispose();
            }
            return areaSymbolList;
        }
        /// <summary>
        /// Gets all area schemes.
        /// </summary>
        /// <returns></returns>
        public List<AreaScheme> GetAreaSchemes()
        {
            FilteredElementCollector collector = null;
            List<AreaScheme> list = new List<AreaScheme>();
            try
            {
                collector = new FilteredElementCollector(m_activeDoc);
                IList<Element> els = collector.OfClass(typeof(AreaScheme)).ToElements();
                foreach (Element el in els)
                {
                    list.Add(el as AreaScheme);
                }
                // Returning from inside try still runs finally, so the collector is disposed
                // before the list reaches the caller.
                return list;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentNullException ex)
            {
                Message.ShowError(ex.Message);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                Message.ShowError(ex.Message);
            }
            finally
            {
                collector?.Dispose();
            }
            return list;
        }
    }
}
