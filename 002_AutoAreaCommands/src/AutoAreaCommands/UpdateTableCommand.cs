/*
 * Revit external command that takes the annotation symbol the user has selected, maps its name to
 * a first-page table kind, and opens a modal window hosting the table-number update view bound to
 * its view model. It runs only when Protect.IsCanExecute passes and otherwise returns Failed. A
 * missing selection, or one whose last element is not an annotation symbol, shows an error and
 * returns Cancelled.
 */
using Autodesk.Revit.UI;
using AutoAreaUI.View;
using AutoAreaUI.ViewModel;
using System;
using System.Drawing;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using CommonRevit.RevitAccess;
using AutoAreaUI.Common;

namespace AutoAreaCommands
{
    /// <summary>
    /// Under manual transaction mode Revit opens no transaction for the command, so any model edits
    /// made from the dialog must open their own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [Regeneration(RegenerationOption.Manual)]
    public class UpdateTableCommand : IExternalCommand
    {
        public UIDocument uiDoc;
        private ExternalCommandData externalCommandData;

        public Document currentProject;
        public View currentView;
        public Autodesk.Revit.ApplicationServices.Application application;
        public UIApplication uiApplication;

        AnnotationSymbol symTable = null;
        FirstPageTableType firstPageTableType;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Protect.IsCanExecute())
            {
                ElementSet e = GetRevitData.GetCurrentSelection(commandData);

                if (e == null)
                {
                    Message.ShowError("您未选择表格！");
                    return Result.Cancelled;
                }

                // Each element overwrites symTable, so with several elements selected only the
                // last one counts, and a selection ending in a non-annotation element leaves it
                // null.
                foreach (Element element in e)
                {
                    symTable = element as AnnotationSymbol;
                }

                if (symTable == null)
                {
                    Message.ShowError("您未选择表格！");
                    return Result.Cancelled;
                }
                // A name that matches no known table gives FirstPageTableType.None, which is still
                // passed on to the view model.
                firstPageTableType = ValidateFirstPageTableByName(symTable);

                WrapperWinForm Window = new WrapperWinForm();
                // The finally block disposes the form once ShowDialog returns, and also when
                // building the view or view model throws.
                try
                {
                    // The same 650 by 500 size is used as the minimum, so the dialog cannot be
                    // shrunk below its starting size.
                    Size size = new Size(650, 500);
                    Window.Size = size;
                    Window.MinimumSize = size;
                    UpdateTableView updateTableView = new UpdateTableView(Window, "更新表格序号");
                    UpdateTableViewModel viewModel = new UpdateTableViewModel(updateTableView, commandData, symTable, firstPageTableType);
                    updateTableView.DataContext = viewModel;
                    Window.HostMain.Child = updateTableView;
                    Window.ShowDialog();
                    return Result.Succeeded;
                }
                finally
                {
                    Window.Dispose();
                }
            }
            return Result.Failed;
        }

        private FirstPageTableType ValidateFirstPageTableByName(AnnotationSymbol symbol)
        {
            // Upper-casing makes the Latin prefix match regardless of case, e.g. "table_总平表"
            // becomes "TABLE_总平表", while the Chinese characters are left unchanged.
            string name = symbol.Name.ToUpper();

            switch (name)
            {
                case "TABLE_图纸目录":
                    return FirstPageTableType.Table_图纸目录;
                case "TABLE_指标规划表":
                    return FirstPageTableType.Table_指标规划表;
                case "TABLE_用地平衡表":
                    return FirstPageTableType.Table_用地平衡表;
                case "TABLE_经济指标表":
                    return FirstPageTableType.Table_经济指标表;
                case "TABLE_经济技术指标表":
                    return FirstPageTableType.Table_经济技术指标表;
                case "TABLE_经济指标为主":
                    return FirstPageTableType.Table_经济指标为主;
                case "TABLE_法定图则指标表":
                    return FirstPageTableType.Table_法定图则指标表;
                case "TABLE_建筑面积汇总表":
                    return FirstPageTableType.Table_建筑面积汇总表;
                case "TABLE_总平表":
                    return FirstPageTableType.Table_总平表;
                default:
                    break;
            }
            return FirstPageTableType.None;
        }
    }
}
