/*
 * Holds one floor's data: a name, a position in a saved order, a Typical number, a related view
 * id, a list of element ids and a relative elevation from which an underground flag is derived.
 * Index and Typical silently reject negative values and raise PropertyChanged only on accepted
 * writes, so bound UI sees just those changes. The other properties raise no notification. The
 * copy constructor copies each data property and gives the copy its own id list.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Collections.Generic;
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
    public class FptFloor : INotifyPropertyChanged
    {
        private double _relativeElevation;

        private int _index;

        private int _typical;

        static FptFloor()
        {
            // LicenseManager.Validate throws a LicenseException if no license is granted, so the
            // type initializer fails before any FptFloor can be created.
            LicenseManager.Validate(Type.GetTypeFromHandle(Metadata.TypeHandleResolver.ResolveTypeHandle(33554489)));
        }

        public FptFloor()
        {
            // Starts with an empty list so callers can add ids without a null check; the
            // index/name constructor chains here too.
            LanrerexAAreaLabels = new List<ElementId>();
        }

        /// <summary>
        /// A floor of the saved order ("index#name").
        /// </summary>
        public FptFloor(string index, string floorName) : this()
        {
            // Convert.ToInt32 throws FormatException on non-numeric text and returns 0 for null;
            // "-2" parses but the setter rejects it, leaving Index at 0.
            Index = Convert.ToInt32(index);
            FloorName = floorName;
        }

        public FptFloor(FptFloor floor)
        {
            RelativeViewId = floor.RelativeViewId;
            // A new list, so adding or removing ids on the copy leaves the source's list
            // unchanged, though both hold the same ElementId objects.
            LanrerexAAreaLabels = new List<ElementId>(floor.LanrerexAAreaLabels);
            RelativeElevation = floor.RelativeElevation;
            // Assigned after RelativeElevation, so the source's flag replaces the one the setter
            // just derived.
            UnderGround = floor.UnderGround;
            FloorName = floor.FloorName;
            Index = floor.Index;
            Typical = floor.Typical;
        }

        public ElementId RelativeViewId { get; set; }

        public List<ElementId> LanrerexAAreaLabels { get; set; }

        public double RelativeElevation
        {
            get
            {
                return this._relativeElevation;
            }
            set
            {
                this._relativeElevation = value;
                // Zero counts as above ground: -0.5 sets UnderGround true, 0.0 sets it false.
                if (this._relativeElevation < 0.0)
                {
                    this.UnderGround = true;
                }
                else
                {
                    this.UnderGround = false;
                }
            }
        }

        public bool UnderGround { get; set; }

        public string FloorName { get; set; }

        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                // A negative value is dropped with no error or notification, so Index keeps its
                // previous value.
                if (value >= 0)
                {
                    this._index = value;
                    this.OnPropertyChanged(AppResources.CryptoFactory.GetString(6678));
                }
            }
        }

        public int Typical
        {
            get
            {
                return this._typical;
            }
            set
            {
                if (value >= 0)
                {
                    this._typical = value;
                    this.OnPropertyChanged(AppResources.CryptoFactory.GetString(6692));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so an unsubscribe between the null check and the
            // call cannot cause a NullReferenceException.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Calls to this method are compiled only when DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            // Only names of this instance's public properties, such as Index, are found.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string message = "Invalid property name: " + propertyName;
                if (this.ThrowOnInvalidPropertyName)
                {
                    throw new Exception(message);
                }
            }
        }

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }
    }
}
