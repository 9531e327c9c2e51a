/*
 * Divides a closed boundary, held as an ordered list of WCurve segments that run end to start,
 * into triangles, trapezium-like quadrilaterals or a leftover shape of unknown form. Each piece
 * goes to InsertTable with a centre point and a calculation mode, and each cutting chord is drawn
 * as a detail line. Triangulate repeatedly looks for the shortest chord that is valid. A valid
 * chord crosses no boundary segment except at its own endpoints, does not repeat a segment, and
 * has a midpoint that is not outside. Insideness comes from ray casting in CheckToInside and
 * GetIntersecions. Triangulate clips a triangle or splits the list and recurses, and handles the
 * last three or four segments directly. MakeTrapecia cuts off three segments with one chord and
 * rewrites the list and its indices in place. The ids of drawn lines build up in group_det for
 * MakeGrop, while ReplaceArea and ReplaceRoom create the Revit element at room_ins_pt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

using CommonRevit.MathCalculations;

using ShareAppData;

namespace AutoAreaUI.ViewModel
{
    public partial class AutoAreaDivideCalculations
    {
        /// <summary>
        /// проверка - является ли линия трапецией 
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="k"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MakeTrapecia(List<WCurve> lines, ref int i, ref int k, ref int j)
        {
            // The chord runs from the start of segment i to the end of segment j, so it closes off
            // segments i, k and j.
            XYZ pt1 = lines[i].get_EndPoint(0);
            XYZ pt2 = lines[j].get_EndPoint(1);

            Line ln = null;
            // CreateBound throws when the two points are too close to form a line, and that is
            // treated as "no chord possible" rather than an error.
            try
            {
                ln = Line.CreateBound(pt2, pt1);
            }
            catch
            {
                return false;
            }

            // Touching the boundary at the chord's own endpoints is allowed, because those are
            // shared vertices, but any other contact rejects the chord.
            if (CheckForIntersection(lines, ln, pt2, pt1))
                return false;

            XYZ point_new = GetMidPoint(pt2, pt1);
            // The midpoint must give result 1 from the two-argument CheckToInside, so a chord
            // lying outside the shape or along its edge is not used.
            if (CheckToInside(lines, point_new) != 1)
                return false;


            // The candidate piece is the three cut-off segments closed by the chord.
            List<WCurve> wCs = new List<WCurve>(4);
            wCs.Add(lines[i]);
            wCs.Add(lines[k]);
            wCs.Add(lines[j]);
            wCs.Add(new WCurve(ln, curve_type.line));

            // If any vertex of the remaining boundary falls inside the candidate piece, cutting it
            // would swallow part of the boundary, so it is refused.
            if (IsLinesInsidePolygon(lines, wCs))
                return false;

            XYZ pt2_l1 = lines[i].get_EndPoint(1);
            point_new = lines[k].get_EndPoint(1);
            // The centre is taken from the four corners: start of i, end of i, end of k and end of
            // j.
            XYZ center_pt = GetCenterPoint(pt1, pt2_l1, point_new, pt2);

            DrawSeparetLine(ln);

            InsertTable(center_pt, wCs, culculate_mode.rectangle);

            // The chord is rebuilt in the reverse direction (start of i to end of j) so that it
            // follows the boundary order when it replaces the removed segments.
            ln = Line.CreateBound(pt1, pt2);

            double angle = RevitMath.WAngle(pt1, pt2);

            // If the segment before i runs at the same angle as the new chord (within 0.00001),
            // the two are merged. The chord is extended back to that segment's start, the segment
            // is dropped, and the indices are shifted so they still point at the same segments.
            if (i > 0)
            {
                pt1 = lines[i - 1].get_EndPoint(0);
                double angl = RevitMath.WAngle(pt1, pt2);
                if (Math.Abs(angle - angl) < 0.00001)
                {
                    ln = Line.CreateBound(pt1, pt2);
                    lines.RemoveRange(i - 1, 1);
                    i = i - 1;
                    // j of 0 or 1 and k of 0 are positions that wrapped past the end of the list,
                    // so they lie before the removed index and keep their value.
                    if (j != 0 && j != 1)
                        j = j - 1;
                    if (k != 0)
                        k = k - 1;
                }
            }
            else
            {
                // For i equal to 0, the previous segment is the last in the list, and removing it
                // does not move any of the indices.
                pt1 = lines[lines.Count - 1].get_EndPoint(0);
                double angl = RevitMath.WAngle(pt1, pt2);
                if (Math.Abs(angle - angl) < 0.00001)
                {
                    ln = Line.CreateBound(pt1, pt2);
                    lines.RemoveRange(lines.Count - 1, 1);
                }
            }

            // Here i, k and j are consecutive without wrapping, so all three are removed and the
            // chord is inserted where segment i stood. For example, with i=2, k=3 and j=4, indices
            // 2–4 go, i becomes 1 and k becomes 2, and the chord lands at index 2.
            if (j > 1)
            {
                lines.RemoveRange(i, 3);
                i = i - 1;
                k = k - 1;
                lines.Insert(k, new WCurve(ln, curve_type.line));
            }
            else if (j == 0)
            {
                lines.RemoveRange(i, 2);
                i = i - 1;
                k = k - 1;
                lines.Insert(k, new WCurve(ln, curve_type.line));
                lines.RemoveRange(j, 1);
            }
            else if (j == 1)
            {
                lines.RemoveRange(i, 1);
                i = i - 1;
                lines.RemoveRange(0, 2);
                lines.Insert(0, new WCurve(ln, curve_type.line));
            }

            return true;
        }

        /// <summary>
        /// проверка полилинии на пересечение с другими линиями
        /// </summary>
        /// <param name="lines">массив проверяемых полилиний</param>
        /// <param name="ln">проверяемая линия</param>
        /// <param name="pt1">1я точка линии</param>
        /// <param name="pt2">2я точка линии</param>
        /// <returns>true - есть пересечения</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckForIntersection(List<WCurve> lines, Line ln, XYZ pt1, XYZ pt2)
        {
            // Every segment is tested, and the first intersection point that differs from both
            // endpoints ends the search.
            for (int i = 0; i < lines.Count; i++)
            {
                IntersectionResultArray intObj = null;
                lines[i].crv.Intersect(ln, out intObj);
                if (intObj != null)
                {
                    foreach (IntersectionResult int_pt in intObj)
                    {
                        if (!Equal(int_pt.XYZPoint, pt1) && !Equal(int_pt.XYZPoint, pt2))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// проверка на то - все ли линии лежат внутри полигона
        /// </summary>
        /// <param name="lines">массив полилиний</param>
        /// <param name="polygon">полилинии - полигон для проверки</param>
        /// <returns>True - хотябы одна точка внутри</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsLinesInsidePolygon(List<WCurve> lines, List<WCurve> polygon)
        {
            // Both endpoints of every segment are tested against the polygon, and the result is
            // false for an empty list.
            foreach (WCurve wc in lines)
            {
                XYZ ln_pt1 = wc.get_EndPoint(0);
                if (CheckToInside(polygon, ln_pt1) == 1)
                    return true;

                ln_pt1 = wc.get_EndPoint(1);
                if (CheckToInside(polygon, ln_pt1) == 1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// рисование линии
        /// </summary>
        /// <param name="geometryLine">линия</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawSeparetLine(Line geometryLine)
        {
            // A result that is not a DetailLine is skipped. Only the ids of drawn lines go into
            // group_det, which MakeGrop later turns into a group.
            Autodesk.Revit.DB.DetailLine line = DrawDetailLine(elBoundaryLineType, geometryLine) as Autodesk.Revit.DB.DetailLine;
            if (line != null)
            {
                group_det.Add(line.Id);
            }
        }

        /// <summary>
        /// проверка точки на нахождение внутри полигона
        /// </summary>
        /// <param name="lines">массив полилиний</param>
        /// <param name="pt">прверяемая точка</param>
        /// <param name="max_x">max x bb</param>
        /// <param name="max_y">max y bb</param>
        /// <param name="min_x">min x bb</param>
        /// <param name="min_y">min y bb</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int CheckToInside(List<WCurve> lines, XYZ pt, double max_x, double max_y, double min_x, double min_y)
        {
            // The rays are built at the elevation of the first segment, so lines must not be
            // empty.
            double z = lines[0].get_EndPoint(0).Z;
            XYZ pt1 = null;
            XYZ pt2 = null;

            List<double> y_es = new List<double>();

            int num_crs = 0;

            // The bounding-box diagonal is used as the half-length of each test line, so a line
            // through pt reaches across the whole box in both directions.
            double length = Math.Sqrt((max_x - min_x) * (max_x - min_x) + (max_y - min_y) * (max_y - min_y));

            // Test directions step by a tenth of π and never reach 0 or π, so a test line is never
            // horizontal, and crossings along it can be ordered and compared by Y alone.
            for (double angle = Math.PI / 10; angle < Math.PI; angle += Math.PI / 10)
            {
                y_es.Clear();
                pt1 = new XYZ((pt.X + length * Math.Cos(angle)), (pt.Y + length * Math.Sin(angle)), z);
                pt2 = new XYZ((pt.X - length * Math.Cos(angle)), (pt.Y - length * Math.Sin(angle)), z);

                // получение точек пересечения лучей
                if (GetIntersecions(y_es, pt1, pt2, lines, pt) == 2)
                    return 2;

                num_crs = y_es.Count;
                // No crossings means the point is outside, so the result stays 0.
                if (0 == num_crs) break;

                // проверка делимости на 2 количества точек пересечения
                int num_2 = (int)(Math.Floor((num_crs / 2.0)));
                // An even number of crossings gives a usable pairing. An odd count, as when the
                // line grazes a vertex, moves on to the next direction.
                if (num_crs == num_2 * 2) break;
            }
            // проверка на нахождение внутри офисного пространства
            int result = 0;
            // The sorted Y values are paired as entry and exit. The point is inside only when its
            // Y lies strictly between one pair. For example, crossings [1, 3, 5, 9] with pt.Y = 6
            // fall in pair (5, 9) and give 1, while pt.Y = 4 gives 0. If every direction gave an
            // odd count, the last unpaired value is ignored.
            for (int i = 0; i < num_crs - 1; i += 2)
                if (pt.Y > y_es[i] && pt.Y < y_es[i + 1])
                {
                    result = 1;
                    break;
                }

            return result;
        }

        /// <summary>
        /// вычисление точек пересечения linee и массива полилиний
        /// </summary>
        /// <param name="y_es">масси интервалов</param>
        /// <param name="pt1">1я точка</param>
        /// <param name="pt2">2я точка</param>
        /// <param name="lines">массив полилиний</param>
        /// <param name="pt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetIntersecions(List<double> y_es, XYZ pt1, XYZ pt2, List<WCurve> lines, XYZ pt)
        {
            // The test line runs from pt1 to pt2, so crossings beyond its ends are not collected.
            Line ln = Line.CreateBound(pt1, pt2);

            for (int i = 0; i < lines.Count; i++)
            {
                IntersectionResultArray intObj = null;
                lines[i].crv.Intersect(ln, out intObj);
                if (intObj != null)
                {
                    foreach (IntersectionResult int_pt in intObj)
                    {
                        // Returning here leaves y_es only partly filled, but the caller stops on 2
                        // and does not use it.
                        if (Equal(int_pt.XYZPoint, pt))
                            return 2;

                        // This is an insertion sort: each Y goes before the first larger value,
                        // keeping y_es ascending. Equal values are kept and placed after the ones
                        // already present.
                        bool add = false;
                        for (int j = 0; j < y_es.Count; j++)
                        {
                            if (int_pt.XYZPoint.Y < y_es[j])
                            {
                                y_es.Insert(j, int_pt.XYZPoint.Y);
                                add = true;
                                break;
                            }
                        }
                        if (!add)
                            y_es.Add(int_pt.XYZPoint.Y);
                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// метод триангуляции
        /// </summary>
        /// <param name="lines">массив полилиний boundary</param>
        /// <param name="bbox">bounding box</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Triangulate(List<WCurve> lines, BoundingBoxXYZ bbox)
        {
            // length_ln and ln_dop hold the best chord found so far in both directions: length_ln
            // goes from the start of segment i1 to the end of segment i0, and ln_dop goes back the
            // other way.
            Line length_ln = null;

            XYZ bb_ln_pt1 = new XYZ();

            Line ln = null;
            Line ln_dop = null;

            XYZ pt0;
            XYZ pt1;
            XYZ pt2;
            XYZ pt3;

            // Each pass removes at least one segment from this list or moves part of it into a
            // recursive call, until three or four segments remain.
            while (lines.Count > 4)
            {
                int i0 = 0;
                int i1 = 0;
                double long_way = 0;
                for (int i = 0; i < lines.Count; i++)
                {
                    bool flag = true;
                    // j may equal Count, which stands for wrapping to segment 0, and only when i
                    // is the last segment.
                    for (int j = i + 1; j <= lines.Count; j++)
                    {
                        // These pairs are skipped because the chord would join vertices that the
                        // wrap makes adjacent or already connected around the end of the list.
                        if (i == 0 && j > lines.Count - 3)
                        {
                            continue;
                        }
                        if (i == 1 && j == lines.Count - 1)
                        {
                            continue;
                        }
                        int jj;
                        if (j == lines.Count)
                        {
                            if (i == lines.Count - 1)
                            {
                                jj = 0;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            jj = j;
                        }
                        // When Count + i - j equals 3, the side of the chord outside i..j holds
                        // only two segments, so it is a triangle. pt3 is its third vertex: the end
                        // of the segment after jj, wrapping to segment 0.
                        if ((lines.Count + i - j) == 3)
                        {
                            flag = true;
                            pt1 = lines[i].get_EndPoint(0);
                            pt2 = lines[jj].get_EndPoint(1);
                            if (j == lines.Count - 1)
                            {
                                pt3 = lines[0].get_EndPoint(1);
                            }
                            else
                            {
                                pt3 = lines[jj + 1].get_EndPoint(1);
                            }
                        }
                        else
                        {
                            // For other chords, a candidate is skipped if either endpoint is one
                            // of connect_points, and pt3 is the end of segment i.
                            pt2 = lines[i].get_EndPoint(0);
                            pt1 = lines[jj].get_EndPoint(1);
                            bool add_t = false;
                            for (int k = 0; k < connect_points.Count; k++)
                            {
                                if (Equal(connect_points[k], pt2) || Equal(connect_points[k], pt1))
                                {
                                    add_t = true;
                                    break;
                                }
                            }
                            if (add_t) continue;
                            pt3 = lines[i].get_EndPoint(1);
                        }
                        // The angle test runs for every candidate that closes a triangle.
                        // Otherwise it runs only for the first candidate of this i that reaches
                        // it. Candidates rejected by connect_points do not use up the test.
                        if (flag)
                        {
                            flag = false;
                            // The candidate is rejected when the angle that WAngle3points gives
                            // for these three points is above the fixed threshold.
                            if (WAngle3points(pt2, pt3, pt1) > 2.6179938779914944) continue;
                        }
                        // long_way of 0 means no chord has been accepted yet. After that, only
                        // strictly shorter chords replace the stored one.
                        if ((long_way == 0) || (long_way > pt2.DistanceTo(pt1)))
                        {
                            if (i > 0)
                            {
                                // The chord is rejected if it would join the start of the previous
                                // segment to the end of jj, or the start of i to the end of the
                                // segment after jj. Either would make a chord that coincides with
                                // a vertex pair already joined by the boundary.
                                pt2 = lines[i - 1].get_EndPoint(0);
                                pt1 = lines[jj].get_EndPoint(1);
                                if (Equal(pt2, pt1)) continue;

                            }

                            pt2 = lines[i].get_EndPoint(0);

                            if (jj + 1 < lines.Count)
                            {
                                pt1 = lines[jj + 1].get_EndPoint(1);
                                if (Equal(pt2, pt1)) continue;
                            }

                            pt1 = lines[jj].get_EndPoint(1);

                            if (Equal(pt2, pt1)) continue;
                            // A chord that repeats a boundary segment in either direction would
                            // cut off nothing.
                            if (IsLineExist(lines, pt2, pt1)) continue;

                            ln = Line.CreateBound(pt2, pt1);

                            if (CheckForIntersection(lines, ln, pt2, pt1)) continue;

                            pt3 = GetMidPoint(pt2, pt1);
                            // Only a result of 0 rejects the chord here, so a midpoint that lies
                            // on the boundary (result 2) is still accepted.
                            if (CheckToInside(lines, pt3, bbox.Max.X, bbox.Max.Y, bbox.Min.X, bbox.Min.Y) == 0) continue;

                            length_ln = ln;
                            ln_dop = Line.CreateBound(pt1, pt2);
                            i1 = i;
                            i0 = jj;
                            long_way = pt2.DistanceTo(pt1);
                        }
                    }
                }

                // Equal indices include the case where no chord passed the checks, since both stay
                // 0. The whole remaining boundary is then stored as one piece of unknown form.
                if (i1 == i0)
                {
                    XYZ cen_pt = CenterPointUnknownForm(lines, bbox);
                    return InsertTable(cen_pt, lines, culculate_mode.unknown);
                }

                if (lines.Count == 4)
                    break;

                // Adjacent segments i1 and i0 with the chord form a triangle. The two segments are
                // replaced by the chord at i1. For example, with 7 segments, i1=2 and i0=3,
                // segments 2 and 3 become the triangle and the list shrinks to 6.
                if ((i0 == (i1 + 1)))
                {
                    pt1 = lines[i1].get_EndPoint(0);
                    pt2 = lines[i1].get_EndPoint(1);
                    pt3 = lines[i0].get_EndPoint(1);
                    DrawSeparetLine(length_ln);
                    List<WCurve> trigpl = new List<WCurve>(3);
                    trigpl.Add(lines[i1]);
                    trigpl.Add(lines[i0]);
                    trigpl.Add(new WCurve(ln_dop, curve_type.line));

                    XYZ center_pt = GetCenterPoint(trigpl);
                    if (!InsertTable(center_pt, trigpl, culculate_mode.trig)) return false;

                    lines.RemoveRange(i1, 2);
                    lines.Insert(i1, new WCurve(length_ln, curve_type.line));
                }
                else if ((i0 == 0) && (i1 == lines.Count - 1))
                {
                    pt1 = lines[i1].get_EndPoint(0);
                    pt2 = lines[i1].get_EndPoint(1);
                    pt3 = lines[i0].get_EndPoint(1);

                    DrawSeparetLine(length_ln);
                    List<WCurve> trigpl = new List<WCurve>(3);
                    trigpl.Add(lines[i1]);
                    trigpl.Add(lines[i0]);
                    trigpl.Add(new WCurve(ln_dop, curve_type.line));
                    XYZ center_pt = GetCenterPoint(trigpl);
                    if (!InsertTable(center_pt, trigpl, culculate_mode.trig)) return false;

                    lines.RemoveRange(i1, 1);
                    lines.RemoveRange(i0, 1);
                    lines.Insert(i0, new WCurve(length_ln, curve_type.line));
                }
                else
                {
                    // The list is split along the chord. Segments before i1 move into lines_add,
                    // with i0 lowered each time so it still names the same segment.
                    List<WCurve> lines_add = new List<WCurve>();
                    for (int k = 0; k < i1; k++)
                    {
                        lines_add.Add(lines[0]);
                        lines.RemoveRange(0, 1);
                        i0--;
                    }

                    // lines_add becomes the outer loop: the segments before i1, then the chord
                    // from the start of i1 to the end of i0, then the segments after i0. Each
                    // segment removed at k shifts the next one into place, so k is not
                    // incremented.
                    lines_add.Add(new WCurve(length_ln, curve_type.line));

                    for (int k = i0 + 1; k < lines.Count; )
                    {
                        lines_add.Add(lines[k]);
                        lines.RemoveRange(k, 1);
                    }
                    // The segments kept here, from i1 to i0, are closed by the reversed chord at
                    // the front. For example, 10 segments with i1=2 and i0=6 split into two loops
                    // of 6.
                    lines.Insert(0, new WCurve(ln_dop, curve_type.line));

                    DrawSeparetLine(length_ln);

                    // The outer loop is triangulated in full before this loop continues, and a
                    // failure in it stops the whole division.
                    if (!Triangulate(lines_add, bbox)) return false;

                }
            }
            int mode = 0;
            // With four segments, pt0, pt2, pt1 and pt3 are the quadrilateral's corners in
            // boundary order. The two candidate diagonals are pt0–pt1, which cuts off segments 0
            // and 1, and pt2–pt3, which cuts off segments 1 and 2.
            pt0 = lines[0].get_EndPoint(0);
            pt1 = lines[1].get_EndPoint(1);
            pt2 = lines[0].get_EndPoint(1);

            // With three segments, the remainder is already a triangle.
            if (lines.Count == 3)
            {
                XYZ center_pt = GetCenterPoint(lines);
                return InsertTable(center_pt, lines, culculate_mode.trig);
            }
            pt3 = lines[2].get_EndPoint(1);

            // определение выпуклости цетрального четырехугольника
            if (pt0.DistanceTo(pt1) < pt2.DistanceTo(pt3))
            {
                double angle = WAngle3points(pt0, pt2, pt1);
                double angle2 = WAngle3points(pt1, pt3, pt0);
                if (angle < 2.6179938779914944 && angle2 < 2.6179938779914944)
                    mode = 1;
                else
                    mode = 2;
            }
            else
            {
                double angle = WAngle3points(pt3, pt0, pt2);
                double angle2 = WAngle3points(pt2, pt1, pt3);
                if (angle < 2.6179938779914944 && angle2 < 2.6179938779914944)
                    mode = 2;
                else
                    mode = 1;
            }

            // проверка на выпуклость четрехугольника и расположения линий внутри полигона
            if (mode == 1)
            {
                // A chosen diagonal must not cross an arc segment away from its ends, and its
                // midpoint must not be outside. Otherwise the other diagonal is tried, and if that
                // fails too, mode becomes 0. On every path, ln_dop ends up holding the diagonal
                // that matches the final mode.
                ln_dop = Line.CreateBound(pt1, pt0);
                bb_ln_pt1 = GetMidPoint(pt0, pt1);
                if (IntersecWithArc(ln_dop, lines, pt1, pt0) == true || CheckToInside(lines, bb_ln_pt1) == 0)
                {
                    ln_dop = Line.CreateBound(pt3, pt2);
                    if (IntersecWithArc(ln_dop, lines, pt2, pt3))
                        mode = 0;
                    else
                    {
                        bb_ln_pt1 = GetMidPoint(pt2, pt3);
                        if (CheckToInside(lines, bb_ln_pt1) != 0)
                            mode = 2;
                        else
                            mode = 0;
                    }
                }

            }
            else
            {
                ln_dop = Line.CreateBound(pt3, pt2);
                bb_ln_pt1 = GetMidPoint(pt2, pt3);
                if (IntersecWithArc(ln_dop, lines, pt2, pt3) == true || CheckToInside(lines, bb_ln_pt1) == 0)
                {
                    ln_dop = Line.CreateBound(pt1, pt0);
                    if (IntersecWithArc(ln_dop, lines, pt1, pt0))
                        mode = 0;
                    else
                    {
                        bb_ln_pt1 = GetMidPoint(pt0, pt1);
                        if (CheckToInside(lines, bb_ln_pt1) != 0)
                            mode = 1;
                        else
                            mode = 0;
                    }
                }
            }

            // Mode 1 stores triangle 0-1 closed by pt1→pt0 and triangle 2-3 closed by pt0→pt1. The
            // inserts at position 0 put segment 2 before segment 3.
            if (mode == 1)
            {
                DrawSeparetLine(ln_dop);

                List<WCurve> trigpl = new List<WCurve>(3);
                trigpl.Add(lines[0]);
                trigpl.Add(lines[1]);
                trigpl.Add(new WCurve(ln_dop, curve_type.line));

                XYZ center_pt = GetCenterPoint(trigpl);
                if (!InsertTable(center_pt, trigpl, culculate_mode.trig)) return false;

                trigpl.Clear();

                ln_dop = Line.CreateBound(pt0, pt1);

                trigpl.Insert(0, lines[3]);
                trigpl.Insert(0, lines[2]);
                trigpl.Add(new WCurve(ln_dop, curve_type.line));

                center_pt = GetCenterPoint(trigpl);
                InsertTable(center_pt, trigpl, culculate_mode.trig);
            }
            else if (mode == 2)
            {
                List<WCurve> trigpl = new List<WCurve>(3);
                trigpl.Add(lines[1]);
                trigpl.Add(lines[2]);
                trigpl.Add(new WCurve(ln_dop, curve_type.line));

                XYZ center_pt = GetCenterPoint(trigpl);
                if (!InsertTable(center_pt, trigpl, culculate_mode.trig)) return false;

                DrawSeparetLine(ln_dop);
                trigpl.Clear();

                ln_dop = Line.CreateBound(pt2, pt3);
                trigpl.Add(new WCurve(ln_dop, curve_type.line));
                trigpl.Add(lines[3]);
                trigpl.Add(lines[0]);

                center_pt = GetCenterPoint(trigpl);
                InsertTable(center_pt, trigpl, culculate_mode.trig);
            }
            else
            {
                XYZ center_pt = CenterPointUnknownForm(lines, bbox);
                if (!InsertTable(center_pt, lines, culculate_mode.unknown)) return false;
            }
            return true;
        }

        /// <summary>
        /// проверка - существует ли среди линий линия с такими же точками
        /// </summary>
        /// <param name="lines">массив линий</param>
        /// <param name="pt1">1я точка</param>
        /// <param name="pt2">2я точка</param>
        /// <returns>true = линия существует</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsLineExist(List<WCurve> lines, XYZ pt1, XYZ pt2)
        {
            foreach (WCurve wC in lines)
            {
                XYZ p0 = wC.get_EndPoint(0);
                XYZ p1 = wC.get_EndPoint(1);

                // A match in either direction counts, since the boundary may run either way.
                if (Equal(pt1, p0) && Equal(pt2, p1)) return true;
                if (Equal(pt1, p1) && Equal(pt2, p0)) return true;
            }

            return false;
        }

        /// <summary>
        /// подсчет точки центра 
        /// </summary>
        /// <param name="trigpl"> полилинии </param>
        /// <returns> точка центра </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ GetCenterPoint(List<WCurve> trigpl)
        {
            XYZ pt0;
            XYZ pt1;
            XYZ pt2;
            // Only the first three curves are used. Lines give their endpoint midpoint and arcs
            // give the point that GetPointOnArc returns for 0.5.
            if (trigpl[0].cr_tp == curve_type.line)
                pt0 = GetMidPoint(trigpl[0].crv);
            else
                pt0 = GetPointOnArc((Arc)trigpl[0].crv, trigpl[0].crv.GetEndPoint(0), trigpl[0].crv.GetEndPoint(1), 0.5);

            if (trigpl[1].cr_tp == curve_type.line)
                pt1 = GetMidPoint(trigpl[1].crv);
            else
                pt1 = GetPointOnArc((Arc)trigpl[1].crv, trigpl[1].crv.GetEndPoint(0), trigpl[1].crv.GetEndPoint(1), 0.5);

            if (trigpl[2].cr_tp == curve_type.line)
                pt2 = GetMidPoint(trigpl[2].crv);
            else
                pt2 = GetPointOnArc((Arc)trigpl[2].crv, trigpl[2].crv.GetEndPoint(0), trigpl[2].crv.GetEndPoint(1), 0.5);

            // For a straight-edged triangle, the average of its edge midpoints equals its
            // centroid. For example, vertices (0,0), (6,0) and (0,3) give midpoints (3,0), (3,1.5)
            // and (0,1.5), whose average is (2,1). Z is taken from the first midpoint.
            return new XYZ((pt0.X + pt1.X + pt2.X) / 3.0, (pt0.Y + pt1.Y + pt2.Y) / 3.0, pt0.Z);
        }

        /// <summary>
        /// вычисление точки посеридне линии
        /// </summary>
        /// <param name="crv"> линия </param>
        /// <returns> точка посредине линии </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private XYZ GetMidPoint(Curve crv)
        {
            // Only the endpoints are averaged, so for an arc this gives the chord midpoint, not a
            // point on the arc. For example, (0,0,0) to (4,2,0) gives (2,1,0).
            double x = crv.GetEndPoint(0).X;
            double x1 = crv.GetEndPoint(1).X;

            double y = crv.GetEndPoint(0).Y;
            double y1 = crv.GetEndPoint(1).Y;

            double z = crv.GetEndPoint(0).Z;
            double z1 = crv.GetEndPoint(1).Z;

            x += (x1 - x) / 2.0;
            y += (y1 - y) / 2.0;
            z += (z1 - z) / 2.0;

            return new XYZ(x, y, z);
        }

        /// <summary>
        /// проверка на пересечение с кривыми 
        /// </summary>
        /// <param name="ln"> линия </param>
        /// <param name="lines"> массив линий </param>
        /// <param name="pt1"> 1я точка </param>
        /// <param name="pt2"> 2я точка </param>
        /// <returns> результат проверки </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IntersecWithArc(Line ln, List<WCurve> lines, XYZ pt1, XYZ pt2)
        {
            bool intrs = false;

            for (int i = 0; i < lines.Count; i++)
            {
                // Straight segments are skipped, so only crossings with arcs are reported, and
                // contact at pt1 or pt2 is ignored.
                if (lines[i].cr_tp != curve_type.line)
                {
                    IntersectionResultArray intObj = null;
                    lines[i].crv.Intersect(ln, out intObj);
                    if (intObj != null)
                    {
                        foreach (IntersectionResult int_pt in intObj)
                        {
                            if (!Equal(int_pt.XYZPoint, pt1) && !Equal(int_pt.XYZPoint, pt2))
                                intrs = true;
                        }
                    }

                    if (intrs) break;
                }
            }

            if (intrs) return true;

            return false;
        }

        /// <summary>
        /// добавление помещения Revit
        /// </summary>
        /// <returns> Id помещения</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReplaceArea()
        {
            // The area is placed at the X and Y of room_ins_pt in the active view cast to a plan
            // view. Number and two named parameters are then filled, and a parameter missing on
            // the element is skipped.
            UV uv_roomPos = new UV(room_ins_pt.X, room_ins_pt.Y);
            ViewPlan viewPlan = acView as ViewPlan;
            Area area = m_createDoc.NewArea(viewPlan, uv_roomPos);
            area.Number = roomNumber;
            Parameter param = area.LookupParameter(StringConstants.ElementAreaRoomCode);
            if (param != null)
                param.Set(iCode);

            param = area.LookupParameter(StringConstants.ElementAreaRoomType);
            if (param != null)
                param.Set(roomName);

            return area.UniqueId.ToString();
        }

        /// <summary>
        /// добавление помещения Revit
        /// </summary>
        /// <returns> Id помещения</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReplaceRoom()
        {
            UV uv_roomPos = new UV(room_ins_pt.X, room_ins_pt.Y);
            // The room is placed at the X and Y of room_ins_pt on the active view's level, with
            // the same number and parameters as the area path.
            Room room = m_createDoc.NewRoom(acView.GenLevel, uv_roomPos);
            room.Number = roomNumber;

            Parameter param = room.LookupParameter(StringConstants.ElementAreaRoomCode);
            if (param != null)
                param.Set(iCode);

            param = room.LookupParameter(StringConstants.ElementAreaRoomType);
            if (param != null)
                param.Set(roomName);

            return room.UniqueId.ToString();
        }

        /// <summary>
        /// сбор группы из линий
        /// </summary>
        /// <param name="num_room"> номер группы</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void MakeGrop(ref string num_room)
        {
            // The document is regenerated before the detail lines collected in group_det are
            // grouped. The group type is then named with the fixed prefix followed by num_room.
            m_document.Regenerate();

            GroupType group1 = m_createDoc.NewGroup(group_det).GroupType;
            group1.Name = StringConstants.areaGroupPartName + num_room;
        }
    }
}
