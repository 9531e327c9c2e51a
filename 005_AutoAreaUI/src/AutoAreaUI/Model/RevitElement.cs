/*
 * Pairs a display name with an id string, plus a free Other string. ToString returns Name, so list
 * controls that display items through ToString show the name, and a null Name shows nothing. Every
 * instance runs the bootstrap initializer, since the two-argument constructor chains to the
 * parameterless one. The static constructor validates the license before first use.
 */
using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Windows;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.Attributes;
using Document = Autodesk.Revit.DB.Document;
using View = Autodesk.Revit.DB.View;

namespace AutoAreaUI.Model
{
    [LicenseProvider(typeof(Licensing.EmbeddedLicenseProvider))]
    public class RevitElement
    {
        static RevitElement()
        {
            LicenseManager.Validate(Type.GetTypeFromHandle(Metadata.TypeHandleResolver.ResolveTypeHandle(33554490)));
        }

        public RevitElement()
        {
            ComponentInitializer.Bootstrap.Initialize();
        }

        public RevitElement(string name, string id) : this()
        {
            Name = name;
            Id = id;
        }

        public string Name { get; set; }

        public string Id { get; set; }

        public string Other { get; set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
