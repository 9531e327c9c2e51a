using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaUI.View;
using AutoAreaUI.ViewModel;
using IntelliLock.Licensing;
using ShareAppData.NorveVik;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests.AutoAreaUI
{
    /// <summary>
    /// The division (AutoAreaDivideCalculations.Init + RunProcess) stops at hidden names: Init at the label family's
    /// (StringConstants.AutoAreaLabelName), CalculateArea at the room code's (ElementAreaRoomCode). The division behind
    /// them runs on the state Init leaves, through the private steps CalculateArea takes.
    /// </summary>
    [Collection("Licence state")]
    public class DivideTests
    {
        public DivideTests()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };
        }

        private static XYZ M(double x, double y) => new XYZ(x / 0.3048, y / 0.3048, 0);

        private static Curve[] Polygon(params XYZ[] p) => p.Select((a, i) => (Curve)Line.CreateBound(a, p[(i + 1) % p.Length])).ToArray();

        private static object Call(object adc, string method, params object[] args)
        {
            try { return typeof(AutoAreaDivideCalculations).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(adc, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>What Init leaves on an area plan in metres at 0.01: typical floor 1, a label type (without parameters).</summary>
        private static AutoAreaDivideCalculations Divider(out Document doc, out ExternalCommandData command)
        {
            doc = new Document();
            doc.GetUnits().SetFormatOptions(SpecTypeId.Length, new FormatOptions(UnitTypeId.Meters, 0.01));
            doc.ActiveView = new ViewPlan(doc) { Name = "Floor 1", ViewType = ViewType.AreaPlan, GenLevel = new Level(doc) };
            command = new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = new UIDocument(doc) } };
            var adc = new AutoAreaDivideCalculations { polygon_number = 1, DividePolygonToPrimitives = true };
            foreach (var (field, value) in new (string, object)[] { ("m_revit", command), ("m_document", doc), ("acView", doc.ActiveView),
                ("m_createDoc", doc.Create), ("iNumViewCalculations", 1), ("curr_units", new CurrentUnits(doc)), ("annot_symbol", new FamilySymbol(doc) { IsActive = true }) })
                typeof(AutoAreaDivideCalculations).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(adc, value);
            return adc;
        }

        private static Area Room(Document doc, params IList<Curve>[] loops)
        {
            var area = new Area(doc) { Number = "7" };
            foreach (var loop in loops) area.Boundary.Add(loop);
            var points = loops[0].SelectMany(c => new[] { c.GetEndPoint(0), c.Evaluate(0.5, true) }).ToList();
            area.BoundingBox = new BoundingBoxXYZ { Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), 0), Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), 0) };
            return area;
        }

        /// <summary>CalculateArea past its hidden name: the outline, closed, divided in the run's transaction.</summary>
        private static (Document doc, Area area, AutoAreaDivideCalculations adc) Divide(params Curve[] outline)
        {
            var adc = Divider(out Document doc, out _);
            Area area = Room(doc, outline);
            using (var t = new Transaction(doc))
            {
                t.Start();
                var loops = new List<List<Curve>>();
                Call(adc, "GetCurvesFromBoundary", area.GetBoundarySegments(new SpatialElementBoundaryOptions()), loops);
                var curves = new List<WCurve>();
                Call(adc, "ConvertCurveToWCurve", loops.Single(), curves);
                Assert.True((bool)Call(adc, "IsBoundaryClosed", curves, area));
                Assert.Equal("normal", Call(adc, "CalculateAreaByDivide", area, curves).ToString());
            }
            return (doc, area, adc);
        }

        private static List<TextNote> Notes(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(TextNote)).Cast<TextNote>().ToList();

        private static double SquareMetres(Area area) => area.Area * 0.09290304;

        [Fact]
        public void RoomsAreCutIntoLabelledRectanglesTrapezoidsAndTriangles()
        {
            // Each piece gets a label and notes of the lengths its formula takes (the label's parameters have hidden names,
            // StringConstants.ParameterName_*: one without them takes no formula); the pieces' areas make up the room's.
            var rooms = new (XYZ[] outline, string[] notes, int labels, double pieces)[]
            {
                // An L: two rectangles, by their sides.
                (new[] { M(0, 0), M(6, 0), M(6, 2), M(2, 2), M(2, 5), M(0, 5) }, new[] { "4", "2", "2", "5" }, 2, 4 * 2 + 2 * 5),
                // Trapezoids, right or not: the bases, then the height.
                (new[] { M(0, 0), M(5, 0), M(3, 2), M(0, 2) }, new[] { "3", "5", "2" }, 1, (3 + 5) / 2.0 * 2),
                (new[] { M(0, 0), M(6, 0), M(5, 2), M(1, 2) }, new[] { "4", "6", "2" }, 1, (4 + 6) / 2.0 * 2),
                // Triangles: a right one by its legs, others by a height and its base; a pentagon is cut in three.
                (new[] { M(0, 0), M(4, 0), M(0, 3) }, new[] { "4", "3" }, 1, 4 * 3 / 2.0),
                (new[] { M(0, 0), M(4, 0), M(5, 2), M(2, 4), M(-1, 2) }, new[] { "1.79", "4.47", "3.58", "4.47", "1.79", "4.47" }, 3, (1.79 + 3.58 + 1.79) * 4.47 / 2),
            };
            foreach (var room in rooms)
            {
                var (doc, area, adc) = Divide(Polygon(room.outline));
                Assert.Equal(room.notes, Notes(doc).Select(n => n.Text));
                Assert.Equal(room.labels, new FilteredElementCollector(doc).OfClass(typeof(AnnotationSymbol)).Count());
                Assert.Equal(SquareMetres(area), room.pieces, 0.01);

                // What it drew is grouped; the group's name starts with a hidden one (StringConstants.areaGroupPartName).
                var drawn = new FilteredElementCollector(doc).Where(e => e.OwnerViewId == doc.ActiveView.Id).Select(e => e.Id).ToList();
                using (var t = new Transaction(doc))
                {
                    t.Start();
                    Assert.Throws<ArgumentNullException>(() => Call(adc, "MakeGrop", area.UniqueId));
                }
                Assert.Equal(drawn, new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().Single().GetMemberIds());
            }
        }

        [Fact]
        public void ArcSegmentsAreAddedToThePolygonOfTheirChords()
        {
            // A room of 3.59 × 3 whose top is an arc of radius 2.5 sweeping 1.6 radians (its angle is rounded to
            // CurrentUnits.iRoundAngle decimals).
            double half = 2.5 * Math.Sin(0.8), height = 2.5 * Math.Cos(0.8);
            Curve[] outline = Polygon(M(2 - half, 0), M(2 + half, 0), M(2 + half, 3), M(2 - half, 3));
            outline[2] = Arc.Create(M(2 + half, 3), M(2 - half, 3), M(2, 5.5 - height));
            var (doc, area, adc) = Divide(outline);

            // The segment's notes: its triangle's height and chord, its radius, each along its line; then the chords'
            // rectangle, cut in two triangles.
            List<TextNote> notes = Notes(doc);
            Assert.Equal(new[] { "1.74", "3.59", "2.5", "2.3", "4.68", "2.3", "4.68" }, notes.Select(n => n.Text));
            Assert.Equal(new[] { Math.PI / 2, 0, 0.8 - Math.PI / 2 }.Select(r => Math.Round(r, 9)), notes.Take(3).Select(n => Math.Round(n.Rotation, 9)));

            // The label's area: the segment (sector less triangle, 1.6 × 2.5² / 2 − 1.74 × 3.59 / 2) and the chords'
            // triangles; the segment's formula takes hidden words (CryptoFactory 2550–2598), the triangles' are plain.
            var curves = new List<WCurve>();
            Call(adc, "ConvertCurveToWCurve", area.Boundary[0].ToList(), curves);
            object[] segment = { curves, 0.0, "" }, chords = { curves, "" };
            using (var t = new Transaction(doc))
            {
                t.Start();
                Assert.False((bool)Call(adc, "CheckForm", segment));
                Assert.Equal(1.6 * 2.5 * 2.5 / 2 - 1.74 * 3.59 / 2, (double)segment[1], 6);
                Assert.Equal(2 * 2.3 * 4.68 / 2, (double)Call(adc, "AreaUnknownForm", chords), 6);
            }
            Assert.Equal("2.3 (4.68)\t+\t2.3 (4.68)", chords[1]);
            Assert.Equal(SquareMetres(area), (double)segment[1] + 2 * 2.3 * 4.68 / 2, 0.01);

            // A crescent, whose chords cross, gets its label: no triangle is cut, where the cutting used to go on for ever.
            var crescent = Task.Run(() => Divide(Line.CreateBound(M(1, 1), M(0, 1)), Arc.Create(M(0, 1), M(4, 0), M(1.6, -1)), Arc.Create(M(4, 0), M(1, 1), M(2.1, -0.65))));
            Assert.True(crescent.Wait(30000));
            Assert.Single(new FilteredElementCollector(crescent.Result.doc).OfClass(typeof(AnnotationSymbol)));

            // A round room of three arcs of one circle.
            double s = Math.Sqrt(3);
            var round = Divide(Arc.Create(M(2, 0), M(-1, s), M(1, s)), Arc.Create(M(-1, s), M(-1, -s), M(-2, 0)), Arc.Create(M(-1, -s), M(2, 0), M(1, -s)));
            Assert.Single(new FilteredElementCollector(round.doc).OfClass(typeof(AnnotationSymbol)));
        }

        [Fact]
        public void TheRunStopsAtHiddenNamesAndTakesOneClosedOutline()
        {
            var adc = Divider(out Document doc, out ExternalCommandData command);
            Area area = Room(doc, Polygon(M(0, 0), M(4, 0), M(4, 3), M(0, 3)));

            // Init looks the label family up by its hidden name.
            new Family(doc) { Name = "Label" };
            Assert.Throws<ArgumentNullException>(() => new AutoAreaDivideCalculations().Init(command, new DividePolygonsViewModel(null, command, null), null));

            // RunProcess reads the room's code by a hidden name: a room without one can't be told.
            var progress = (ProgressView)FormatterServices.GetUninitializedObject(typeof(ProgressView));
            progress.ViewModel = new ProgressViewModel(progress, command);
            adc.currentRoomAndAreaList = new List<SpatialElement> { area };
            adc.progressDialog = progress;
            Assert.Throws<ArgumentNullException>(adc.RunProcess);

            // An open outline: its message is hidden (StringConstants.NotClosedBoundary).
            var open = Polygon(M(0, 0), M(4, 0), M(4, 3), M(0, 3)).Take(3).Select(c => new WCurve(c, curve_type.line)).ToList();
            Assert.Throws<MissingManifestResourceException>(() => Call(adc, "IsBoundaryClosed", open, area));

            // More than one inner loop is refused with a message naming the room (one inner loop, CalculateArea refuses past the hidden name).
            Area holes = Room(doc, Polygon(M(0, 0), M(9, 0), M(9, 9), M(0, 9)), Polygon(M(1, 1), M(1, 2), M(2, 2), M(2, 1)), Polygon(M(5, 5), M(5, 6), M(6, 6), M(6, 5)));
            using (var t = new Transaction(doc))
            {
                t.Start();
                Assert.Equal("not_allwed", Call(adc, "GetCurvesFromBoundary", holes.GetBoundarySegments(new SpatialElementBoundaryOptions()), new List<List<Curve>>()).ToString());
            }
            Assert.Equal("Обнаружено наличие более 1 внутреннего контура в комнате 7. Площадь комнаты не может быть рассчитана.", TaskDialog.LastShown.MainContent);

            // With the label's own parameters, each piece's formula and area stop at their hidden names (StringConstants.ParameterName_*).
            var symbol = new FamilySymbol(doc) { IsActive = true };
            symbol.Parameters.Insert(new Parameter("CODE", StorageType.Integer));
            typeof(AutoAreaDivideCalculations).GetField("annot_symbol", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(adc, symbol);
            using (var t = new Transaction(doc))
            {
                t.Start();
                var curves = new List<WCurve>();
                Call(adc, "ConvertCurveToWCurve", area.Boundary[0].ToList(), curves);
                Assert.Throws<ArgumentNullException>(() => Call(adc, "CalculateAreaByDivide", area, curves));
            }
        }
    }
}
