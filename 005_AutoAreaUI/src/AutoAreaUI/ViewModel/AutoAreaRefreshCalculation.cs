/*
 * Refreshes every model group whose name contains the area group marker. For each one it ungroups
 * the members and rewrites each annotation label: the floor comes from the name of the view that
 * owns the label, and the type comes from the description of the area type whose code matches. It
 * then groups the same elements again under the old name. Each group is handled in its own
 * transaction, and a message at the end reports a counter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using AutoAreaUI.Model;
using AutoAreaUI.View;
using CommonRevit.RevitAccess;
using ShareAppData;

namespace AutoAreaUI.ViewModel
{
    public static class AutoAreaRefreshCalculation
    {
        public static Result RefreshCommand(ExternalCommandData commandData)
        {
            var currentProject = commandData.Application.ActiveUIDocument.Document;
            new ShareAppData.NorveVik.CurrentUnits(currentProject);
            var groupsAmount = 0;
            // ToElements builds a fixed list first, so the loop still works while ungrouping
            // removes groups from the project.
            var groups = new FilteredElementCollector(currentProject).OfClass(typeof(Group)).ToElements();
            foreach (var group in groups)
            {
                var revitGroup = group as Group;
                var groupName = group.Name;
                // Only Group instances whose name contains the marker are refreshed; all others
                // are passed over.
                if (revitGroup != null && group.Name.Contains(StringConstants.areaGroupPartName))
                {
                    // The settings are read before the group's transaction: reading them opens one of its own.
                    AutoAreaProperties.GetProperties(commandData);
                    // The area types are reloaded for each group, just after the settings are
                    // read.
                    var autoAreaTypes = new ObservableCollection<AutoAreaType>(AutoAreaProperties.GetAutoAreaTypes(true));
                    var groupTypeId = revitGroup.GetTypeId();
                    using var transaction = new Transaction(currentProject, "Refresh area group");
                    transaction.Start();
                    //ungroup group and create a list of ids
                    var groupMembersId = revitGroup.UngroupMembers().ToList();
                    // The old group's type stays after ungrouping; it goes so that the new type may take its name.
                    currentProject.Delete(groupTypeId);

                    // Members that are not annotation symbols are left as they are. They still
                    // join the new group, because the id list holds every member.
                    foreach (var revitId in groupMembersId)
                    {
                        //work plan area and room tag annotation symbol are instances of annotationSymbol
                        var symbol = currentProject.GetElement(revitId) as AnnotationSymbol;
                        if (symbol == null)
                            continue;
                        var symbolModel = AutoAreaLabel.ConvertLanrerexLableToAppModel(symbol);

                        // Exactly one area type must carry the label's code. With no match, or
                        // with two types sharing the code, an exception ends the command.
                        if (autoAreaTypes.Where(x => x.Code.ToString() == symbolModel.Code).Count() != 1)
                            throw new Exception("Coding area error in AutoAreaTypes.xml: " + symbolModel.Code);
                        var floor = currentProject.GetElement(symbol.OwnerViewId).Name;
                        var type = autoAreaTypes.Where(x => x.Code.ToString() == symbolModel.Code).First().CodeDescription;
                        // The counter grows once for each label whose floor or type changes, not
                        // once for each group.
                        if (symbolModel.Floor != floor || symbolModel.Type != type)
                            groupsAmount++;
                        AutoAreaLabel label = new AutoAreaLabel();
                        label.Code = symbolModel.Code;
                        label.Floor = floor;
                        label.Type = type;
                        
                        // The area text on the label is read as a number and then converted to
                        // Revit internal units, using the project's area units.
                        var area = UnitUtils.ConvertToInternalUnits(
                            GetRevitData.GetAreaFromRevitSymb(symbolModel.Area),
                            GetRevitData.AreaUnitsByArea(commandData));
                        label.Area = area.ToString();
                        label.Formula = symbolModel.Formula;
                        label.Number = symbolModel.Number;

                        // The new values are written back into the same annotation symbol.
                        AutoAreaLabel.FillLanrerexLabelAppModelToRevitLabel(ref symbol, label);
                    }
                    MakeGrop(groupMembersId, groupName, currentProject);
                    transaction.Commit();
                }
            }
            Message.ShowMessage(String.Format("Групп обновлено: {0}", groupsAmount));

            return Result.Succeeded;
        }

        /// <summary>
        /// Groups the given elements again and gives the new group type the name passed in.
        /// </summary>
        private static void MakeGrop(List<ElementId> groupMembersId, string groupName, Document currentProject)
        {
            // The document is brought up to date with the label edits before the new group is
            // built.
            currentProject.Regenerate();
            var newGroup = currentProject.Create.NewGroup(groupMembersId);
            newGroup.GroupType.Name = groupName;
        }
    }
}
