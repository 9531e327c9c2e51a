/*
 * Works out and records the area of one spatial element on the active plan view. A contour is
 * first checked for closure, then measured either from the element's own Area value or by repeated
 * division followed by triangulation. For the direct path, an interior label point is found from
 * the contour's extents and a ray-crossing test, an annotation symbol is placed there and its
 * parameters are filled. Tag numbering shares polygon_number and ExistingAreas: a number is freed
 * of clashes, written, recorded, and the counter moves to the next unused value.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CommonRevit.RevitAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using ShareAppData;
using AutoAreaUI.Model;
using CommonRevit.MathCalculations;

namespace AutoAreaUI.ViewModel
{
    public partial class AutoAreaDivideCalculations
    {
        //Получаем Y координаты пересеченных линий
        private int GetIntersecions(List<double> y_es, XYZ pt1, XYZ pt2, List<Curve> lines, XYZ pt)
        {
            // Builds one bounded probe segment and intersects it with every curve. Each crossing's
            // Y value is kept in ascending order in y_es, so the caller gets crossings sorted
            // without a separate sort step.
            Line line = Line.CreateBound(pt1, pt2);

            for (int i = 0; i < lines.Count; i++)
            {
                IntersectionResultArray res = null;
                lines[i].Intersect(line, out res);
                if (res != null)
                {
                    foreach (IntersectionResult el in res)
                    {
                        // A crossing at the probe's own centre point means pt lies on the contour,
                        // so the search stops at once with 2 and leaves y_es partly filled.
                        if (Equal(el.XYZPoint, pt))
                            return 2;

                        bool in_it = false;
                        // Insertion sort: the value goes before the first larger entry, or is
                        // appended if none is larger. Equal values end up after existing ones.
                        for (int j = 0; j < y_es.Count; j++)
                        {
                            if (el.XYZPoint.Y < y_es[j])
                            {
                                y_es.Insert(j, el.XYZPoint.Y);
                                in_it = true;
                                break;
                            }
                        }

                        if (in_it == false)
                            y_es.Add(el.XYZPoint.Y);
                    }
                }
            }

            return 1;
        }

        //Проверяем является ли контур замкнутым
        private bool IsBoundaryClosed(List<WCurve> wcurves, Element e)
        {
            // Curves must be ordered head to tail, so each end point has to coincide with the next
            // curve's start point.
            for (int i = 0; i < wcurves.Count; i++)
            {
                // The index wraps so that the last curve is compared with the first, which closes
                // the loop. An empty list returns true.
                int t = i + 1;
                if (t == wcurves.Count)
                    t = 0;

                if (!Equal(wcurves[i].get_EndPoint(1), wcurves[t].get_EndPoint(0)))
                {
                    string display = string.Format(StringConstants.NotClosedBoundary, e.Id);
                    // The offending element's Id is copied to the clipboard and selected so the
                    // user can find it in the model.
                    System.Windows.Forms.Clipboard.SetText(e.Id.ToString());
                    Message.ShowMessage(display, "Id скопирован");

                    ICollection<ElementId> col = new List<ElementId>();
                    col.Add(e.Id);
                    m_revit.Application.ActiveUIDocument.Selection.SetElementIds(col);

                    //для наглядности показываем место где не соблюдено условие замкнутости
                    var midle_pt = wcurves[i].get_EndPoint(1);
                    // The marker radius is 50 cm, converted to Revit internal length units so it
                    // draws at the same real size in any project.
                    double r = UnitUtils.ConvertToInternalUnits(50, UnitTypeId.Centimeters);
                    // Two half arcs through the same diameter endpoints, one bulging up and one
                    // down, together draw a full circle around the gap point.
                    Arc arc = Arc.Create(new XYZ(midle_pt.X - r, midle_pt.Y, midle_pt.Z),
                        new XYZ(midle_pt.X + r, midle_pt.Y, midle_pt.Z),
                        new XYZ(midle_pt.X, midle_pt.Y + r, midle_pt.Z));
                    Arc arc1 = Arc.Create(new XYZ(midle_pt.X - r, midle_pt.Y, midle_pt.Z),
                        new XYZ(midle_pt.X + r, midle_pt.Y, midle_pt.Z),
                        new XYZ(midle_pt.X, midle_pt.Y - r, midle_pt.Z));

                    DrawDetailLineCurve(elDimLineType, arc);
                    DrawDetailLineCurve(elDimLineType, arc1);

                    return false;
                }
            }

            return true;
        }
        
        //Проверка контура алгоритмом вычисления площади по чертежу (без разбиения и триангуляции)
        private continue_work CalculateAreaByComputer(SpatialElement encl, List<WCurve> lines)
        {
            // The element's own Area is used as it is; only a unit conversion is applied before it
            // is written.
            double area = encl.Area;
            area = curr_units.ConvertAreaToLength(area);

            BoundingBoxXYZ bbox = encl.get_BoundingBox(acView);

            XYZ room_pt = new XYZ();
            // The label point is computed from the contour curves.
            room_pt = CenterPointUnknownForm(lines, bbox);

            AnnotationSymbol annotSymb = InsertAnnotationSymbol(room_pt, annot_symbol);
            // The new symbol's Id goes into group_det together with the other created detail
            // items.
            group_det.Add(annotSymb.Id);

            SetParametrs(annotSymb, iCode, StringConstants.MsgFormulaByComputer, area);
            return continue_work.normal;
        }

        //Проверка контура алгоритмом разбиения и триангуляции
        private continue_work CalculateAreaByDivide(SpatialElement encl, List<WCurve> wcurves)
        {
            BoundingBoxXYZ bbox = encl.get_BoundingBox(acView);

            // DivideP is repeated while it returns 1. If a pass leaves the curve count unchanged,
            // no further split happened; a result of 0 or -1 is kept, anything else is forced to 2 so
            // the rest is triangulated.
            int iNumOfCyrcles = 0;
            // res starts at 1 so that DivideP runs at least once.
            int res = 1;
            while (res == 1)
            {
                res = DivideP(wcurves, bbox);

                if (iNumOfCyrcles == wcurves.Count)
                {
                    if (res == 0 || res == -1)
                        break;
                    res = 2;
                    break;
                }

                iNumOfCyrcles = wcurves.Count;
            }

            // Returning 0 ends the work as normal without triangulation; only 2 leads on to
            // Triangulate.
            if (res == -1)
                return continue_work.canceled;

            if (res == 2 && !Triangulate(wcurves, bbox))
                return continue_work.canceled;

            return continue_work.normal;
        }

        //Вычисляем центр контура неправильной формы
        private XYZ CenterPointUnknownForm(List<WCurve> lines, BoundingBoxXYZ bbox)
        {
            XYZ pt;
            double max_x, max_y, min_x, min_y;
            // The extents start from the first curve's start point, so lines must hold at least
            // one curve.
            max_x = min_x = lines[0].crv.GetEndPoint(0).X;
            max_y = min_y = lines[0].crv.GetEndPoint(0).Y;

            for (int j = 0; j < lines.Count; j++)
            {
                pt = lines[j].crv.GetEndPoint(0);
                // Only start points are scanned, which is enough for a closed chain because every
                // end point is the next curve's start. The else-if works because the extents are
                // seeded from a real point. For example, starts (0,0), (10,0), (10,4), (0,4) give
                // the centre (5,2).
                if (pt.X > max_x)
                    max_x = pt.X;
                else if (pt.X < min_x)
                    min_x = pt.X;
                if (pt.Y > max_y)
                    max_y = pt.Y;
                else if (pt.Y < min_y)
                    min_y = pt.Y;
            }

            XYZ room_pt = new XYZ((max_x + min_x) / 2, (max_y + min_y) / 2, lines[0].crv.GetEndPoint(0).Z);
            // The centre of the extents may fall outside a concave contour, so it is tested and
            // possibly moved.
            CheckToInsideWithCorrectToInside(lines, ref room_pt, max_x, max_y, min_x, min_y);

            return room_pt;
        }

        //Проверка на нахождения точки внутри контура и коррекция точки
        private int CheckToInsideWithCorrectToInside(List<WCurve> lines, ref XYZ pt, double max_x, double max_y, double min_x, double min_y)
        {
            XYZ pt1, pt2;
            List<XYZ> pt_es = new List<XYZ>();
            int n = 0;
            int n2 = 0;
            // R is the diagonal of the extents. A point inside the box is never farther than R
            // from any contour point, so a segment of ±R around pt always spans the whole contour.
            double R = Math.Sqrt((max_x - min_x) * (max_x - min_x) + (max_y - min_y) * (max_y - min_y));
            // The step is one tenth of pi radians.
            double angle = 0.3141592653589793;

            // Directions start at one step above zero and stay below pi, so sin(a) is always
            // positive and the probe is never horizontal. Y then rises strictly along the segment,
            // which makes Y order the same as order along the line.
            for (double a = angle; a < Math.PI; a += angle)
            {
                pt_es.Clear();

                pt1 = new XYZ(pt.X + R * Math.Cos(a), pt.Y + R * Math.Sin(a), lines[0].get_EndPoint(0).Z);
                pt2 = new XYZ(pt.X - R * Math.Cos(a), pt.Y - R * Math.Sin(a), lines[0].get_EndPoint(0).Z);

                // 2 means the point lies on the boundary itself.
                if (GetIntersecions(pt_es, pt1, pt2, lines, pt) == 2)
                    return 2;

                n = pt_es.Count;
                // No crossings at all means the contour is missed, so 0 is returned.
                if (n == 0)
                    return 0;

                // An even crossing count is taken as a clean cut, and that direction is used. If
                // no direction gives an even count, the last direction's crossings are used.
                n2 = (int)Math.Floor(n / 2.0);
                if (n == n2 * 2)
                    break;
            }

            int flag = 0;
            // Sorted crossings pair up as enter/leave: (0,1), (2,3) and so on. The point is inside
            // if its Y lies strictly between a pair. For a 10×10 square with pt at (5,5), the
            // crossings have Y 0 and 10, so flag becomes 1.
            for (int i = 0; i < n - 1; i += 2)
            {
                if (pt.Y > pt_es[i].Y && pt.Y < pt_es[i + 1].Y)
                {
                    flag = 1;
                    break;
                }
            }

            // An outside point is moved to the midpoint of the first crossing pair, which lies on
            // the probe between an entry and an exit.
            if (flag == 0 && n > 1)
                pt = new XYZ(pt_es[0].X + (pt_es[1].X - pt_es[0].X) / 2, pt_es[0].Y + (pt_es[1].Y - pt_es[0].Y) / 2, pt_es[0].Z); 
            return flag;
        }

        //Получаем Y координаты пересеченных линий
        private int GetIntersecions(List<XYZ> pt_es, XYZ pt1, XYZ pt2, List<WCurve> lines, XYZ pt)
        {
            // Same probe as the Y-only overload, but it keeps whole points, still ordered by Y.
            // The caller can therefore compute a midpoint from them.
            Line line = Line.CreateBound(pt1, pt2);

            for (int i = 0; i < lines.Count; i++)
            {
                IntersectionResultArray res = null;
                lines[i].crv.Intersect(line, out res);
                if (res != null)
                {
                    foreach (IntersectionResult el in res)
                    {
                        if (Equal(el.XYZPoint, pt))
                            return 2;

                        bool in_it = false;
                        for (int j = 0; j < pt_es.Count; j++)
                        {
                            // Insertion by Y keeps pt_es ascending, so the pair logic in the
                            // caller can read neighbours directly.
                            if (el.XYZPoint.Y < pt_es[j].Y)
                            {
                                pt_es.Insert(j, el.XYZPoint);
                                in_it = true;
                                break;
                            }
                        }

                        if (in_it == false)
                            pt_es.Add(el.XYZPoint);
                    }
                }
            }

            return 1;
        }

        //Определяем угол наклона вида
        private double GetViewAngle()
        {
            return 0;
        }

        /// <summary>
        /// Размещение символа с необходимой ориентацией
        /// </summary>
        private AnnotationSymbol InsertAnnotationSymbol(XYZ room_pt, FamilySymbol fs)
        {
            XYZ pt;
            XYZ pt2 = acView.RightDirection;
            // The angle of the view's right direction decides whether the symbol must be turned to
            // read correctly in that view.
            var angle = RevitMath.WAngle(new XYZ(0, 0, 0), pt2);

            if (angle != 0)
            {
                // The axis runs from the origin along +Z, so the rotation is in plan about the
                // symbol's insertion point.
                pt = new XYZ(0, 0, pt2.Z + 1);
                Line axis = Line.CreateBound(new XYZ(0, 0, 0), pt);
                // The symbol is created at the origin so that the rotation about an axis through
                // the origin turns it in place. Move then shifts it by room_pt, which lands it
                // exactly on room_pt.
                AnnotationSymbol annotSymb1 = m_createDoc.NewFamilyInstance(new XYZ(0, 0, 0), fs, acView) as AnnotationSymbol;
                annotSymb1.Location.Rotate(axis, angle);
                annotSymb1.Location.Move(room_pt);

                return annotSymb1;
            }
            else
            {
                AnnotationSymbol annotSymb = m_createDoc.NewFamilyInstance(new XYZ(0, 0, 0), fs, acView) as AnnotationSymbol;
                annotSymb.Location.Move(room_pt);

                return annotSymb;
            }
        }

        //Установка параметров в категорию "Площадь перевести в метрическую
        private void SetParametrs(Element el, int iCode, string formula, double area)
        {
            // CheckForExistingAreas shifts polygon_number to an unused value before it is written
            // below.
            if (CheckForExistingAreas())
            {
                area = curr_units.AreaFromLengthToFoot(area);
            }
            else
            {
                res_work = continue_work.canceled;
                return;
            }

            // When the plan stands for several typical floors, the area is multiplied, e.g. 3 × 12.5
            // = 37.5. The count is also prefixed to the formula; a single floor (1) leaves both.
            if (iNumViewCalculations > 1)
            {
                area *= iNumViewCalculations;
                formula = formula.Insert(0, iNumViewCalculations.ToString() + StringConstants.NumViewCalculations);
                formula = formula.Insert(formula.Length,  StringConstants.ToolTip_AnnotationDuplicate );
            }

            // Parameters without a definition are skipped. Names are upper-cased before
            // comparison, so only constants written in upper case can match.
            foreach (Parameter p in el.Parameters)
            {
                if (p.Definition == null)
                    continue;
                if (p.Definition.Name.ToUpper() == StringConstants.ParameterName_Code)
                {
                    p.Set(iCode);
                }
                else if (p.Definition.Name.ToUpper() == StringConstants.ParameterName_Formula)
                {
                    p.Set(formula);
                }
                else if (p.Definition.Name.ToUpper() == StringConstants.areaTagNumber_ParameterName)
                {
                    // After the number is written, it is recorded as used and the counter moves
                    // past every taken value. iNumCreated counts symbols that actually received a
                    // number.
                    p.Set(polygon_number.ToString());
                    ExistingAreas.Add(polygon_number);
                    polygon_number = FindNextFreeNumber(polygon_number);
                    iNumCreated++;
                }
                else if (p.Definition.Name.ToUpper() == StringConstants.ParameterName_Area)
                {
                    p.Set(area);
                }
                else if (p.Definition.Name.ToUpper() == StringConstants.ParameterName_Type)
                {
                    string type = string.Empty;

                    // The first entry with a matching code gives the description. If no code
                    // matches, the parameter is set to an empty string.
                    foreach (AutoAreaType sp in CodesCollection)
                    {
                        if (sp.Code != iCode)
                            continue;

                        type = sp.CodeDescription;
                        break;
                    }
                    p.Set(type);
                }
                else if (p.Definition.Name.ToUpper() == StringConstants.ParameterName_Floor)
                {
                    p.Set(m_sLevel);
                }
            }
        }

        //Определение свободного номера участка:
        private int FindNextFreeNumber(int currentNumber)
        {
            // The search starts one above the current number and skips every recorded value. For
            // example, current 3 with {3,4,6} used gives 5.
            int checkNumber = currentNumber + 1;

            while (ExistingAreas.Contains(checkNumber))
                checkNumber++;

            return checkNumber;
        }

        private bool CheckForExistingAreas()
        {
            int savedNumberValue = polygon_number;
            bool existing = true;

            // After each bump the scan restarts from the top, because the new value may also be
            // taken. For example, 5 with {5,6} used ends at 7.
            while (existing)
            {
                existing = false;

                foreach (var area in ExistingAreas)
                {
                    if (area == polygon_number)
                    {
                        existing = true;
                        polygon_number++;
                        break;
                    }
                }
            }

            // The user is told only when the number really changed. One concatenated string with
            // the old and new numbers is shown.
            if (savedNumberValue != polygon_number)
            {
                Message.ShowError(string.Concat(StringConstants.PolygonNumberChanged + Environment.NewLine +
                    StringConstants.DuplicationParameter + savedNumberValue.ToString() + Environment.NewLine + StringConstants.ReplacedByFreeNumber,
                    StringConstants.ParameterCheckForDuplicatesTitle,
                    polygon_number.ToString()));
            }

            // The shown code returns true on every path, after any renumbering.
            return true;
        }
    }
}
