// Stand-in for the Revit API (Autodesk.Revit.DB.DefinitionFile): a shared parameter file, a text file in Revit's format,
// read when opened and written on each change:
//   *GROUP  ID  NAME                    (tab-separated, as the header lines written below)
//   *PARAM  GUID  NAME  DATATYPE  DATACATEGORY  GROUP  VISIBLE  DESCRIPTION  USERMODIFIABLE  HIDEWHENNOVALUE
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class DefinitionFile
    {
        private static readonly Dictionary<string, ForgeTypeId> DataTypes = new Dictionary<string, ForgeTypeId>
        {
            { "TEXT", SpecTypeId.String.Text }, { "INTEGER", SpecTypeId.Int.Integer }, { "NUMBER", SpecTypeId.Number },
            { "LENGTH", SpecTypeId.Length }, { "AREA", SpecTypeId.Area }, { "VOLUME", SpecTypeId.Volume },
            { "ANGLE", SpecTypeId.Angle }, { "URL", SpecTypeId.String.Url }, { "MATERIAL", SpecTypeId.Reference.Material },
            { "YESNO", SpecTypeId.Boolean.YesNo }, { "IMAGE", SpecTypeId.Reference.Image },
            { "MULTILINETEXT", SpecTypeId.String.MultilineText }, { "WEIGHT", SpecTypeId.Weight }
        };

        internal DefinitionFile(string filename)
        {
            Filename = filename;
            Groups = new DefinitionGroups(this);
            var ids = new Dictionary<string, DefinitionGroup>();
            foreach (string[] f in File.ReadAllLines(filename).Select(l => l.Split('\t')))
            {
                if (f[0] == "GROUP")
                    ids[f[1]] = Groups.Add(f[2]);
                else if (f[0] == "PARAM")
                {
                    ForgeTypeId type = DataTypes.TryGetValue(f[3], out ForgeTypeId t) ? t : new ForgeTypeId(f[3]);
                    ids[f[5]].Definitions.Add(new ExternalDefinition(f[2], type, ids[f[5]], new Guid(f[1]), f[6] != "0", f[7]));
                }
            }
        }

        public string Filename { get; }

        public DefinitionGroups Groups { get; }

        internal void Save()
        {
            var lines = new List<string> { "# This is a Revit shared parameter file.", "# Do not edit manually.",
                "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME" };
            List<DefinitionGroup> groups = Groups.ToList();
            lines.AddRange(groups.Select((g, i) => "GROUP\t" + (i + 1) + "\t" + g.Name));
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE");
            foreach (DefinitionGroup g in groups)
            {
                foreach (ExternalDefinition d in g.Definitions)
                {
                    string type = DataTypes.FirstOrDefault(p => p.Value == d.GetDataType()).Key ?? d.GetDataType().TypeId;
                    lines.Add(string.Join("\t", "PARAM", d.GUID.ToString(), d.Name, type, "", (groups.IndexOf(g) + 1).ToString(), d.Visible ? "1" : "0", d.Description, "1", "0"));
                }
            }
            File.WriteAllLines(Filename, lines);
        }
    }
}
