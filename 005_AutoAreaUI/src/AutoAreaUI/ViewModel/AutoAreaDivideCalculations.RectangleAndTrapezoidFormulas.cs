/*
 * Computes areas of simple room contours and annotates them in the view: triangles from a height
 * and a base curve, rectangles from two sides, and trapezoids from two parallel bases and a
 * height. FormatTrapecia classifies a four-sided contour and hands its corners, reordered, to
 * FormatRectTrap or FormatNotRectTrap. FormatRectangle and both trapezoid formatters label rounded
 * lengths with rotated text notes from CreateTextNode, then place annot_symbol at room_pt and pass
 * it the formula text and area through SetParametrs. They share acView, m_text_type,
 * elDimLineType, annot_symbol, iCode and the group_det id list, and because they create document
 * elements they must run inside an open Revit transaction. CheckToInside and
 * CheckForIntersectionLines are geometric tests on the same lists of contour curves.
 */
using Autodesk.Revit.DB;
using CommonRevit.RevitAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonRevit.MathCalculations;

namespace AutoAreaUI.ViewModel
{
    public partial class AutoAreaDivideCalculations
    {
        /// <summary>
        /// Вычисляет площадь
        /// </summary>
        /// <param name="sformula"> Формула</param>
        /// <param name="area"> Площадь</param>
        /// <param name="pt1">Первая точка</param>
        /// <param name="pt2">Вторая точка</param>
        /// <param name="pt3">Третья точка</param>
        private void CalculateTrig(ref string sformula, ref double area, XYZ pt1, XYZ pt2, XYZ pt3, WCurve crv)
        {
            // The closest point on the base curve to pt1 is used as the foot of the triangle's
            // height, and the dimension line runs from pt1 to it.
            XYZ crv_point = crv.crv.Project(pt1).XYZPoint;
            XYZ cur_pnt;
            DetailCurve res = null;
            double len;
            try
            {
                // Line.CreateBound throws when the two points are too close, e.g. when pt1 already
                // lies on the curve; the catch reports the error and the area is still computed.
                Line ln = Line.CreateBound(pt1, crv_point);
                res = DrawDetailLine(elDimLineType, ln);
                if (res != null)
                    group_det.Add(res.Id);
            }
            catch (Exception ex) { Message.ShowError(ex.ToString()); }
            // The height label sits at the middle of the height and is turned along it; the base
            // label below sits between the foot and pt3 and is turned towards pt3.
            cur_pnt = GetMidPoint(pt1, crv_point);
            len = pt1.DistanceTo(crv_point);
            // Lengths are converted and rounded before they are shown and before they enter the
            // area, so the area matches the printed numbers.
            len = ConvertAndRoundUnits(len);
            sformula = len.ToString();
            TextNote note = CreateTextNode(sformula, cur_pnt, crv_point);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }
            group_det.Add(note.Id);
            cur_pnt = GetMidPoint(crv_point, pt3);
            // The area is height times base over two; e.g. a rounded height of 3 and curve length
            // of 4 give sformula "3 (4)" and area 6.
            area = len;
            len = crv.crv.Length;
            len = ConvertAndRoundUnits(len);
            note = CreateTextNode(len.ToString(), cur_pnt, pt3);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }
            group_det.Add(note.Id);
            sformula = sformula + " (" + len.ToString() + ")";
            area = area * len / 2;
        }

        /// <summary>
        /// Проверяет пересекаются ли указанная линия с другими линиями контура
        /// </summary>
        /// <param name="lines">все кривые контура</param>
        /// <param name="crv">линия</param>
        /// <returns></returns>
        private Boolean CheckForIntersectionLines(List<WCurve> lines, Line ln, XYZ pt1, XYZ pt2)
        {
            // Returns true at the first intersection point that differs from both pt1 and pt2, so
            // a segment touching the contour only at its own end points does not count as crossing
            // it; only non-null result arrays are examined.
            for (int i = 0; i < lines.Count; i++)
            {
                IntersectionResultArray res = null;
                //проверяем пересекается ли линия с другими линиями
                lines[i].crv.Intersect(ln, out res);
                if (res != null)
                {
                    foreach (IntersectionResult result in res)
                    {
                        if (!Equal(result.XYZPoint, pt1) && !Equal(result.XYZPoint, pt2))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Определяет положение точки относительно контура: внутри, снаружи или на кривой 
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="pt"></param>
        /// <returns> пересечений нет - 0, внутри - 1, на линии - 2, </returns>
        private int CheckToInside(List<WCurve> lines, XYZ pt)
        {
            // Needs at least one curve; the bounding box starts at the first curve's start point
            // and is widened over the start points of all curves, which are taken as the contour's
            // vertices.
            XYZ wpnt = lines[0].get_EndPoint(0);
            double xmax = wpnt.X;
            double xmin = wpnt.X;
            double ymax = wpnt.Y;
            double ymin = wpnt.Y;
            for (int i = 0; i < lines.Count; i++)
            {
                wpnt = lines[i].get_EndPoint(0);
                // A point equal to any vertex is reported as on the line (2) without further
                // tests.
                if (Equal(wpnt, pt))
                {
                    return 2; //точка на линии
                }
                if (xmax < wpnt.X)
                    xmax = wpnt.X;
                if (ymax < wpnt.Y)
                    ymax = wpnt.Y;
                if (xmin > wpnt.X)
                    xmin = wpnt.X;
                if (ymin > wpnt.Y)
                    ymin = wpnt.Y;
            }
            XYZ pt1 = new XYZ(pt.X, ymin, pt.Z);
            XYZ pt2 = new XYZ(pt.X, ymax, pt.Z);
            List<double> arr_int = new List<double>();
            int count = 0;
            // d is the diagonal of the vertex box, so for any pt inside that box each half of the
            // test segment below reaches beyond the box.
            double d = Math.Sqrt((xmax - xmin) * (xmax - xmin) + (ymax - ymin) * (ymax - ymin));
            // Segments through pt are tried at angles stepping by π/10 and staying below π, each
            // from pt + d·(cos, sin) to pt − d·(cos, sin). The loop stops at the first segment
            // with an even number of intersections; if none has one, the last count is used.
            for (double angle = Math.PI / 10; angle < Math.PI; angle = angle + Math.PI / 10)
            {
                arr_int.Clear();
                pt1 = new XYZ(pt.X + d * Math.Cos(angle), pt.Y + d * Math.Sin(angle), pt.Z);
                pt2 = new XYZ(pt.X - d * Math.Cos(angle), pt.Y - d * Math.Sin(angle), pt.Z);
                // A result of 2 from GetIntersecions means pt lies on a contour curve, and that
                // decides the answer before any parity test.
                if (GetIntersecions(arr_int, pt1, pt2, lines, pt) == 2)
                    return 2; //точка на линии
                count = arr_int.Count;
                // A segment that meets the contour nowhere ends the test at once with 0 (outside).
                if (count == 0)
                    return 0;
                // count / 2 is already integer division, so the comparison holds just for even
                // counts; e.g. 4 gives count1 2 and breaks, while 3 gives count1 1 and moves on to
                // the next angle.
                int count1 = (int)Math.Floor((double)(count / 2));

                if (count == count1 * 2)
                {
                    break;
                }
            }

            int res = 0;
            // arr_int is read in consecutive pairs (0,1), (2,3) and so on, each treated as an
            // interval of Y. pt is inside (1) when its Y lies strictly between the two values of a
            // pair, otherwise the result stays 0; with an odd count the last value is left
            // unpaired.
            for (int i = 0; i < count - 1; i += 2)
            {
                if (pt.Y > arr_int[i] && pt.Y < arr_int[i + 1])
                {
                    res = 1;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Создаетт текстовый нод
        /// </summary>
        /// <param name="content">Содержимое</param>
        /// <param name="insertionPoint">Вставка</param>
        /// <param name="secondPoint">Вторая точка</param>
        /// <returns></returns>
        ///
        private TextNote CreateTextNode(string content, XYZ insertionPoint, XYZ secondPoint)
        {
            TextNote textNode;
            Document doc = acView.Document;
            // The note is created with the document's default text note type; m_text_type, when
            // set, replaces it afterwards.
            ElementId textType = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);
            // The rotation is in radians, so the text runs along the direction from insertionPoint
            // towards secondPoint, e.g. along the side being measured.
            double rotation = GetAngleByTwoPoints(insertionPoint, secondPoint, false);
            TextNoteOptions options = new TextNoteOptions { TypeId = textType, Rotation = rotation };
            textNode = TextNote.Create(doc, acView.Id, insertionPoint, content, options);
            if (m_text_type != null)
            {
                textNode.TextNoteType = m_text_type;
            }
            return textNode;
        }

        /// <summary>
        /// Вычисляет угол по 2 точкам
        /// </summary>
        /// <param name="p1">Точка 1</param>
        /// <param name="p2">Точка 2</param>
        /// <param name="isDegree">Градусы</param>
        /// <returns></returns>
        private double GetAngleByTwoPoints(XYZ p1, XYZ p2, bool isDegree = true)
        {
            double deltaY;
            double deltaX;
            double angle;
            // Atan2 gives the direction of p1→p2 in (−π, π]; e.g. p1 (0,0) and p2 (1,1) give π/4,
            // or 45 when isDegree is true.
            deltaX = p2.X - p1.X;
            deltaY = p2.Y - p1.Y;
            if (isDegree)
                angle = Math.Atan2(deltaY, deltaX) * 180 / Math.PI;
            else
                angle = Math.Atan2(deltaY, deltaX);

            return angle;
        }

        /// <summary>
        /// Отрисовывает элементы - если контур это прямоугольник
        /// </summary>
        /// <param name="blines">все линии контура</param>
        /// <param name="room_pt">Центр контура (для вставки символа)</param>
        /// <returns></returns>
        private bool FormatRectangle(List<WCurve> blines, ref XYZ room_pt)
        {
            // Expects at least three curves chained end to start, so that wpnt0 to wpnt3 are four
            // consecutive corners: the start of the first curve and the ends of the first three.
            XYZ wpnt0 = blines[0].get_EndPoint(0);
            XYZ wpnt1 = blines[0].get_EndPoint(1);
            //проверка на то что контур это прямоугольник
            //первая линия
            XYZ wpnt2 = blines[1].get_EndPoint(1);
            //вторая линия
            XYZ wpnt3 = blines[2].get_EndPoint(1);
            // The three checks pass wpnt0, wpnt1 and wpnt2 each as the middle of three consecutive
            // corners and need each result within 0.00001 of π/2; a quadrilateral with three right
            // corners has a fourth.
            double a1 = WAngle3points(wpnt3, wpnt0, wpnt1);
            if (Math.Abs(Math.PI / 2 - a1) > 0.00001)
            {
                return false;
            }
            a1 = WAngle3points(wpnt0, wpnt1, wpnt2);
            if (Math.Abs(Math.PI / 2 - a1) > 0.00001)
            {
                return false;
            }
            a1 = WAngle3points(wpnt1, wpnt2, wpnt3);
            if (Math.Abs(Math.PI / 2 - a1) > 0.00001)
            {
                return false;
            }

            // The first two sides are labelled and multiplied; e.g. rounded lengths 3 and 4 give
            // sformula "3 (4" and area 12.
            XYZ cur_pnt = GetMidPoint(wpnt0, wpnt1);
            double len = blines[0].crv.Length;
            len = ConvertAndRoundUnits(len);
            string sformula = len.ToString();
            TextNote note = CreateTextNode(sformula, cur_pnt, wpnt1);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }

            group_det.Add(note.Id);
            cur_pnt = GetMidPoint(wpnt1, wpnt2);
            double area = len;
            len = blines[1].crv.Length;
            len = ConvertAndRoundUnits(len);
            note = CreateTextNode(len.ToString(), cur_pnt, wpnt2);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }

            group_det.Add(note.Id);
            sformula = sformula + " (" + len.ToString();
            area = area * len;
            // The symbol is placed at room_pt and receives iCode, the formula text and the area;
            // its id joins the text notes in group_det.
            AnnotationSymbol sb = InsertAnnotationSymbol(room_pt, annot_symbol);
            group_det.Add(sb.Id);
            SetParametrs(sb, iCode, sformula, area);
            return true;
        }


        /// <summary>
        /// Отрисовывам элементы - если контур это трапеция
        /// </summary>
        /// <param name="blines">лнии контура</param>
        /// <param name="room_pt">центр контура для вставки блока</param>
        /// <returns></returns>
        private bool FormatTrapecia(List<WCurve> blines, ref XYZ room_pt)
        {
            // The same four consecutive corners as in FormatRectangle; three curves suffice for
            // the right-angle tests, while the non-right tests below also read blines[1] and
            // blines[3].
            XYZ wpnt0 = blines[0].get_EndPoint(0);
            XYZ wpnt1 = blines[0].get_EndPoint(1);
            XYZ wpnt2 = blines[1].get_EndPoint(1);
            XYZ wpnt3 = blines[2].get_EndPoint(1);
            //проверка на то что контур это прямоугольная трапеция
            double a1 = WAngle3points(wpnt0, wpnt1, wpnt2);
            // Each of the four tests looks for two adjacent right corners and rotates the corners
            // so those two become pt2 and pt3 of FormatRectTrap, which makes pt2–pt3 the height
            // and pt1–pt2 and pt3–pt4 the parallel bases. A rectangle already passes the first
            // test.
            double a2 = WAngle3points(wpnt1, wpnt2, wpnt3);
            if (Math.Abs(Math.PI / 2 - a1) < 0.00001 && Math.Abs(Math.PI / 2 - a2) < 0.00001)
            {
                FormatRectTrap(room_pt, wpnt0, wpnt1, wpnt2, wpnt3);
                return true;
            }
            a1 = WAngle3points(wpnt1, wpnt2, wpnt3);
            a2 = WAngle3points(wpnt2, wpnt3, wpnt0);
            if (Math.Abs(Math.PI / 2 - a1) < 0.00001 && Math.Abs(Math.PI / 2 - a2) < 0.00001)
            {
                FormatRectTrap(room_pt, wpnt1, wpnt2, wpnt3, wpnt0);
                return true;
            }
            a1 = WAngle3points(wpnt2, wpnt3, wpnt0);
            a2 = WAngle3points(wpnt3, wpnt0, wpnt1);
            if (Math.Abs(Math.PI / 2 - a1) < 0.00001 && Math.Abs(Math.PI / 2 - a2) < 0.00001)
            {
                FormatRectTrap(room_pt, wpnt2, wpnt3, wpnt0, wpnt1);
                return true;
            }
            a1 = WAngle3points(wpnt3, wpnt0, wpnt1);
            a2 = WAngle3points(wpnt0, wpnt1, wpnt2);
            if (Math.Abs(Math.PI / 2 - a1) < 0.00001 && Math.Abs(Math.PI / 2 - a2) < 0.00001)
            {
                FormatRectTrap(room_pt, wpnt3, wpnt0, wpnt1, wpnt2);
                return true;
            }

            //проверка на то что контур это НЕ прямоугольная трапеция

            double a3, a4;
            // Without two adjacent right corners, opposite sides are compared by direction:
            // wpnt0→wpnt1 against wpnt3→wpnt2, the second taken backwards because a closed loop
            // walks opposite sides in opposite directions.
            a1 = RevitMath.WAngle(wpnt0, wpnt1);
            a3 = RevitMath.WAngle(wpnt3, wpnt2);
            if (Math.Abs(a1 - a3) < 0.00001)
            {
                // The shorter side becomes pt1–pt2 and the longer pt3–pt4, and the curve on the
                // longer side is passed for dropping the height; blines[2] ends at wpnt3 and
                // blines[0] ends at wpnt1.
                if (wpnt0.DistanceTo(wpnt1) < wpnt2.DistanceTo(wpnt3))
                {
                    FormatNotRectTrap(room_pt, wpnt0, wpnt1, wpnt2, wpnt3, blines[2]);
                }
                else
                {
                    FormatNotRectTrap(room_pt, wpnt2, wpnt3, wpnt0, wpnt1, blines[0]);
                }
                return true;
            }

            // The second pair of opposite sides, wpnt1→wpnt2 against wpnt0→wpnt3, with blines[3]
            // and blines[1] taken as the curves on those sides.
            a2 = RevitMath.WAngle(wpnt1, wpnt2);
            a4 = RevitMath.WAngle(wpnt0, wpnt3);
            if (Math.Abs(a2 - a4) < 0.00001)
            {
                if (wpnt1.DistanceTo(wpnt2) < wpnt0.DistanceTo(wpnt3))
                {
                    FormatNotRectTrap(room_pt, wpnt1, wpnt2, wpnt3, wpnt0, blines[3]);
                }
                else
                {
                    FormatNotRectTrap(room_pt, wpnt3, wpnt0, wpnt1, wpnt2, blines[1]);
                }
                return true;
            }
            // Neither pair of opposite sides is parallel, so the contour is not handled as a
            // trapezoid.
            return false;
        }


        /// <summary>
        /// Рисует контур прямоугольной трапеции без отстпупов
        /// </summary>
        /// <param name="pt1">первая точка</param>
        /// <param name="pt2">вторая точка</param>
        /// <param name="pt3">третая точка</param>
        /// <param name="pt4">твертая точка</param>
        private void FormatRectTrap(XYZ room_pt, XYZ pt1, XYZ pt2, XYZ pt3, XYZ pt4)
        {
            XYZ cur_pnt;
            double d1;
            TextNote note;
            // pt1–pt2 and pt3–pt4 are the parallel bases and pt2–pt3 the side square to both, so
            // the area is the mean of the bases times that side; e.g. rounded 2, 4 and 3 give
            // sformula "(2 + 4 (3" and area 9.
            cur_pnt = GetMidPoint(pt1, pt2);
            d1 = pt1.DistanceTo(pt2);
            string sformula;
            d1 = ConvertAndRoundUnits(d1);
            double area = d1;
            sformula = "(" + d1.ToString();
            note = CreateTextNode(d1.ToString(), cur_pnt, pt2);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }
            group_det.Add(note.Id);
            cur_pnt = GetMidPoint(pt3, pt4);
            d1 = pt3.DistanceTo(pt4);
            d1 = ConvertAndRoundUnits(d1);
            area = (area + d1) / 2;
            sformula = sformula + " + " + d1.ToString() + " (";
            note = CreateTextNode(d1.ToString(), cur_pnt, pt4);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }
            group_det.Add(note.Id);
            cur_pnt = GetMidPoint(pt2, pt3);
            d1 = pt3.DistanceTo(pt2);
            d1 = ConvertAndRoundUnits(d1);
            note = CreateTextNode(d1.ToString(), cur_pnt, pt3);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }
            group_det.Add(note.Id);
            sformula = sformula + d1.ToString();
            area = area * d1;
            AnnotationSymbol sb = InsertAnnotationSymbol(room_pt, annot_symbol);
            group_det.Add(sb.Id);
            SetParametrs(sb, iCode, sformula, area);
        }


        private void FormatNotRectTrap(XYZ room_pt, XYZ pt1, XYZ pt2, XYZ pt3, XYZ pt4, WCurve crv)
        {
            // pt1–pt2 is the shorter base and crv the curve of the longer one. The height is first
            // dropped from pt2; Project returns the closest point on the bounded curve, so a
            // result equal to pt3 or pt4 means the foot did not land inside the base, and pt1 is
            // tried instead.
            XYZ crv_point = crv.crv.Project(pt2).XYZPoint;
            XYZ from_point = pt2;
            if (Equal(crv_point, pt3) || Equal(crv_point, pt4))
            {
                crv_point = crv.crv.Project(pt1).XYZPoint;
                from_point = pt1;
                if (Equal(crv_point, pt3) || Equal(crv_point, pt4))
                {
                    // When both projections end on a base end, crv_point is built from pt2: len1
                    // is side pt2–pt3 times the sine of the corner's difference from π/2, and pt3
                    // is moved that far along the pt3→pt4 direction, forward for an obtuse corner
                    // and backward otherwise. E.g. pt3 (0,0), pt4 (10,0), pt2 (−2,3) with pt1
                    // further along y = 3 in +x: corner ≈ 56.3°, len1 = √13·sin 33.7° = 2,
                    // crv_point (−2,0), straight below pt2.
                    double a1 = WAngle3points(pt1, pt2, pt3);
                    double len1;
                    double x1;
                    double y1;
                    from_point = pt2;
                    if (a1 > Math.PI / 2)
                    {
                        a1 = a1 - Math.PI / 2;
                        len1 = pt2.DistanceTo(pt3) * Math.Sin(a1);
                        a1 = RevitMath.WAngle(pt3, pt4);
                        x1 = len1 * Math.Cos(a1);
                        y1 = len1 * Math.Sin(a1);
                        crv_point = new XYZ(pt3.X + x1, pt3.Y + y1, crv_point.Z);
                    }
                    else
                    {
                        a1 = Math.PI / 2 - a1;
                        len1 = pt2.DistanceTo(pt3) * Math.Sin(a1);
                        a1 = RevitMath.WAngle(pt3, pt4);
                        x1 = len1 * Math.Cos(a1);
                        y1 = len1 * Math.Sin(a1);
                        crv_point = new XYZ(pt3.X - x1, pt3.Y - y1, crv_point.Z);
                    }
                }
            }

            // Labels and area follow the trapezoid rule as in FormatRectTrap, with the height
            // measured from from_point to crv_point; e.g. rounded bases 2 and 4 and height 3 give
            // "(2 + 4 (3" and area 9.
            XYZ cur_pnt = GetMidPoint(pt1, pt2);
            TextNote note;
            double len = pt1.DistanceTo(pt2);
            string sformula;
            len = ConvertAndRoundUnits(len);
            double area = len;
            sformula = len.ToString();
            note = CreateTextNode(sformula, cur_pnt, pt2);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }
            group_det.Add(note.Id);
            sformula = sformula.Insert(0, "(");

            cur_pnt = GetMidPoint(pt3, pt4);
            len = pt3.DistanceTo(pt4);
            len = ConvertAndRoundUnits(len);
            area = (area + len) / 2;
            sformula = sformula + " + " + len.ToString() + " (";
            note = CreateTextNode(len.ToString(), cur_pnt, pt4);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }
            group_det.Add(note.Id);

            cur_pnt = GetMidPoint(from_point, crv_point);
            len = from_point.DistanceTo(crv_point);
            len = ConvertAndRoundUnits(len);
            note = CreateTextNode(len.ToString(), cur_pnt, crv_point);
            if (m_text_type != null)
            {
                note.TextNoteType = m_text_type;
            }
            group_det.Add(note.Id);
            sformula = sformula + len.ToString();
            area = area * len;

            // A detail line of elDimLineType marks the height; its id is kept only when
            // DrawDetailLine returns an element.
            Line ln = Line.CreateBound(from_point, crv_point);
            DetailCurve res = DrawDetailLine(elDimLineType, ln);
            if (res != null)
                group_det.Add(res.Id);

            AnnotationSymbol sb = InsertAnnotationSymbol(room_pt, annot_symbol);
            group_det.Add(sb.Id);
            SetParametrs(sb, iCode, sformula, area);
        }
    }
}
