using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonRevit.MathCalculations;
using CommonRevit.RevitAccess;

namespace AutoAreaUI.ViewModel {
    public partial class AutoAreaDivideCalculations {

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected Autodesk.Revit.DB.DetailCurve DrawDetailLine(Autodesk.Revit.DB.Element lineStyle, Autodesk.Revit.DB.Curve ln) {
            DetailCurve dlCurve = null;
            // Lines of 0.1 mm or shorter are not drawn.
            if (UnitUtils.ConvertFromInternalUnits(ln.Length, UnitTypeId.Millimeters) <= 0.1) {
                return null;
            }
            // Create a detail curve in the document using application create object.
            try {
                dlCurve = m_createDoc.NewDetailCurve(acView, ln);
            } catch (Exception) {
                // A failed creation returns null without any message. DrawDetailLineCurve below
                // reports the error instead and does not filter out short lines.
                return dlCurve;
            }
            if (lineStyle == null) {
                return dlCurve;
            }
            dlCurve.LineStyle = lineStyle;
            return dlCurve;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected Autodesk.Revit.DB.DetailCurve DrawDetailLineCurve(Autodesk.Revit.DB.Element lineStyle, Autodesk.Revit.DB.Curve ln) {
            DetailCurve dlCurve = null;
            // Create a detail curve in the document using application create object.
            try {
                dlCurve = m_createDoc.NewDetailCurve(acView, ln);
            } catch (Exception e) {
                Message.ShowError("Problem in DrawDetailLine function:" + e.ToString());
                return dlCurve;
            }
            if (lineStyle == null) {
                return dlCurve;
            }
            dlCurve.LineStyle = lineStyle;
            return dlCurve;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private XYZ GetMidPoint(XYZ pt1, XYZ pt2) {
            double x1 = pt1.X;
            double x2 = pt2.X;
            double y1 = pt1.Y;
            double y2 = pt2.Y;
            double z1 = pt1.Z;
            double z2 = pt2.Z;
            // Each coordinate moves halfway from pt1 toward pt2. For example, X of 1 and 5 gives
            // 3.
            x1 = x1 + (x2 - x1) / 2;
            y1 = y1 + (y2 - y1) / 2;
            z1 = z1 + (z2 - z1) / 2;
            XYZ midPoint = new XYZ(x1, y1, z1);
            return midPoint;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private double WAngle3points(XYZ pt1, XYZ pt2, XYZ pt3) {
            // The result is the angle turned from the ray pt2→pt3 to the ray pt2→pt1, wrapped into
            // [0, 2π). Nearly equal directions return 0.
            double angle1 = RevitMath.WAngle(pt2, pt1);
            double angle2 = RevitMath.WAngle(pt2, pt3);
            double angle;
            if (Math.Abs(angle1 - angle2) < 0.00001) {
                angle = 0;
                return angle;
            }
            if (angle2 > angle1) {
                angle = angle1 - angle2 + 2 * Math.PI;
            } else {
                angle = angle1 - angle2;
            }
            return angle;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private double GetHalfCircleArea(Autodesk.Revit.DB.Arc arc, ref string sformula) {
            XYZ pt1 = arc.GetEndPoint(0);
            XYZ pt2 = arc.GetEndPoint(1);
            // The point at parameter 0.5 is the middle of the arc, where the radius line is drawn
            // and labelled.
            XYZ toPt = GetPointOnArc(arc, pt1, pt2, 0.5);
            XYZ midPoint = arc.Center;
            // Chord of the arc
            Line line = Line.CreateBound(pt1, pt2);
            DetailCurve dC = DrawDetailLine(elDimLineType, line);
            if (dC != null) {
                group_det.Add(dC.Id);
            }
            // Radius from the center to the middle of the arc
            line = Line.CreateBound(midPoint, toPt);
            dC = DrawDetailLine(elDimLineType, line);
            if (dC != null) {
                group_det.Add(dC.Id);
            }
            var m_textCenter = GetMidPoint(midPoint, toPt);
            double arcRadius = line.Length;
            // The radius is converted and rounded before squaring, so the area matches the
            // displayed formula. For example, r=2 gives 2×2×π/2 ≈ 6.283.
            arcRadius = ConvertAndRoundUnits(arcRadius);
            string radius_str = arcRadius.ToString(curr_units.sRoundLength);
            sformula = @"(" + radius_str + " × " + radius_str + " × π) / 2";
            var notePerTrigCenter = CreateTextNode(radius_str, m_textCenter, toPt);
            if (m_text_type != null) {
                notePerTrigCenter.TextNoteType = m_text_type;
            }
            group_det.Add(notePerTrigCenter.Id);
            return arcRadius * arcRadius * Math.PI / 2;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FormatTrigs(List<WCurve> blines, ref XYZ room_pt) {
            var pt1 = blines[0].get_EndPoint(0);
            var pt2 = blines[0].get_EndPoint(1);
            var pt3 = blines[1].get_EndPoint(1);
            var sideAngle = WAngle3points(pt3, pt1, pt2);
            if (Math.Abs(Math.PI / 2 - sideAngle) < 0.00001) {
                // Right angle at pt1: the two sides meeting there (blines[0] and blines[2]) are
                // the legs, so their product over two is the area and no height line is needed.
                // The 0.00001 tolerance absorbs floating error in the angles.
                FormatPerTrig(ref room_pt, ref pt1, ref pt2, ref pt3, blines[0], blines[2]);
                return;
            }
            var angle1 = WAngle3points(pt1, pt2, pt3);
            if (Math.Abs(Math.PI / 2 - angle1) < 0.00001) {
                // The same right-angle check is repeated at pt2 and then at pt3. The points are
                // rotated so the right-angle vertex always comes first, and the two edges touching
                // it are passed as the legs.
                FormatPerTrig(ref room_pt, ref pt2, ref pt3, ref pt1, blines[1], blines[0]);
                return;
            }
            var angle2 = WAngle3points(pt2, pt3, pt1);
            if (Math.Abs(Math.PI / 2 - angle2) < 0.00001) {
                FormatPerTrig(ref room_pt, ref pt3, ref pt1, ref pt2, blines[2], blines[1]);
                return;
            }
            // No right angle: the vertex with the largest angle is used as the apex. The foot of
            // its height then falls inside the opposite side, so the side passed as crv is the
            // base.
            if ((sideAngle > angle1) && (sideAngle > angle2)) {
                FormatNotPerTrig(ref room_pt, ref pt1, ref pt2, ref pt3, blines[1]);
                return;
            }
            if ((angle1 > sideAngle) && (angle1 > angle2)) {
                FormatNotPerTrig(ref room_pt, ref pt2, ref pt3, ref pt1, blines[2]);
                return;
            }
            // Ties fall through to this last branch, so an equilateral triangle is measured from
            // pt3.
            FormatNotPerTrig(ref room_pt, ref pt3, ref pt1, ref pt2, blines[0]);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FormatNotPerTrig(ref XYZ room_pt, ref XYZ pt1, ref XYZ pt2, ref XYZ pt3, WCurve crv) {
            // The apex is projected onto the base curve to get the foot of the height. crv must
            // lie opposite pt1, or the line drawn is not a height.
            XYZ proj_pt = crv.crv.Project(pt1).XYZPoint;
            // Height of the triangle
            Line lnDimLine = Line.CreateBound(pt1, proj_pt);
            DetailCurve dC = DrawDetailLine(elDimLineType, lnDimLine);
            if (dC != null) {
                group_det.Add(dC.Id);
            }
            XYZ midArrowPoint = GetMidPoint(pt1, proj_pt);
            double edge1Length = lnDimLine.Length;
            edge1Length = ConvertAndRoundUnits(edge1Length);
            string edge1sLength = edge1Length.ToString();

            var textNodeEdge1 = CreateTextNode(edge1sLength, midArrowPoint, proj_pt);
            if (m_text_type != null) {
                textNodeEdge1.TextNoteType = m_text_type;
            }
            group_det.Add(textNodeEdge1.Id);

            // Base of the triangle
            midArrowPoint = GetMidPoint(proj_pt, pt3);
            // The area uses the rounded lengths, so it matches the formula text shown, not the
            // exact geometry. For example, a height of 2.004 and a base of 3.006 that round to 2
            // and 3 give an area of 3.
            double height = edge1Length;
            double baseLength = crv.crv.Length;
            baseLength = ConvertAndRoundUnits(baseLength);

            var textNodeBase = CreateTextNode(baseLength.ToString(), midArrowPoint, pt3);
            if (m_text_type != null) {
                textNodeBase.TextNoteType = m_text_type;
            }
            group_det.Add(textNodeBase.Id);

            // The formula text has the form "h × b ×1/2", with tab separators. The same format is
            // used in FormatPerTrig.
            edge1sLength += "\t\u00d7\t" + baseLength.ToString() + "\t\u00d71/2";
            double area = height * baseLength / 2;
            AnnotationSymbol annotation = InsertAnnotationSymbol(room_pt, annot_symbol);
            group_det.Add(annotation.Id);
            SetParametrs(annotation, iCode, edge1sLength, area);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FormatPerTrig(ref XYZ room_pt, ref XYZ pt1, ref XYZ pt2, ref XYZ pt3, WCurve crv1, WCurve crv2) {

            var midArrowPoint = GetMidPoint(pt1, pt2);

            var edge1Length = crv1.crv.Length;
            edge1Length = ConvertAndRoundUnits(edge1Length);
            var edge1sLength = edge1Length.ToString();

            var textNode = CreateTextNode(edge1sLength, midArrowPoint, pt2);

            if ((m_text_type != null)) {
                textNode.TextNoteType = m_text_type;
            }
            group_det.Add(textNode.Id);

            midArrowPoint = GetMidPoint(pt1, pt3);

            var edge2sLength = crv2.crv.Length;
            edge2sLength = ConvertAndRoundUnits(edge2sLength);

            var textNode1 = CreateTextNode(edge2sLength.ToString(), midArrowPoint, pt3);

            if ((m_text_type != null)) {
                textNode1.TextNoteType = m_text_type;
            }
            group_det.Add(textNode1.Id);

            // Formation of the formula for calculating the area of the triangle
            edge1sLength += "\t\u00d7\t" + edge2sLength.ToString() + "\t\u00d71/2";

            // Insert a symbol in the room indicating the area formula
            var area = edge1Length * edge2sLength / 2;
            AnnotationSymbol annotation = InsertAnnotationSymbol(room_pt, annot_symbol);
            group_det.Add(annotation.Id);
            SetParametrs(annotation, iCode, edge1sLength, area);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FormatNoForm(List<WCurve> blines, ref XYZ room_pt, ref double arc_area, ref string arc_formula) {
            var sFormula = "";
            // AreaUnknownForm consumes blines: it replaces edges with diagonals, so the caller's
            // list is changed after this call.
            var area = AreaUnknownForm(blines, ref sFormula);
            area += arc_area;
            sFormula += arc_formula;
            AnnotationSymbol annotation = InsertAnnotationSymbol(room_pt, annot_symbol);
            group_det.Add(annotation.Id);
            // A formula that starts with a joining "+" has four characters stripped from the front
            // and one from the end. This relies on the separator and arc formula layout being
            // exactly these widths.
            if (sFormula[1] == '+') {
                sFormula = sFormula.Remove(0, 4);
                sFormula = sFormula.Remove(sFormula.Length - 1);
            }
            SetParametrs(annotation, iCode, sFormula, area);
        }
        /// <summary>
        /// Calculates the area of a figure of any shape. The figure cannot contain arcs.
        /// </summary>
        /// <param name="polygon">Contour of a figure containing primitives in counterclockwise order.
        /// The contour must not intersect other primitives.
        /// </param>
        /// <param name="formula">A text that describes an area calculation path</param>
        /// <returns>Area calculated</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private double AreaUnknownForm(List<WCurve> polygon, ref string sformula) {

            double area = 0;

            // A contour with three edges is already a triangle and needs no cutting.
            if (polygon.Count == 3) { FormatTrig(polygon, ref sformula, ref area); return area; }

            var pt1 = new XYZ();
            var pt2 = new XYZ();
            Line line2 = null;
            // отрезок, который, начинаясь в одном углу, соединяет два других
            string sformula2 = "";
            double area2 = 0;

            // Cut off triangles until only one triangle is left. A pass that cuts none ends the
            // cutting: no diagonal lies inside, as when the chords of a crescent's arcs cross.
            bool cut = true;
            while (polygon.Count > 3 && cut) {
                int i = 0;
                cut = false;

                // Every pair of neighbouring edges is tried, the last edge with the first too.
                while (i < polygon.Count && polygon.Count > 3) {
                    int next = (i + 1) % polygon.Count;
                    pt1 = polygon[i].get_EndPoint(0);
                    pt2 = polygon[next].get_EndPoint(1);
                    line2 = Line.CreateBound(pt1, pt2);
                    if (!CheckForIntersectionLines(polygon, line2, pt1, pt2)) // Checking for no subsection of the line2 with a polygon
                    {
                        // checking if line 2 is in the polygon
                        var middlept = GetMidPoint(pt1, pt2);
                        if (CheckToInside(polygon, middlept) != 0) // If the line2 is in the polygon
                        {
                            var templist = new List<WCurve>(3); // temporary, remember primitives for analysis
                            templist.Add(polygon[i]);
                            templist.Add(polygon[next]);
                            templist.Add(new WCurve(line2, curve_type.line));
                            FormatTrig(templist, ref sformula2, ref area2); // This function - acts on the edge number i + 1
                            area += area2;
                            // Separators are added only between terms, so a single triangle has no
                            // leading "+".
                            if (sformula != "") { sformula += "	+	"; }
                            sformula += sformula2;
                            polygon[i] = new WCurve(line2, curve_type.line); // line2 takes the place of the two primitives
                            polygon.RemoveAt(next);
                            if (next < i) i--; // the first edge went, so line2 moved down one place
                            cut = true;
                            var dC = DrawDetailLine(elDimLineType, line2); //Draw_line
                            if (dC != null)
                                group_det.Add(dC.Id);
                            // After i-- and the i++ below, the same index is tested again, now
                            // holding the new diagonal.
                            i--; // the new edge may form another triangle, so this position is checked again
                        }
                    }
                    i++;
                }
            }

            // After the loop the count is three unless a pass cut nothing. The last triangle's
            // formula and area are appended last.
            if (polygon.Count == 3)
            {
                // We add the area of the formed triangle to the main area of the whole figure, and the calculation formula
                FormatTrig(polygon, ref sformula2, ref area2);
                area += area2;
                if (sformula != "") { sformula += "	+	"; }
                sformula += sformula2;
            }

            return area;
        }  // returns the area of the building boundaries of which  are polygine (is not arc)

        /// <summary>
        /// Calculates a triangle area, taking the vertex with the largest angle as the apex.
        /// </summary>
        /// <param name="blines">Triangle contour oriented counter-clockwise</param>
        /// <param name="sformula">The formula of the triangle area computation.</param>
        /// <param name="area">The calculated area.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FormatTrig(List<WCurve> blines, ref string sformula, ref double area) {

            var pt1 = blines[0].get_EndPoint(0);
            var pt2 = blines[0].get_EndPoint(1);
            var pt3 = blines[1].get_EndPoint(1);
            var ang1 = WAngle3points(pt3, pt1, pt2);
            var ang2 = WAngle3points(pt1, pt2, pt3);
            var ang3 = WAngle3points(pt2, pt3, pt1);

            // Strict comparisons mean that when the largest angles tie, the last branch with pt3
            // as apex is used.
            if ((ang1 > ang2) && (ang1 > ang3)) {
                CalculateTrig(ref sformula, ref area, pt1, pt2, pt3, blines[1]);
                return;
            }
            if ((ang2 > ang1) && (ang2 > ang3)) {
                CalculateTrig(ref sformula, ref area, pt2, pt3, pt1, blines[2]);
                return;
            }
            CalculateTrig(ref sformula, ref area, pt3, pt1, pt2, blines[0]);
        }
    }
}
