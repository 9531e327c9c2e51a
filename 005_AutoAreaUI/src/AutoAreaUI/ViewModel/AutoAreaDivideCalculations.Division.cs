/*
 * Cuts a closed loop of curves into four-sided pieces and tabulates each piece's area. DivideP
 * walks the loop and merges collinear neighbours. It then either tabulates a final four-sided loop
 * or cuts a four-sided piece off the loop with a new line, and rewrites the list in place.
 * InsertTable routes each piece by mode and by whether it holds only straight lines. Through
 * CheckForm, FormatArc and GetArcArae it turns arcs into chords plus sector and triangle terms,
 * drawing helper lines and text notes into group_det. The loop list is shared state that every cut
 * shrinks, so the loop indices must be re-synchronised after each edit.
 */
using Autodesk.Revit.DB;
using AutoAreaStorage;
using CommonRevit.MathCalculations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace AutoAreaUI.ViewModel
{
    public partial class AutoAreaDivideCalculations
    {
        /// <summary>
        /// Returns 2 when the loop has fewer than four curves, or four curves with no parallel
        /// pair; 0 after tabulating a four-curve loop; -1 if InsertTable reports failure; and 1
        /// after a full pass. Only straight runs of at least three consecutive line curves
        /// (current, next, third, with a fourth index) are examined. Neighbour indices wrap: for
        /// index Count-1 the next is 0. The caller's list is edited in place, so after this returns
        /// it holds whatever part of the loop was not yet cut away.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        int DivideP(List<WCurve> lines, BoundingBoxXYZ bbox)
        {
            // Scratch values are reused across branches: angle1 and angle2 start as the directions
            // of the current and next curve, and the inner branches overwrite them.
            double angle1, angle2;
            XYZ pt_st, pt_end, pt_end_st2, pt_end2;
            // Both iline and the list length change inside the body, so the bound is re-read on
            // every pass and iline is often decremented before continue to re-examine an index.
            for (int iline = 0; iline < lines.Count; iline++)
            {
                // Checked inside the loop because merges and cuts shrink the list; below four
                // curves no quadrilateral can be formed.
                if (lines.Count < 4)
                {
                    return 2;
                }
                pt_st = lines[iline].GetEndPoint(0);
                pt_end = lines[iline].GetEndPoint(1);
                angle1 = RevitMath.WAngle(pt_st, pt_end);
                // Arcs are skipped here, and a non-line neighbour makes the loop jump ahead by one
                // or two positions.
                if (lines[iline].cr_tp == curve_type.line)
                {
                    int num_line2, num_line3, num_line4;
                    // Wraps to the first curve so the closing edge of the loop is paired with the
                    // opening one.
                    if (iline == lines.Count - 1)
                        num_line2 = 0;
                    else
                        num_line2 = iline + 1;

                    if (lines[num_line2].cr_tp == curve_type.line)
                    {
                        num_line3 = num_line2 + 1;
                        // Second wrap: if the next curve is the last one, the third is index 0.
                        if (num_line3 == lines.Count)
                            num_line3 = 0;
                        if (lines[num_line3].cr_tp == curve_type.line)
                        {
                            num_line4 = num_line3 + 1;
                            if (num_line4 == lines.Count)
                                num_line4 = 0;

                            pt_end2 = lines[num_line2].GetEndPoint(1);
                            angle2 = RevitMath.WAngle(pt_end, pt_end2);
                            // The next curve continues in the direction of the current one, e.g.
                            // (0,0)-(2,0) followed by (2,0)-(5,0). They are replaced by one line
                            // (0,0)-(5,0) and the next curve is removed.
                            if (Math.Abs(angle1 - angle2) < 0.00001)
                            {
                                Line line = Line.CreateBound(pt_st, pt_end2);
                                lines.RemoveRange(iline, 1);
                                lines.Insert(iline, new WCurve(line, curve_type.line));
                                lines.RemoveAt(num_line2);

                                // Stepping back makes the loop revisit the merged line, so a run
                                // of several collinear pieces collapses fully.
                                iline--;
                                continue;
                            }
                            else
                            {
                                // With exactly four lines the whole loop is the last piece, so it
                                // is either tabulated as a whole or rejected.
                                if (lines.Count == 4)
                                {
                                    //check for square 
                                    pt_end_st2 = lines[num_line2].GetEndPoint(1);
                                    pt_end2 = lines[num_line3].GetEndPoint(1);
                                    // Direction of the third edge taken end-to-start; a match with
                                    // the first edge's direction means these opposite sides are
                                    // parallel.
                                    angle2 = RevitMath.WAngle(pt_end2, pt_end_st2);
                                    if (Math.Abs(angle1 - angle2) < 0.00001)
                                    {
                                        XYZ center = GetCenterPoint(pt_st, pt_end, pt_end_st2, pt_end2);
                                        bool res1 = InsertTable(center, lines, culculate_mode.rectangle);
                                        if (res1 == false)
                                            return -1;
                                        return 0;
                                    }
                                    // Second test pairs the closing edge (third end back to first
                                    // start) with the second edge reversed, i.e. the other pair of
                                    // opposite sides.
                                    angle1 = RevitMath.WAngle(pt_end2, pt_st);
                                    angle2 = RevitMath.WAngle(pt_end_st2, pt_end);
                                    if (Math.Abs(angle1 - angle2) < 0.00001)
                                    {
                                        XYZ center = GetCenterPoint(pt_st, pt_end, pt_end_st2, pt_end2);
                                        bool res1 = InsertTable(center, lines, culculate_mode.rectangle);
                                        if (res1 == false)
                                            return -1;
                                        return 0;
                                    }

                                    // A four-sided loop with no parallel pair is left undivided.
                                    return 2;
                                }
                            }
                            //Next line
                            pt_st = lines[num_line3].GetEndPoint(1);
                            pt_end = lines[num_line3].GetEndPoint(0);

                            double angle12 = RevitMath.WAngle(pt_st, pt_end);
                            double add_angle = angle2 - angle1;
                            // The turn from the first to the second edge is a right angle; π/2 and
                            // -3π/2 are the same rotation, so both forms of the difference are
                            // accepted.
                            if (Math.Abs(Math.PI / 2 - add_angle) < 0.00001 || Math.Abs(3 * Math.PI / 2 + add_angle) < 0.00001)
                            {
                                // The longer of the two parallel edges is cut: here the first
                                // edge, by projecting the third edge's end onto it.
                                if (lines[iline].crv.Length > lines[num_line3].crv.Length)
                                {
                                    pt_end = lines[num_line3].GetEndPoint(1);
                                    IntersectionResult ir = lines[iline].crv.Project(pt_end);
                                    // A projection at parameter 0 or onto the first edge's end
                                    // leaves nothing to cut, so those cases fall through.
                                    if (ir.Parameter != 0)
                                    {
                                        XYZ pt_end_st = lines[iline].GetEndPoint(1);
                                        pt_st = ir.XYZPoint;
                                        if (!Equal(pt_st, pt_end_st))
                                        {
                                            pt_end_st = lines[num_line4].GetEndPoint(1);
                                            angle1 = RevitMath.WAngle(pt_end, pt_st);
                                            angle2 = RevitMath.WAngle(pt_end, pt_end_st);

                                            // 0.5235987755982988 is π/6 (30°); the cut line from
                                            // the third edge's end must differ in direction from
                                            // the fourth edge by at least this much.
                                            if (Math.Abs(angle1 - angle2) >= 0.5235987755982988)
                                            {
                                                Line line = Line.CreateBound(pt_st, pt_end);

                                                // The cut is kept only if it crosses no other curve
                                                // of the loop and its midpoint tests as inside the
                                                // loop, using the bounding box extents passed in.
                                                if (CheckForIntersection(lines, line, pt_st, pt_end) == false)
                                                {
                                                    pt_end_st = GetMidPoint(pt_st, pt_end);
                                                    if (CheckToInside(lines, pt_end_st, bbox.Max.X, bbox.Max.Y, bbox.Min.X, bbox.Min.Y) != 0)
                                                    {
                                                        pt_end_st = lines[iline].GetEndPoint(1);
                                                        pt_end2 = lines[num_line3].GetEndPoint(0);
                                                        // The piece is the tail of the first edge from the
                                                        // projection to its end, then the second and third
                                                        // edges, then the cut line back to the projection.
                                                        Line arguments = Line.CreateBound(pt_st, pt_end_st);
                                                        List<WCurve> lines1 = new List<WCurve>(4);
                                                        lines1.Add(new WCurve(arguments, curve_type.line));
                                                        lines1.Add(lines[num_line2]);
                                                        lines1.Add(lines[num_line3]);
                                                        lines1.Add(new WCurve(line, curve_type.line));
                                                        bool lines_inside = IsLinesInsidePolygon(lines, lines1);
                                                        // A piece that would enclose other curves of the
                                                        // loop is not cut off.
                                                        if (lines_inside == false)
                                                        {
                                                            // Center uses the four corners: projection, third
                                                            // edge end, first edge end, and third edge start.
                                                            XYZ center = GetCenterPoint(pt_st, pt_end, pt_end_st, pt_end2);

                                                            DrawSeparetLine(line);
                                                            bool res1 = InsertTable(center, lines1, culculate_mode.rectangle);
                                                            // The separator is drawn before InsertTable, so on a
                                                            // false result the line already exists when -1 is
                                                            // returned.
                                                            if (res1 == false)
                                                                return -1;

                                                            //Check for ccorded lines
                                                            pt_end_st = lines[iline].GetEndPoint(0);
                                                            // The remaining head of the first edge, from its
                                                            // start to the projection. Line.CreateBound throws
                                                            // when the points are too close, so a projection
                                                            // onto the start yields null.
                                                            Line lineStAngleIncrement = null;
                                                            try
                                                            {
                                                                lineStAngleIncrement = Line.CreateBound(pt_end_st, pt_st);
                                                            }
                                                            catch
                                                            {
                                                                lineStAngleIncrement = null;
                                                            }
                                                            // With no head left, the cut line may continue the
                                                            // previous edge. If they are collinear, the cut is
                                                            // extended back to the previous start and the
                                                            // previous edge is dropped.
                                                            if (lineStAngleIncrement == null)
                                                            {
                                                                angle1 = RevitMath.WAngle(pt_st, pt_end);
                                                                if (iline > 0)
                                                                {
                                                                    pt_st = lines[iline - 1].GetEndPoint(0);
                                                                    pt_end_st = lines[iline - 1].GetEndPoint(1);
                                                                    angle2 = RevitMath.WAngle(pt_st, pt_end_st);
                                                                    if (Math.Abs(angle1 - angle2) < 0.00001)
                                                                    {
                                                                        line = Line.CreateBound(pt_st, pt_end);

                                                                        lines.RemoveRange(iline - 1, 1);
                                                                        iline--;
                                                                        // Indices that sat after the removed previous edge
                                                                        // shift down by one; wrapped indices 0 and 1 lie
                                                                        // before it and stay put.
                                                                        if (num_line3 != 0 && num_line3 != 1) num_line3--;
                                                                        if (num_line2 != 0) num_line2--;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // At index 0 the previous edge is the last one in
                                                                    // the list, so that one is tested and removed
                                                                    // instead.
                                                                    pt_end = lines[lines.Count - 1].GetEndPoint(0);
                                                                    pt_end_st = lines[lines.Count - 1].GetEndPoint(1);
                                                                    angle2 = RevitMath.WAngle(pt_end, pt_end_st);
                                                                    if (Math.Abs(angle1 - angle2) < 0.00001)
                                                                    {
                                                                        line = Line.CreateBound(pt_end, lines[num_line3].GetEndPoint(1));
                                                                        lines.RemoveRange(lines.Count - 1, 1);
                                                                    }
                                                                }
                                                            }
                                                            // No wrap: the first, second and third edges are
                                                            // consecutive. They are replaced by the head, if
                                                            // any, followed by the cut line at the second edge's
                                                            // index.
                                                            if (num_line3 > 1)
                                                            {
                                                                lines.RemoveRange(iline, 3);
                                                                if (lineStAngleIncrement != null)
                                                                    lines.Insert(iline, new WCurve(lineStAngleIncrement, curve_type.line));
                                                                else { iline--; num_line2--; }

                                                                lines.Insert(num_line2, new WCurve(line, curve_type.line));
                                                            }
                                                            else if (num_line3 == 0)
                                                            {
                                                                lines.RemoveRange(iline, 2);
                                                                if (lineStAngleIncrement != null)
                                                                    lines.Insert(iline, new WCurve(lineStAngleIncrement, curve_type.line));
                                                                else
                                                                {
                                                                    iline--;
                                                                    num_line2--;
                                                                }
                                                                lines.Insert(num_line2, new WCurve(line, curve_type.line));
                                                                lines.RemoveRange(num_line3, 1);
                                                            }
                                                            else if (num_line3 == 1)
                                                            {

                                                                lines.RemoveRange(iline, 1);
                                                                if (lineStAngleIncrement != null)
                                                                    lines.Insert(iline, new WCurve(lineStAngleIncrement, curve_type.line));
                                                                else
                                                                    iline--;
                                                                lines.RemoveRange(0, 2);
                                                                lines.Insert(0, new WCurve(line, curve_type.line));
                                                            }
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }

                                }
                                else if (Math.Abs(angle1 - angle12) <= 0.00001)
                                {
                                    pt_st = lines[iline].GetEndPoint(0);
                                    IntersectionResult ir = lines[num_line3].crv.Project(pt_st);
                                    if (ir.Parameter != 0)
                                    {
                                        pt_end = ir.XYZPoint;
                                        XYZ pt_end_st = lines[num_line3].GetEndPoint(0);
                                        // A projection onto the third edge's start leaves no cut,
                                        // so it is skipped.
                                        if (!Equal(pt_end, pt_end_st))
                                        {
                                            pt_end_st = lines[num_line4].GetEndPoint(1);
                                            angle1 = RevitMath.WAngle(pt_st, pt_end);
                                            angle2 = RevitMath.WAngle(pt_st, pt_end_st);

                                            // Same π/6 minimum angle between the cut and the
                                            // fourth edge's end, here measured from the first
                                            // edge's start.
                                            if (Math.Abs(angle1 - angle2) >= 0.5235987755982988)
                                            {
                                                Line el = Line.CreateBound(pt_st, pt_end);

                                                if (CheckForIntersection(lines, el, pt_end, pt_st) == false)
                                                {
                                                    pt_end_st = GetMidPoint(pt_end, pt_st);
                                                    if (CheckToInside(lines, pt_end_st, bbox.Max.X, bbox.Max.Y, bbox.Min.X, bbox.Min.Y) != 0)
                                                    {
                                                        pt_end_st = lines[iline].GetEndPoint(1);
                                                        XYZ pt_end_st1 = lines[num_line3].GetEndPoint(0);
                                                        // The piece keeps the whole first and second edges
                                                        // and only the part of the third edge from its start
                                                        // to the projection.
                                                        Line el2 = Line.CreateBound(pt_end_st1, pt_end);
                                                        List<WCurve> lines1 = new List<WCurve>(4);
                                                        lines1.Add(lines[iline]);
                                                        lines1.Add(lines[num_line2]);
                                                        lines1.Add(new WCurve(el2, curve_type.line));
                                                        lines1.Add(new WCurve(el, curve_type.line));

                                                        bool lines_inside = IsLinesInsidePolygon(lines, lines1);
                                                        if (lines_inside == false)
                                                        {
                                                            // Corners passed are projection, first start, first
                                                            // end and third start.
                                                            XYZ center = GetCenterPoint(pt_end, pt_st, pt_end_st, pt_end_st1);

                                                            DrawSeparetLine(el);
                                                            bool res1 = InsertTable(center, lines1, culculate_mode.rectangle);
                                                            if (res1 == false)
                                                                return -1;

                                                            //Check for ccorded lines
                                                            pt_end_st = lines[num_line3].GetEndPoint(1);
                                                            // The leftover of the third edge runs from the
                                                            // projection to its end; null if they coincide.
                                                            Line lineStAngleIncrement = null;
                                                            try
                                                            {
                                                                lineStAngleIncrement = Line.CreateBound(pt_end, pt_end_st);
                                                            }
                                                            catch
                                                            {
                                                                lineStAngleIncrement = null;
                                                            }
                                                            // Unlike the other branch, the collinear test with
                                                            // the previous edge runs whether or not a leftover
                                                            // exists.
                                                            angle1 = RevitMath.WAngle(pt_st, pt_end);
                                                            if (iline > 0)
                                                            {
                                                                pt_st = lines[iline - 1].GetEndPoint(0);
                                                                pt_end_st = lines[iline - 1].GetEndPoint(1);
                                                                angle2 = RevitMath.WAngle(pt_st, pt_end_st);
                                                                if (Math.Abs(angle1 - angle2) < 0.00001)
                                                                {
                                                                    el = Line.CreateBound(pt_st, pt_end);

                                                                    lines.RemoveRange(iline - 1, 1);
                                                                    iline--;
                                                                    if (num_line3 != 0 && num_line3 != 1) num_line3--;
                                                                    if (num_line2 != 0) num_line2--;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                pt_st = lines[lines.Count - 1].GetEndPoint(0);
                                                                pt_end_st = lines[lines.Count - 1].GetEndPoint(1);
                                                                angle2 = RevitMath.WAngle(pt_st, pt_end_st);
                                                                if (Math.Abs(angle1 - angle2) < 0.00001)
                                                                {
                                                                    el = Line.CreateBound(pt_st, pt_end);
                                                                    lines.RemoveRange(lines.Count - 1, 1);
                                                                }
                                                            }

                                                            // Consecutive case: the three edges become the cut
                                                            // line at iline, followed by the leftover, if any,
                                                            // at the second edge's index.
                                                            if (num_line3 > 1)
                                                            {
                                                                lines.RemoveRange(iline, 3);
                                                                lines.Insert(iline, new WCurve(el, curve_type.line));
                                                                if (lineStAngleIncrement != null)
                                                                    lines.Insert(num_line2, new WCurve(lineStAngleIncrement, curve_type.line));

                                                            }
                                                            else if (num_line3 == 0)
                                                            {
                                                                lines.RemoveRange(iline, 2);
                                                                lines.Insert(iline, new WCurve(el, curve_type.line));
                                                                if (lineStAngleIncrement != null)
                                                                    lines.Insert(num_line2, new WCurve(lineStAngleIncrement, curve_type.line));
                                                                // Third edge wrapped to index 0, so its old entry is
                                                                // removed from the front after the inserts.
                                                                lines.RemoveRange(num_line3, 1);
                                                            }
                                                            else if (num_line3 == 1)
                                                            {
                                                                lines.RemoveRange(iline, 1);
                                                                lines.Insert(iline, new WCurve(el, curve_type.line));
                                                                if (lineStAngleIncrement != null)
                                                                    lines.Insert(num_line2, new WCurve(lineStAngleIncrement, curve_type.line));
                                                                // First edge was last; the old second and third
                                                                // edges at indices 0 and 1 are removed after the
                                                                // inserts.
                                                                lines.RemoveRange(num_line3, 2);
                                                            }
                                                            // Re-examines the cut line's position on the next
                                                            // pass.
                                                            iline--;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (Math.Abs(angle1 - angle12) < 0.00001)
                            {
                                pt_end = lines[num_line4].GetEndPoint(1);
                                pt_end_st2 = lines[iline].GetEndPoint(0);
                                angle1 = RevitMath.WAngle(pt_st, pt_end);
                                angle12 = RevitMath.WAngle(pt_st, pt_end_st2);
                                // More than π/6 apart hands the cut to MakeTrapecia, which
                                // receives the loop indices by reference and may change them.
                                if (Math.Abs(angle1 - angle12) > 0.5235987755982988)
                                    MakeTrapecia(lines, ref iline, ref num_line2, ref num_line3);
                            }
                        }
                        else
                            iline += 2;
                    }
                    else
                        iline++;
                }
            }
            // The loop finished without reducing the shape to one final tabulated piece.
            return 1;
        }

        /// <summary>
        /// Averages X and Y of the four corners and keeps pt1's Z, e.g. (0,0), (4,0), (4,2), (0,2)
        /// give (2,1).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        XYZ GetCenterPoint(XYZ pt1, XYZ pt2, XYZ pt3, XYZ pt4)
        {
            XYZ res = new XYZ(
                (pt1.X + pt2.X + pt3.X + pt4.X) / 4.0,
                (pt1.Y + pt2.Y + pt3.Y + pt4.Y) / 4.0,
                pt1.Z);
            return res;
        }


        /// <summary>
        /// Returns true on every path; room_pt is passed by reference to the format helpers, so
        /// they may move the label point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InsertTable(XYZ room_pt, List<WCurve> form, culculate_mode mode)
        {
            double arc_area = 0;
            string sformula = "";
            // CheckForm runs first in each mode, so any arcs in form are already replaced by
            // chords before formatting.
            if (mode == culculate_mode.trig)
            {
                if (CheckForm(form, ref arc_area, ref sformula))
                    FormatTrigs(form, ref room_pt);
                else
                    FormatNoForm(form, ref room_pt, ref arc_area, ref sformula);
            }
            else if (mode == culculate_mode.rectangle)
            {
                // Lines only: try the rectangle layout first; a false result falls back to the
                // trapezoid layout.
                if (CheckForm(form, ref arc_area, ref sformula))
                {
                    if (FormatRectangle(form, ref room_pt) == false)
                    {
                        //format trapecia
                        FormatTrapecia(form, ref room_pt);
                    }
                }
                else
                    FormatNoForm(form, ref room_pt, ref arc_area, ref sformula);
            }
            else
            {
                // Any other mode always uses the free-form layout, with arc terms still collected.
                CheckForm(form, ref arc_area, ref sformula);
                FormatNoForm(form, ref room_pt, ref arc_area, ref sformula);
            }
            return true;
        }

        /// <summary>
        /// Returns true only if no curve in form is an arc. For every arc it adds the arc's area
        /// term and formula text via FormatArc, then swaps the curve for its chord.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool CheckForm(List<WCurve> form, ref double arc_area, ref string sformula)
        {
            bool lines_only = true;
            for (int i = 0; i < form.Count; i++)
            {
                if (form[i].cr_tp != curve_type.line)
                {
                    XYZ pt_st = form[i].GetEndPoint(0);
                    XYZ pt_end = form[i].GetEndPoint(1);

                    Line dashline = Line.CreateBound(pt_st, pt_end);
                    // Non-line curves are assumed to be Arc instances; the sweep tests below read
                    // Length and Radius from the cast.
                    Arc arc = form[i].crv as Arc;

                    // вариант формата самой дуги
                    int arc_form = 1;
                    // Arc length / radius is the sweep angle: π marks a half circle (form 2); a
                    // sweep below π is treated as form 0, anything else as form 1.
                    if (Math.Abs(arc.Length / arc.Radius - Math.PI) < 0.00001)
                        arc_form = 2;
                    else if (arc.Length / arc.Radius < Math.PI)
                        arc_form = 0;

                    // arc_include marks arcs whose area is added; any other non-line type is
                    // subtracted.
                    bool arc_include = form[i].cr_tp == curve_type.arc_include;
                    FormatArc(arc, dashline, ref arc_area, ref sformula, pt_st, pt_end, arc_include, arc_form);
                    lines_only = false;

                    // Assigning through form[i] compiles only because WCurve is a reference type.
                    // The chord therefore also replaces the arc in any other list sharing this
                    // object, while cr_tp keeps its arc value.
                    form[i].crv = dashline;
                }
            }
            return lines_only;
        }

        /// <summary>
        /// Accumulates one arc into the running totals: the area is added or subtracted by
        /// include_arc, and the matching resource text plus the term's formula is appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void FormatArc(Arc arc, Curve line, ref double arc_area, ref string sformula, XYZ st_pt, XYZ end_pt, bool include_arc, int arc_form)
        {
            string s = "";
            double area = 0;
            // Form 0 (sweep under π) asks GetArcArae to subtract the triangle, form 1 to add it,
            // and form 2 uses the half-circle formula.
            if (arc_form == 0)
                area = GetArcArae(arc, line, ref s, ref st_pt, ref end_pt, include_arc, true);
            else if (arc_form == 1)
                area = GetArcArae(arc, line, ref s, ref st_pt, ref end_pt, include_arc, false);
            else
                area = GetHalfCircleArea(arc, ref s);

            // The resource string paired with adding here is the same one GetArcArae uses to join
            // an added term; the subtraction one also matches.
            if (include_arc)
            {
                arc_area += area;
                sformula += AppResources.CryptoFactory.Xkqp1CKB3(2550);
            }
            else
            {
                arc_area -= area;
                sformula += AppResources.CryptoFactory.Xkqp1CKB3(2560);
            }
            sformula += s;
        }

        /// <summary>
        /// Area between the arc and its chord, built as a sector (angle·r²/2) plus or minus the
        /// triangle of center and chord. It also draws the radii, the chord and the height line,
        /// and labels them with text notes collected in group_det. All values are first passed
        /// through ConvertAndRoundUnits, so the area is in those converted, rounded units.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetArcArae(Arc arc, Curve crv, ref string sformula, ref XYZ st_pt, ref XYZ end_pt, bool include_arc, bool subst_trig)
        {
            double area;
            XYZ center;
            XYZ new_end_pt;
            Line line_sector;
            DetailCurve dim_line;
            TextNote t;
            double arc_area, length;
            string s;

            double angle;
            XYZ vector;
            XYZ new_pt_line;
            center = arc.Center;
            // A point derived from the chord ends with factor 0.5; the line from the center to it
            // is the triangle's height.
            new_end_pt = GetStreachPont(st_pt, end_pt, 0.5);

            // Both radii are drawn; a null from DrawDetailLine is skipped, but text notes are
            // always added.
            line_sector = Line.CreateBound(center, st_pt);
            dim_line = DrawDetailLine(elDimLineType, line_sector);
            if (dim_line != null)
                group_det.Add(dim_line.Id);
            line_sector = Line.CreateBound(center, end_pt);
            dim_line = DrawDetailLine(elDimLineType, line_sector);
            if (dim_line != null)
                group_det.Add(dim_line.Id);

            new_pt_line = GetMidPoint(center, new_end_pt);
            vector = new_end_pt - center;
            line_sector = Line.CreateBound(center, new_end_pt);
            dim_line = DrawDetailLine(elDimLineType, line_sector);
            if (dim_line != null)
                group_det.Add(dim_line.Id);
            // The height length is labeled at the midpoint of the center-to-point line, offset
            // along that line's direction.
            length = line_sector.Length;
            length = ConvertAndRoundUnits(length);
            t = CreateTextNode(length.ToString(), new_pt_line, new_pt_line + vector);
            if (m_text_type != null)
                t.TextNoteType = m_text_type;
            group_det.Add(t.Id);

            new_pt_line = GetMidPoint(end_pt, new_end_pt);
            vector = new_end_pt - end_pt;
            // The rounded height is kept in area before length is reused for the chord.
            area = length;
            length = crv.Length;
            length = ConvertAndRoundUnits(length);
            dim_line = DrawDetailLine(elDimLineType, crv);
            if (dim_line != null)
                group_det.Add(dim_line.Id);
            t = CreateTextNode(length.ToString(), new_pt_line, new_pt_line + vector);
            if (m_text_type != null)
                t.TextNoteType = m_text_type;
            group_det.Add(t.Id);
            // s is the triangle term's text; it carries the chord length, with the other factors
            // in the resource strings around it.
            s = AppResources.CryptoFactory.Xkqp1CKB3(2570) + length.ToString() + AppResources.CryptoFactory.Xkqp1CKB3(2580);
            // Triangle area = height × chord / 2, e.g. height 1 and chord 4 give 2.
            area = area * length / 2;

            // The angle is measured in opposite point order for included and excluded arcs.
            if (include_arc)
            {
                angle = WAngle3points(end_pt, center, st_pt);
            }
            else
            {
                angle = WAngle3points(st_pt, center, end_pt);
            }
            // Rounded to the display precision so the formula text and the computed area use the
            // same angle.
            angle = Math.Round(angle, curr_units.iRoundAngle);

            length = arc.Radius;
            length = ConvertAndRoundUnits(length);
            new_pt_line = GetMidPoint(center, end_pt);
            vector = center - end_pt;
            t = CreateTextNode(length.ToString(), new_pt_line, new_pt_line + vector);
            if (m_text_type != null)
                t.TextNoteType = m_text_type;
            group_det.Add(t.Id);

            // Sector area angle·r²/2 with the rounded radius, e.g. angle 1.0 and radius 2 give 2.
            arc_area = angle * length * length / 2;
            sformula = AppResources.CryptoFactory.Xkqp1CKB3(2592) + angle.ToString(curr_units.sRoundAngle) + AppResources.CryptoFactory.Xkqp1CKB3(2570) + length.ToString(curr_units.sRoundLength) + AppResources.CryptoFactory.Xkqp1CKB3(2570) + length.ToString(curr_units.sRoundLength) + AppResources.CryptoFactory.Xkqp1CKB3(2598);

            // A sweep under π leaves the triangle outside the segment, so it is subtracted; a
            // larger sweep adds it.
            if (subst_trig == true)
            {
                arc_area = arc_area - area;
                sformula = sformula + AppResources.CryptoFactory.Xkqp1CKB3(2560) + s + AppResources.CryptoFactory.Xkqp1CKB3(2398);
            }
            else
            {
                arc_area = arc_area + area;
                sformula = sformula + AppResources.CryptoFactory.Xkqp1CKB3(2550) + s + AppResources.CryptoFactory.Xkqp1CKB3(2398);
            }

            // The ref sformula is overwritten, not appended; FormatArc appends it to the running
            // formula itself.
            return arc_area;
        }
    }
}
