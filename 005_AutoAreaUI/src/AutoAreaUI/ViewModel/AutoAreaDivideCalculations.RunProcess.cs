/*
 * Recreates rooms or areas for every element in the current list inside one transaction, then
 * groups each result. The step runs in order: clear old rooms, record existing areas, then per
 * element calculate, place a room or area to get a group name, and group it. CalculateArea reports
 * through the shared res_work field, and the progress dialog advances once per grouped element.
 */
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using AutoAreaUI.Model;
using AutoAreaUI.View;
using System.Windows;
using View = Autodesk.Revit.DB.View;
using AutoAreaUI.ViewModel;
using CommonRevit.RevitAccess;

namespace AutoAreaUI.ViewModel
{
    public partial class AutoAreaDivideCalculations
    {
        /// <summary>
        /// Outcome of a per-element calculation: skip this element, stop the whole run, or go on.
        /// </summary>
        enum continue_work
        {
            normal,
            not_allwed,
            canceled
        }

        private enum culculate_mode
        {
            rectangle,
            trig,
            unknown
        }

        /// <summary>
        /// добавление/обновление помещений
        /// </summary>
        public void RunProcess()
        {
            using (var t = new Transaction(m_document, "AutoAreaDivideCalculation"))
            {
                t.Start();
                var currentRoomAndAreaList1 = currentRoomAndAreaList;
                if (currentRoomAndAreaList1.Count == 0)
                    return;
                // Integer split of the progress bar: with 3 elements each step is 100 / 3 = 33, so
                // the bar ends at 99.
                var roomNumberStep = 100 / currentRoomAndAreaList1.Count;
                progressDialog.ViewModel.StepSize = roomNumberStep;
                DeleteExistingRooms(currentRoomAndAreaList1);
                MakeSetExistingAreas();
                string group_name = "";
                foreach (var element in currentRoomAndAreaList1)
                {
                    // group_det is shared state filled per element, so it is emptied before each
                    // calculation.
                    group_det.Clear();
                    res_work = CalculateArea(element);

                    if (res_work == continue_work.not_allwed)
                        continue;

                    // A cancel leaves the loop and the method before the regenerate and commit
                    // below.
                    if (res_work == continue_work.canceled)
                        return;

                    // Rooms and areas are placed by their own methods; any other element type is
                    // skipped without advancing the progress bar.
                    if (element is Room)
                        group_name = ReplaceRoom();
                    else if (element is Area)
                        group_name = ReplaceArea();
                    else
                        continue;

                    // Passed by ref, so the grouping step may change the name it is given.
                    MakeGrop(ref group_name);

                    progressDialog.ViewModel.TopValue += roomNumberStep;
                    progressDialog.SetCurrentValueTop(progressDialog.ViewModel.TopValue);
                }

                m_document.Regenerate();

                t.Commit();
            }
        }
    }
}
