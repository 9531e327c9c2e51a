// Stand-in for Revit's model files: the stand-in's own plain XML format, read by Application.OpenDocumentFile and written
// by Document.SaveAs. One XML element per model element, its tag telling the kind (Kinds; add a kind there):
//   <model active-view="id" selection="id id">
//     <type id="" uid="" category="OST_Walls" name="" FamilyName="">  (a kind's own properties are attributes)
//       <param name="" builtin="CURVE_ELEM_LENGTH" storage="Double" unit="autodesk.unit.unit:meters-1.0.1" value="" />
//       <param name="Label" storage="String" value="" familyparam="" />  (in a family document: the family parameter it is linked to)
//       <box min="x y z" max="x y z" />
//       <data schema="guid" name="schema name"><field name="">text</field></data>  (extensible storage)
//       <data ...><map name=""><entry key="">text</entry></map></data>  (a map field of strings)
//     </type>
//     <element ... type="type id" owner="id of the view that owns it" /> <view ... hidden="id id" /> <view3d /> <room Number="" />
//     <area location="x y z"><loop><line from="x y z" to="x y z" /><arc from="" to="" through="" /></loop></area>  (boundary loops)
//     <plan ViewType="AreaPlan" GenLevel="level id" AreaScheme="scheme id" />  (a property naming an element holds its id)
//     <group type="group type id" members="id id" />
//     <familyparam name="" spec="autodesk.spec:..." instance="true" />  (a family document's parameters: <model family="true">)
//   </model>
// Doubles are in internal units (feet), written with the invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    internal static class ModelFile
    {
        /// <summary>
        /// The kinds of element, each with its tag; a more derived class before its base.
        /// </summary>
        private static readonly List<(string Tag, Type Type, Func<Document, Element> Make)> Kinds = new List<(string, Type, Func<Document, Element>)>
        {
            ("annotation", typeof(AnnotationSymbol), d => new AnnotationSymbol(d)),
            ("instance", typeof(FamilyInstance), d => new FamilyInstance(d)),
            ("familysymbol", typeof(FamilySymbol), d => new FamilySymbol(d)),
            ("family", typeof(Family), d => new Family(d)),
            ("group", typeof(Group), d => new Group(d)),
            ("grouptype", typeof(GroupType), d => new GroupType(d)),
            ("textnotetype", typeof(TextNoteType), d => new TextNoteType(d)),
            ("textnote", typeof(TextNote), d => new TextNote(d)),
            ("label", typeof(TextElement), d => new TextElement(d)),
            ("area", typeof(Area), d => new Area(d)),
            ("areatag", typeof(AreaTag), d => new AreaTag(d)),
            ("roomtag", typeof(RoomTag), d => new RoomTag(d)),
            ("detailline", typeof(DetailLine), d => new DetailLine(d)),
            ("detailcurve", typeof(DetailCurve), d => new DetailCurve(d)),
            ("linestyle", typeof(GraphicsStyle), d => new GraphicsStyle(d)),
            ("linepattern", typeof(LinePatternElement), d => new LinePatternElement(d)),
            ("schedule", typeof(ViewSchedule), d => new ViewSchedule(d)),
            ("drafting", typeof(ViewDrafting), d => new ViewDrafting(d)),
            ("sheet", typeof(ViewSheet), d => new ViewSheet(d)),
            ("section", typeof(ViewSection), d => new ViewSection(d)),
            ("plan", typeof(ViewPlan), d => new ViewPlan(d)),
            ("level", typeof(Level), d => new Level(d)),
            ("areascheme", typeof(AreaScheme), d => new AreaScheme(d)),
            ("wall", typeof(Wall), d => new Wall(d)),
            ("projectinfo", typeof(ProjectInfo), d => new ProjectInfo(d)),
            ("type", typeof(ElementType), d => new ElementType(d)),
            ("view3d", typeof(View3D), d => new View3D(d)),
            ("view", typeof(View), d => new View(d)),
            ("room", typeof(Room), d => new Room(d)),
            ("element", typeof(Element), d => new Element(d)),
        };

        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static Document Read(string path)
        {
            XElement root = XDocument.Load(path).Root;
            var doc = new Document { PathName = path, IsModifiable = true, IsFamilyDocument = (bool?)root.Attribute("family") ?? false };
            var references = new List<(Element Element, PropertyInfo Property, long Id)>();
            foreach (XElement x in root.Elements("familyparam"))
                doc.FamilyManager.AddParameter((string)x.Attribute("name"), null, new ForgeTypeId((string)x.Attribute("spec") ?? string.Empty), (bool?)x.Attribute("instance") ?? true);
            foreach (XElement x in root.Elements().Where(x => x.Name != "familyparam"))
            {
                var kind = Kinds.FirstOrDefault(k => k.Tag == x.Name.LocalName);
                if (kind.Tag == null) throw new FormatException("Unknown element kind in the model file: " + x.Name);
                Element e = kind.Make(doc);
                doc.Renumber(e, (long)x.Attribute("id"), (string)x.Attribute("uid") ?? Guid.NewGuid().ToString());
                e.Name = (string)x.Attribute("name") ?? string.Empty;
                if (x.Attribute("category") != null)
                    e.Category = Category.GetCategory(doc, (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), (string)x.Attribute("category")));
                if (x.Attribute("type") != null) e.ChangeTypeId(new ElementId((long)x.Attribute("type")));
                if (x.Attribute("owner") != null) e.OwnerViewId = new ElementId((long)x.Attribute("owner"));
                foreach (PropertyInfo p in OwnProperties(e).Where(p => x.Attribute(p.Name) != null))
                {
                    if (typeof(Element).IsAssignableFrom(p.PropertyType)) references.Add((e, p, (long)x.Attribute(p.Name)));
                    else if (p.PropertyType.IsEnum) p.SetValue(e, Enum.Parse(p.PropertyType, (string)x.Attribute(p.Name)));
                    else p.SetValue(e, Convert.ChangeType((string)x.Attribute(p.Name), p.PropertyType, Inv));
                }
                if (x.Attribute("location") != null) e.Location = new LocationPoint(Point((string)x.Attribute("location")));
                foreach (XElement loop in x.Elements("loop")) ((SpatialElement)e).Boundary.Add(loop.Elements().Select(ReadCurve).ToList());
                if (e is DetailCurve detailCurve) detailCurve.GeometryCurve = x.Elements().Where(c => c.Name == "line" || c.Name == "arc").Select(ReadCurve).FirstOrDefault();
                if (e is Group group) group.MemberIds.AddRange(Ids((string)x.Attribute("members")));
                if (e is View view) view.HideElements(Ids((string)x.Attribute("hidden")));
                XElement box = x.Element("box");
                if (box != null) e.BoundingBox = new BoundingBoxXYZ { Min = Point((string)box.Attribute("min")), Max = Point((string)box.Attribute("max")) };
                foreach (XElement p in x.Elements("param")) e.Parameters.Insert(ReadParameter(p, doc));
                foreach (XElement data in x.Elements("data")) e.SetEntity(ReadEntity(data));
            }
            foreach (var (element, property, id) in references)
                property.SetValue(element, doc.GetElement(new ElementId(id)));
            doc.IsModifiable = false;
            doc.ActiveView = doc.GetElement(new ElementId((long?)root.Attribute("active-view") ?? -1)) as View;
            doc.Selection.SetElementIds(Ids((string)root.Attribute("selection")));
            return doc;
        }

        public static void Write(Document doc, string path)
        {
            var root = new XElement("model",
                new XAttribute("active-view", doc.ActiveView?.Id.Value ?? -1),
                new XAttribute("selection", string.Join(" ", doc.Selection.GetElementIds().Select(id => id.Value))));
            if (doc.IsFamilyDocument)
            {
                root.Add(new XAttribute("family", true));
                foreach (FamilyParameter p in doc.FamilyManager.Parameters)
                    root.Add(new XElement("familyparam", new XAttribute("name", p.Definition.Name), new XAttribute("spec", p.Definition.GetDataType().TypeId),
                        new XAttribute("instance", p.IsInstance)));
            }
            foreach (Element e in doc.Elements)
            {
                var x = new XElement(Kinds.First(k => k.Type.IsInstanceOfType(e)).Tag,
                    new XAttribute("id", e.Id.Value), new XAttribute("uid", e.UniqueId), new XAttribute("name", e.Name));
                if (e.Category != null) x.Add(new XAttribute("category", ((BuiltInCategory)e.Category.Id.Value).ToString()));
                if (e.GetTypeId() != ElementId.InvalidElementId) x.Add(new XAttribute("type", e.GetTypeId().Value));
                if (e.OwnerViewId != ElementId.InvalidElementId) x.Add(new XAttribute("owner", e.OwnerViewId.Value));
                foreach (PropertyInfo p in OwnProperties(e).Where(p => p.GetValue(e) != null))
                    x.Add(new XAttribute(p.Name, p.GetValue(e) is Element reference ? reference.Id.Value : Convert.ToString(p.GetValue(e), Inv)));
                if (e.Location is LocationPoint location) x.Add(new XAttribute("location", Text(location.Point)));
                if (e is SpatialElement spatial)
                    x.Add(spatial.Boundary.Select(loop => new XElement("loop", loop.Select(WriteCurve))));
                if (e is DetailCurve detailCurve && detailCurve.GeometryCurve != null) x.Add(WriteCurve(detailCurve.GeometryCurve));
                if (e is Group group) x.Add(new XAttribute("members", string.Join(" ", group.MemberIds.Select(id => id.Value))));
                if (e is View view && view.HiddenElementIds.Count > 0)
                    x.Add(new XAttribute("hidden", string.Join(" ", view.HiddenElementIds.Select(id => id.Value))));
                if (e.BoundingBox != null)
                    x.Add(new XElement("box", new XAttribute("min", Text(e.BoundingBox.Min)), new XAttribute("max", Text(e.BoundingBox.Max))));
                foreach (Parameter p in e.Parameters) x.Add(WriteParameter(p, doc));
                foreach (Entity entity in e.Entities)
                    x.Add(new XElement("data", new XAttribute("schema", entity.Schema.GUID), new XAttribute("name", entity.Schema.SchemaName),
                        entity.Values.Select(v => v.Value is IDictionary<string, string> map
                            ? new XElement("map", new XAttribute("name", v.Key), map.Select(m => new XElement("entry", new XAttribute("key", m.Key), m.Value)))
                            : new XElement("field", new XAttribute("name", v.Key), Convert.ToString(v.Value, Inv)))));
                root.Add(x);
            }
            new XDocument(root).Save(path);
        }

        /// <summary>
        /// The simple properties a kind adds to Element (as ElementType.FamilyName, Room.Number, View.ViewType), and those
        /// naming another element (as View.GenLevel), kept as its id.
        /// </summary>
        private static IEnumerable<PropertyInfo> OwnProperties(Element e) =>
            e.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetMethod.GetBaseDefinition().DeclaringType != typeof(Element) && p.CanWrite && p.SetMethod.IsPublic
                    && (p.PropertyType == typeof(string) || p.PropertyType.IsPrimitive || p.PropertyType.IsEnum || typeof(Element).IsAssignableFrom(p.PropertyType)));

        /// <summary>A line (from, to) or an arc (from, to, through a point on it).</summary>
        private static Curve ReadCurve(XElement x) => x.Name == "arc"
            ? Arc.Create(Point((string)x.Attribute("from")), Point((string)x.Attribute("to")), Point((string)x.Attribute("through")))
            : (Curve)Line.CreateBound(Point((string)x.Attribute("from")), Point((string)x.Attribute("to")));

        private static XElement WriteCurve(Curve c)
        {
            var x = new XElement(c is Arc ? "arc" : "line", new XAttribute("from", Text(c.GetEndPoint(0))), new XAttribute("to", Text(c.GetEndPoint(1))));
            if (c is Arc) x.Add(new XAttribute("through", Text(c.Evaluate(0.5, true))));
            return x;
        }

        private static Parameter ReadParameter(XElement x, Document doc)
        {
            var storage = (StorageType)Enum.Parse(typeof(StorageType), (string)x.Attribute("storage"));
            ForgeTypeId unit = x.Attribute("unit") == null ? null : new ForgeTypeId((string)x.Attribute("unit"));
            string name = (string)x.Attribute("name");
            Parameter p = x.Attribute("builtin") == null ? new Parameter(name, storage, unit)
                : new Parameter((BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), (string)x.Attribute("builtin")), name, storage, unit);
            string value = (string)x.Attribute("value") ?? string.Empty;
            if (storage == StorageType.Double) p.Set(double.Parse(value, Inv));
            else if (storage == StorageType.Integer) p.Set(int.Parse(value, Inv));
            else p.Set(value);
            if (x.Attribute("familyparam") != null)
                doc.FamilyManager.AssociateElementParameterToFamilyParameter(p, doc.FamilyManager.Parameters.First(f => f.Definition.Name == (string)x.Attribute("familyparam")));
            return p;
        }

        private static XElement WriteParameter(Parameter p, Document doc)
        {
            var x = new XElement("param", new XAttribute("name", p.Definition.Name), new XAttribute("storage", p.StorageType));
            if (p.Id.Value < 0) x.Add(new XAttribute("builtin", ((BuiltInParameter)p.Id.Value).ToString()));
            if (p.GetUnitTypeId() != null) x.Add(new XAttribute("unit", p.GetUnitTypeId().TypeId));
            x.Add(new XAttribute("value", p.StorageType == StorageType.Double ? p.AsDouble().ToString("R", Inv)
                : p.StorageType == StorageType.Integer ? p.AsInteger().ToString(Inv) : p.AsString() ?? string.Empty));
            FamilyParameter linked = doc.FamilyManager?.GetAssociatedFamilyParameter(p);
            if (linked != null) x.Add(new XAttribute("familyparam", linked.Definition.Name));
            return x;
        }

        /// <summary>
        /// An element's data in a schema, the schema registered as the model file gives it when it is not yet.
        /// </summary>
        private static Entity ReadEntity(XElement x)
        {
            var guid = (Guid)x.Attribute("schema");
            Schema schema = Schema.Lookup(guid) ?? new Schema(guid, (string)x.Attribute("name"), x.Elements().Select(f => (string)f.Attribute("name")));
            var entity = new Entity(schema);
            foreach (XElement f in x.Elements("field")) entity.Set((string)f.Attribute("name"), f.Value);
            foreach (XElement m in x.Elements("map"))
                entity.Set<IDictionary<string, string>>((string)m.Attribute("name"), m.Elements("entry").ToDictionary(e => (string)e.Attribute("key"), e => e.Value));
            return entity;
        }

        private static List<ElementId> Ids(string text) =>
            (text ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(t => new ElementId(long.Parse(t, Inv))).ToList();

        private static XYZ Point(string text)
        {
            double[] v = text.Split(' ').Select(t => double.Parse(t, Inv)).ToArray();
            return new XYZ(v[0], v[1], v[2]);
        }

        private static string Text(XYZ p) => string.Join(" ", new[] { p.X, p.Y, p.Z }.Select(v => v.ToString("R", Inv)));
    }
}
