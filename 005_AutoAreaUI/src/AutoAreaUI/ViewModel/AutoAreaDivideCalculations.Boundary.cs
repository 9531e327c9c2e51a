/*
 * Turns a Revit room or area into a single closed contour and hands it to one of two area
 * calculations. CalculateArea reads the element's code, type and insertion point into shared
 * fields and fetches the boundary loops. It then calls GetCurvesFromBoundary, which merges runs of
 * arcs on one circle into single arcs, splits merged arcs of 150 degrees or more in two, and draws
 * every raw segment as a detail line. The one surviving loop becomes a list of WCurve items, each
 * arc tagged by BodyArcIn through the CheckToInside point test, before CalculateAreaByDivide or
 * CalculateAreaByComputer runs and the element is deleted.
 */
#region Namespaces
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using CommonRevit.MathCalculations;
using CommonRevit.RevitAccess;
using ShareAppData;
#endregion // Namespaces

namespace AutoAreaUI.ViewModel
{
  public partial class AutoAreaDivideCalculations
  {
    /// <summary>
    /// The element is deleted only after CalculateAreaByDivide or CalculateAreaByComputer has run,
    /// and the method then returns that calculation's result. Every earlier exit returns not_allwed
    /// or GetCurvesFromBoundary's result and leaves the element in the document.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    continue_work CalculateArea(SpatialElement encl)
    {
      Parameter prm;
      LocationPoint lp;

      // Each element starts from its own values: one lacking a code or a type must not keep
      // the previous element's.
      roomNumber = encl.Number ?? string.Empty;
      iCode = 0;
      roomName = string.Empty;

      prm = GetRevitData.GetParameter(encl, StringConstants.ElementAreaRoomCode);

      if (prm != null)
      {
        iCode = prm.AsInteger();
      }

      // A missing parameter and a stored value of 0 both end here, since iCode stays 0 in either
      // case.
      if (iCode == 0)
      {
        Message.ShowError("Отсутствует код квартиры." + roomNumber + "Закройте плагин.");
        return continue_work.not_allwed;
      }

      prm = GetRevitData.GetParameter(encl, StringConstants.ElementAreaRoomType);
      if (prm != null)
      {
        roomName = prm.AsString();
      }

      lp = encl.Location as LocationPoint;

      // The element must have a point location. Without one the area is not processed.
      if (lp == null)
      {
        return continue_work.not_allwed;
      }

      // The location point is stored in the field room_ins_pt before any boundary is read.
      room_ins_pt = lp.Point;

      IList<IList<BoundarySegment>> baa;
      List<List<Curve>> res_curves = new List<List<Curve>>();

      // Rooms and areas expose boundary segments through separate types, so the element is tried
      // as a Room first and as an Area second; any other spatial element stops with an error.
      Room r = encl as Room;

      if (r != null)
      {
        baa = r.GetBoundarySegments(new SpatialElementBoundaryOptions());
      }
      else
      {
        Area a = encl as Area;

        if (null == a)
        {
          Message.ShowError("Ошибка при чтении контура комнаты " + roomNumber.ToString() + "Закройте плагин.");
          return continue_work.not_allwed;
        }

        baa = a.GetBoundarySegments(new SpatialElementBoundaryOptions());
      }

      // A failure here (a third loop) is passed straight back to the caller.
      continue_work rez = GetCurvesFromBoundary(baa, res_curves);

      if (rez != continue_work.normal)
      {
        return rez;
      }

      if (res_curves.Count == 0)
      {
        return continue_work.not_allwed;
      }

      // GetCurvesFromBoundary accepts up to two loops, but an element with an inner loop besides
      // its outer one is still rejected here, after its detail lines have already been drawn.
      if (res_curves.Count > 1)
      {
        Message.ShowError("В квартире " + roomNumber.ToString() + " имеется несколько контуров. Комната удалена из процесса расчета.");
        return continue_work.not_allwed;
      }

      List<Curve> res = res_curves[0];

      ConcantinateLines(res);

      List<WCurve> res_w = new List<WCurve>(res.Count);

      if (ConvertCurveToWCurve(res, res_w) == false)
      {
        return continue_work.not_allwed;
      }

      // A contour of fewer than two curves cannot enclose an area.
      if (res_w.Count < 2)
      {
        return continue_work.not_allwed;
      }

      // Only the division path checks closure first; a boundary that is not closed returns here
      // and leaves the element undeleted.
      if (DividePolygonToPrimitives == true)
      {
        if (IsBoundaryClosed(res_w, encl) == false)
        {
          rez = continue_work.not_allwed;
          return rez;
        }

        rez = CalculateAreaByDivide(encl, res_w);
      }
      else
      {
        rez = CalculateAreaByComputer(encl, res_w);
      }

      m_document.Delete(encl.Id);

      return rez;
    }

    /// <summary>
    /// Builds one curve list per boundary loop and inserts each at the front of list_boundares, so
    /// the loops end up in reverse order. Lines pass through unchanged. Consecutive arcs with the
    /// same radius and XY center (within 0.00001) are collected in ArcArr and replaced by one arc
    /// when the run ends. Every original segment is also drawn as a detail line whose id goes into
    /// group_det.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    continue_work GetCurvesFromBoundary(IList<IList<BoundarySegment>> baa, List<List<Curve>> list_boundares)
    {
      int iBounadyNum = 0;
      XYZ ptEnd = null, ptMid = null, ptStr = null, ptCenter = null;

      foreach (IList<BoundarySegment> bounda in baa)
      {
        iBounadyNum++;
        // The first two loops are accepted; a third stops the whole element.
        if (iBounadyNum > 2)
        {
          Message.ShowError("Обнаружено наличие более 1 внутреннего контура в комнате " + roomNumber.ToString() + ". Площадь комнаты не может быть рассчитана.");
          return continue_work.not_allwed;
        }
        List<Curve> lines = new List<Curve>();

        #region 1. Создание линий по контуру помещения

        // dArcRad, ptCenter and dArcLength describe the circle and total length of the run in
        // ArcArr. bCurve2ArcRound records that the loop's first segment was an arc, so a run at
        // the end may need joining to it.
        double dArcRad = 0.0, dArcLength = 0.0;
        bool bInArc = false;
        bool bStartRound = true;
        bool bCurve2ArcRound = false;
        List<Arc> ArcArr = new List<Arc>();

        foreach (BoundarySegment seg in bounda)
        {
          Curve seg_line = seg.GetCurve();
          Arc seg_arc = seg_line as Arc;

          if (bInArc == false)
          {
            if (seg_arc != null)
            {
              if (bStartRound == true)
                bCurve2ArcRound = true;
              dArcRad = seg_arc.Radius;
              ptCenter = seg_arc.Center;
              dArcLength = seg_arc.Length;
              ArcArr.Add(seg_arc);
              bInArc = true;
            }
            else
            {
              lines.Add(seg.GetCurve());
            }
          }
          else
          {
            if (seg_arc == null)
            {
              // A line closes the current arc run. The merged arc is kept whole when its length is
              // under 150·π/180 times its radius (radius 2 gives a limit of about 5.236).
              // Otherwise it is split at ptMid into two arcs, start to ptMid and ptMid to end,
              // each passed through a point halfway along its own part.
              Arc ar = CreateArcFromArry(ArcArr, ref ptMid, ref ptEnd, ref ptStr);

              if (ar.Length < System.Math.PI * 150.0 / 180.0 * ar.Radius)
              {
                lines.Add(ar);
              }
              else
              {
                XYZ mid_pt = GetPointOnArc(ar, ptEnd, ptMid, 0.5);

                Arc ar1 = Arc.Create(ptEnd, ptMid, mid_pt);
                lines.Add(ar1);

                mid_pt = GetPointOnArc(ar, ptMid, ptStr, 0.5);

                ar1 = Arc.Create(ptMid, ptStr, mid_pt);
                lines.Add(ar1);
              }

              ArcArr.Clear();
              bInArc = false;
              lines.Add(seg.GetCurve());
            }
            else
            {
              XYZ cnt = seg_arc.Center;

              double dLength = dArcLength + seg_arc.Length;

              // исключение замкнутой окружности
              bool bDist = (System.Math.Abs(dLength - System.Math.PI * (2.0) * dArcRad) > 0.00001);

              // Example: two quarter arcs of radius 1 give dLength about 3.1416, far from 2π, so
              // the second joins the run; an arc that would bring the run to a full 2π starts a
              // new run instead.
              if (System.Math.Abs(seg_arc.Radius - dArcRad) < 0.00001 && Equal(cnt, ptCenter) && bDist == true)
              {
                ArcArr.Add(seg_arc);
                dArcLength = dLength;
              }
              else
              {
                // A different circle closes the current run the same way a line does, and the new
                // arc opens the next run.
                Arc ar = CreateArcFromArry(ArcArr, ref ptMid, ref ptEnd, ref ptStr);

                if (ar.Length < System.Math.PI * 150.0 / 180.0 * ar.Radius)
                {
                  lines.Add(ar);
                }
                else
                {
                  XYZ mid_pt = GetPointOnArc(ar, ptEnd, ptMid, 0.5);

                  Arc ar1 = Arc.Create(ptEnd, ptMid, mid_pt);
                  lines.Add(ar1);

                  mid_pt = GetPointOnArc(ar, ptMid, ptStr, 0.5);

                  ar1 = Arc.Create(ptMid, ptStr, mid_pt);
                  lines.Add(ar1);
                }

                ArcArr.Clear();
                ArcArr.Add(seg_arc);
                dArcRad = seg_arc.Radius;
                ptCenter = seg_arc.Center;
                dArcLength = seg_arc.Length;
              }
            }
          }
          bStartRound = false;


          // Every segment is drawn, merged or not; the id is kept only when DrawDetailLine returns
          // an element.
          DetailCurve ddl = DrawDetailLine(elBoundaryLineType, seg.GetCurve());

          if (ddl != null)
          {
            group_det.Add(ddl.Id);
          }
        }

        // An arc run still open at the loop's end is closed here.
        if (bInArc == true)
        {
          if (bCurve2ArcRound)
          {
            // The loop began with an arc, so lines[0] holds that first run, or its first half if
            // it was split. If it lies on the same circle as the final run, it is moved to the end
            // of ArcArr so the run crossing the loop's start becomes one arc.
            Arc cur_arc1 = lines[0] as Arc;

            XYZ cnt = cur_arc1.Center;

            double dLength = dArcLength + cur_arc1.Length;

            // исключение замкнутой окружности
            bool bDist1 = (System.Math.Abs(dLength - System.Math.PI * (2.0) * dArcRad) > 0.00001);

            // дуги одной и той же окружности
            if (System.Math.Abs(cur_arc1.Radius - dArcRad) < 0.00001 && Equal(cnt, ptCenter) && bDist1 == true)
            {
              ArcArr.Add(cur_arc1);
              lines.RemoveAt(0);
            }
          }

          Arc cur_arc = CreateArcFromArry(ArcArr, ref ptMid, ref ptEnd, ref ptStr);

          if (cur_arc.Length < System.Math.PI * 150.0 / 180.0 * cur_arc.Radius)
          {
            lines.Add(cur_arc);
          }
          else
          {
            XYZ mid_pt = GetPointOnArc(cur_arc, ptEnd, ptMid, 0.5);

            Arc ar1 = Arc.Create(ptEnd, ptMid, mid_pt);
            lines.Add(ar1);

            mid_pt = GetPointOnArc(cur_arc, ptMid, ptStr, 0.5);

            ar1 = Arc.Create(ptMid, ptStr, mid_pt);
            lines.Add(ar1);

          }
        }

        list_boundares.Insert(0, lines);

        #endregion // Создание линий по контуру помещения

      }
      return continue_work.normal;
    }

    /// <summary>
    /// Сравнение точек
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool Equal(XYZ pt1, XYZ pt2)
    {
      // Only X and Y are compared, each within 0.00001; Z is ignored, so points at different
      // heights over the same plan position count as equal.
      if (System.Math.Abs(pt1.X - pt2.X) > 0.00001)
      {
        return false;
      }

      if (System.Math.Abs(pt1.Y - pt2.Y) > 0.00001)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Вычисление границы окружности, состоящей из массива, отдельных коротких дуг
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected Arc CreateArcFromArry(List<Arc> arc_arr, ref XYZ mid_pt, ref XYZ pt1, ref XYZ pt2)
    {
      // pt1 (the caller's ptEnd) is always the start of the first arc, pt2 the end of the last,
      // and mid_pt a point on the run about halfway along its length.
      pt1 = arc_arr[0].GetEndPoint(0);

      int iCnt = arc_arr.Count;

      // A single arc is returned as it is, with its midpoint taken by GetPointOnArc on its own
      // chord.
      if (iCnt == 1)
      {
        pt2 = arc_arr[0].GetEndPoint(1);
        mid_pt = GetPointOnArc(arc_arr[0], pt1, pt2, 0.50);

        return arc_arr[0];
      }

      pt2 = arc_arr[iCnt - 1].GetEndPoint(1);

      double dLen = 0.0;
      for (int i = 0; i < iCnt; i++)
      {
        dLen += arc_arr[i].Length;
      }

      // Example: arcs of lengths 1, 1 and 2 give a half length of 2; the running sum reaches 2 at
      // the end of the second arc, whose end point becomes mid_pt.
      dLen = dLen / 2.0;

      double dlength = 0.0;

      for (int i = 0; i < iCnt; i++)
      {
        dlength += arc_arr[i].Length;

        if (System.Math.Abs(dlength - dLen) < 0.00001)
        {
          mid_pt = arc_arr[i].GetEndPoint(1);
          return Arc.Create(pt1, pt2, mid_pt);
        }

        // When the half length falls inside arc i, the new arc passes through the end of the first
        // arc, which lies on the same circle. mid_pt is then found on arc i using the whole run's
        // chord pt1–pt2, since the point halfway along the run lies on that arc.
        if (dlength > dLen)
        {
          mid_pt = arc_arr[0].GetEndPoint(1);

          Arc ar1 = Arc.Create(pt1, pt2, mid_pt);

          mid_pt = GetPointOnArc(arc_arr[i], pt1, pt2, 0.5);

          return ar1;
        }
      }

      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    XYZ GetPointOnArc(Arc arc, XYZ st_pt, XYZ end_pt, double koaff)
    {
      // The arc is cut by a line through pt_strn, the point koaff of the way from st_pt to end_pt.
      // The line reaches 2·rad each way along (−sin, cos) of the angle WAngle gives for the two
      // points, which is perpendicular to the direction (cos, sin) of that angle.
      XYZ pt_strn = GetStreachPont(st_pt, end_pt, koaff);

      double rad = arc.Radius;
      double ang = CommonRevit.MathCalculations.RevitMath.WAngle(st_pt, end_pt);

      double strX = pt_strn.X - 2.0 * rad * System.Math.Sin(ang);
      double strY = pt_strn.Y + 2.0 * rad * System.Math.Cos(ang);

      double endX = pt_strn.X + 2.0 * rad * System.Math.Sin(ang);
      double endY = pt_strn.Y - 2.0 * rad * System.Math.Cos(ang);

      XYZ pt_start = new XYZ(strX, strY, st_pt.Z);
      XYZ pt_end = new XYZ(endX, endY, st_pt.Z);

      Line line = Line.CreateBound(pt_end, pt_start);

      IntersectionResultArray ira = null;

      arc.Intersect(line, out ira);

      // 1.0e11 is a starting distance larger than any real one, so the first intersection always
      // replaces it; of several intersections the one nearest pt_strn wins, and with none the
      // result is new XYZ(), the origin.
      double w = 1.0e11;

      XYZ newPt = new XYZ();

      if (ira != null)
      {
        foreach (IntersectionResult ir in ira)
        {
          double a = ir.XYZPoint.DistanceTo(pt_strn);

          if (a < w)
          {
            newPt = ir.XYZPoint;

            w = a;
          }
        }
      }

      return newPt;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    XYZ GetStreachPont(XYZ pt1, XYZ pt2, double koaff)
    {
      double strX = pt1.X;
      double strY = pt1.Y;
      double strZ = pt1.Z;

      double endX = pt2.X;
      double endY = pt2.Y;
      double endZ = pt2.Z;

      // Linear interpolation: koaff 0 gives pt1 and 1 gives pt2; example: (0,0,0) to (10,4,2) with
      // 0.5 gives (5,2,1).
      strX += (endX - strX) * koaff;
      strY += (endY - strY) * koaff;
      strZ += (endZ - strZ) * koaff;

      return new XYZ(strX, strY, strZ);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void ConcantinateLines(List<Curve> lines)
    {
    }

    /// <summary>
    /// Appends one WCurve per curve in order: lines as curve_type.line, arcs as arc_include or
    /// arc_not_include by BodyArcIn. Any other curve kind returns false at once, leaving wcres with
    /// only the curves before it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool ConvertCurveToWCurve(List<Curve> cres, List<WCurve> wcres)
    {
      foreach (Curve crv in cres)
      {
        if ((crv as Line) != null)
        {
          WCurve wc = new WCurve(crv, curve_type.line);
          wcres.Add(wc);
          continue;
        }

        Arc ar = crv as Arc;

        if (ar == null)
        {
          return false;
        }

        curve_type ct;

        if (BodyArcIn(cres, ar))
        {
          ct = curve_type.arc_include;
        }
        else
        {
          ct = curve_type.arc_not_include;
        }

        WCurve wc2 = new WCurve(crv, ct);

        wcres.Add(wc2);
      }

      return true;
    }

    /// <summary>
    /// Tests the side of the arc's bulge: from the arc's midpoint it steps 0.00003 toward the
    /// chord's midpoint outpoit and asks CheckToInside about that point against the whole contour.
    /// Inside or on the boundary gives true, outside false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    bool BodyArcIn(List<Curve> cres, Arc ar)
    {
      XYZ pt1, pt2, midpt = default(XYZ), outpoit = default(XYZ);
      double arcLength = default(double);

      pt1 = ar.GetEndPoint(0);
      pt2 = ar.GetEndPoint(1);

      midpt = GetPointOnArc(ar, pt1, pt2, 0.5);

      outpoit = new XYZ(pt1.X + (pt2.X - pt1.X) / 2.0, pt1.Y + (pt2.Y - pt1.Y) / 2.0, pt1.Z);

      arcLength = midpt.DistanceTo(outpoit);

      // w1 is the fraction of the midpoint-to-chord distance equal to 0.00003; example: a distance
      // of 0.5 gives w1 = 0.00006.
      double w1 = 3.0 * 0.00001 / arcLength;

      // The Y term is written with reversed signs but equals midpt.Y + (outpoit.Y − midpt.Y)·w1,
      // the same form as X.
      XYZ pt_tmp = new XYZ(midpt.X + (outpoit.X - midpt.X) * w1, midpt.Y - (midpt.Y - outpoit.Y) * w1, midpt.Z);

      if (CheckToInside(cres, pt_tmp) == 0)
      {
        return false;
      }

      return true;
    }

    /// <returns>1-inside 0-outside 2-point on bound</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    int CheckToInside(List<Curve> lines, XYZ pt)
    {
      XYZ pt_tmp;

      double Xmax, Xmin, Ymax, Ymin, length, angl;
      int iCurBoundInCnt, inside_outside;

      List<double> bounds_Yc;

      // Only the start point of each curve is used: a match with pt returns 2 at once, and
      // together they give the bounding box whose diagonal sets the half-length of each test line.
      pt_tmp = lines[0].GetEndPoint(0);

      Xmax = pt_tmp.X;
      Xmin = pt_tmp.X;
      Ymax = pt_tmp.Y;
      Ymin = pt_tmp.Y;

      for (int i = 0; i < lines.Count; i++)
      {
        pt_tmp = lines[i].GetEndPoint(0);

        if (Equal(pt_tmp, pt))
        {
          return 2;
        }

        if (Xmax < pt_tmp.X)
        {
          Xmax = pt_tmp.X;
        }

        if (Ymax < pt_tmp.Y)
        {
          Ymax = pt_tmp.Y;
        }

        if (Xmin > pt_tmp.X)
        {
          Xmin = pt_tmp.X;
        }

        if (Ymin > pt_tmp.Y)
        {
          Ymin = pt_tmp.Y;
        }
      }

      pt_tmp = new XYZ(pt.X, Ymin, pt_tmp.Z);

      XYZ pt_tmp2 = new XYZ(pt.X, Ymax, pt.Z);

      bounds_Yc = new List<double>();

      iCurBoundInCnt = 0;

      length = System.Math.Sqrt((Xmax - Xmin) * (Xmax - Xmin) + (Ymax - Ymin) * (Ymax - Ymin));

      // Test lines run through pt at angles from π/10 upward in steps of π/10, below π, reaching
      // one diagonal to either side so each spans the whole box. A return of 2 from
      // GetIntersecions is passed on as on-boundary; no crossings means outside; an even count is
      // accepted, an odd one moves to the next angle.
      for (angl = System.Math.PI / 10.0; angl < System.Math.PI; angl += System.Math.PI / 10.0)
      {
        bounds_Yc.Clear();

        pt_tmp = new XYZ(pt.X + length * System.Math.Cos(angl), pt.Y + length * System.Math.Sin(angl), pt_tmp.Z);
        pt_tmp2 = new XYZ(pt.X - length * System.Math.Cos(angl), pt.Y - length * System.Math.Sin(angl), pt_tmp2.Z);

        if (GetIntersecions(bounds_Yc, pt_tmp, pt_tmp2, lines, pt) == 2)
        {
          return 2;
        }

        iCurBoundInCnt = bounds_Yc.Count;

        if (iCurBoundInCnt == 0)
        {
          return 0;
        }

        int iFloor = (int)System.Math.Floor((iCurBoundInCnt / 2.0));

        if (iCurBoundInCnt == iFloor * 2)
        {
          break;
        }
      }

      // Consecutive values are taken in pairs (0,1), (2,3) and so on, and pt is inside when its Y
      // lies strictly between the two values of a pair. Example: values 1, 3, 5, 7 with pt.Y = 4
      // give outside, with pt.Y = 2 inside. After all odd counts the last value has no partner and
      // is skipped.
      inside_outside = 0;

      for (int w = 0; w < iCurBoundInCnt - 1; w += 2)
      {
        if (pt.Y > bounds_Yc[w] && pt.Y < bounds_Yc[w + 1])
        {
          inside_outside = 1;
          break;
        }
      }


      return inside_outside;
    }
  }
}
