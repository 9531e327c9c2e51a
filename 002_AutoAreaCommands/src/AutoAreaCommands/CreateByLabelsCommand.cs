/*
 * Links a parameter of each selected text element in an open family to the family parameter whose
 * name equals that element's text. Execute checks the gate and that the active document is a
 * family, then, in one transaction, walks the elements from GetSelectedLabels. For each one it
 * finds the parameter named AreaExportStrings.ParameterLabel and associates it with matching
 * family parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using CommonRevit.RevitAccess;
using AutoAreaCommands.Helpers;

namespace AutoAreaCommands
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class CreateByLabelsCommand : IExternalCommand
    {
        /// <summary>
        /// Set in Execute and read by GetSelectedLabels, so GetSelectedLabels only works after
        /// Execute has assigned them.
        /// </summary>
        private UIApplication m_app;
        private Document m_doc;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!Protect.IsCanExecute())
                return Result.Failed;

            m_app = commandData.Application;
            // If no document is active, ActiveUIDocument is null, and so is m_doc.
            m_doc = m_app.ActiveUIDocument?.Document;

            try
            {
                if (m_doc == null)
                {
                    MessageManager.MessageBuff.Append("Активный документ не найден.");
                    // A missing or non-family document ends as Cancelled, not Failed, with the
                    // reason added to the message buffer.
                    return Result.Cancelled;
                }
                if (!m_doc.IsFamilyDocument)
                {
                    MessageManager.MessageBuff.Append("Для выполнения команды требуется открыть семейство!");
                    return Result.Cancelled;
                }

                // Manual transaction mode means the command must open its own transaction before
                // the family manager can change associations.
                using var transaction = new Transaction(m_doc, "Create by labels");
                transaction.Start();
                foreach (var element in GetSelectedLabels())
                {
                    var label = (TextElement)element;
                    var symbol = label.Symbol;
                    var labelText = label.Text;

                    var familyParameters = m_doc.FamilyManager.Parameters;
                    Parameter param = null;
                    // The first parameter with the matching name is taken; an element without one
                    // is skipped.
                    foreach (Parameter p in element.Parameters)
                    {
                        if (p.Definition.Name == AreaExportStrings.ParameterLabel)
                        {
                            param = p;
                            break;
                        }
                    }

                    if (param != null)
                    {
                        foreach (FamilyParameter fp in familyParameters)
                        {
                            // Names must match exactly: a label reading "Area" links only to a
                            // family parameter named "Area".
                            if (fp.Definition.Name == labelText)
                            {
                                m_doc.FamilyManager.AssociateElementParameterToFamilyParameter(param, fp);
                            }
                        }
                    }
                }
                transaction.Commit();

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                Message.ShowError(ex.Message);
                return Result.Failed;
            }
        }

        private List<Element> GetSelectedLabels()
        {
            // With an empty selection the list is empty and the transaction commits no changes.
            List<ElementId> ids = m_app.ActiveUIDocument.Selection.GetElementIds().ToList();
            List<Element> elements = new List<Element>();

            foreach (ElementId id in ids)
            {
                // The type filter here guarantees the TextElement cast in Execute succeeds.
                if (m_app.ActiveUIDocument.Document.GetElement(id) is TextElement element)
                    elements.Add(element);
            }

            return elements;
        }
    }
}
