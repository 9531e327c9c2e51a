using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using TCADCATCOM.DL.Models;
using TCADCATCOM.Utils;

namespace TCADCATCOM.PL.Models
{
    public class CatalogInfoM : ICloneable
    {
        public string Uid { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string CreatedDate { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Img_base_64 { get; set; } = string.Empty;
        public string CatalogFullPath { get; set; } = string.Empty;
        public UnitsM Units { get; set; } = new UnitsM();
        public CatalogConfiguration CatalogConfiguration { get; set; } = new CatalogConfiguration();

        public object Clone()
        {
            var clone = (CatalogInfoM)MemberwiseClone();
            clone.Units = new UnitsM
            {
                Units_system = Units.Units_system,
                UnitsCatalogs = new ObservableCollection<UnitsCatalogM>(Units.UnitsCatalogs.Select(x => (UnitsCatalogM)x.Clone()))
            };
            return clone;
        }
    }

    public class UnitsM
    {
        public string Units_system { get; set; } = string.Empty;
        public ObservableCollection<UnitsCatalogM> UnitsCatalogs { get; set; } = new ObservableCollection<UnitsCatalogM>();
    }

    /// <summary>
    /// A catalog unit with the Revit unit type and calculation unit it is calculated as.
    /// </summary>
    public class UnitsCatalogM : ObservableObject, ICloneable
    {
        private UnitsRvtM _unitsRvt;
        private CalculationUnitM _calculationUnit;

        public int id { get; set; }
        public string UnitValue { get; set; } = string.Empty;
        public CatalogHelper.CalcType CalcType { get; set; }
        public string DisplayName { get; set; } = string.Empty;
        public ObservableCollection<UnitsRvtM> UnitsRvts { get; set; } = new ObservableCollection<UnitsRvtM>();

        public UnitsRvtM UnitsRvt
        {
            get => _unitsRvt;
            set => SetProperty(ref _unitsRvt, value);
        }

        public CalculationUnitM CalculationUnit
        {
            get => _calculationUnit;
            set => SetProperty(ref _calculationUnit, value);
        }

        public ObservableCollection<CalculationUnitM> Calculation_units => UnitsRvt?.Calculation_units ?? new ObservableCollection<CalculationUnitM>();

        public object Clone() => MemberwiseClone();
    }

    public class UnitsRvtCatalogM
    {
        public ObservableCollection<UnitsRvtM> UnitsRvts { get; set; } = new ObservableCollection<UnitsRvtM>();
    }

    public class UnitsRvtM
    {
        public string Uid { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public ObservableCollection<CalculationUnitM> Calculation_units { get; set; } = new ObservableCollection<CalculationUnitM>();
    }

    public class CalculationUnitM
    {
        public string Uid { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string rvt_mapping_2020 { get; set; } = string.Empty;
        public string rvt_mapping_2023 { get; set; } = string.Empty;

        /// <summary>
        /// The unit name of the running Revit: this build serves Revit 2025, so the 2023 name when the unit has one.
        /// </summary>
        public string Rvt_mapping_per_version => string.IsNullOrEmpty(rvt_mapping_2023) ? rvt_mapping_2020 : rvt_mapping_2023;
    }

    public class AppSettingsM
    {
        public ActiveCatalogM ActiveCatalog { get; set; } = new ActiveCatalogM();
        public bool IsRTL { get; set; }
        public bool IsCalcViewRTL { get; set; }
        public int SelectionType { get; set; }
        public bool IsShowId { get; set; }
        public bool IsShowItemCategoryName { get; set; }
        public double BrowserFontSize { get; set; } = 12;
        public string CatalogsRootPath { get; set; } = System.IO.Path.Combine(DllHelper.GetApp_Data_Dir(), "Catalogues");
    }

    public class ActiveCatalogM
    {
        public string Uid { get; set; } = string.Empty;
    }

    public class ExcelConfigurationM
    {
        public int IndexShit { get; set; }
        public int StartRow { get; set; } = 1;
        public int MaxAmountColumns { get; set; }
        public int ItemId { get; set; }
        public int Description { get; set; } = 1;
        public int Unit { get; set; } = 2;
        public int Quantity { get; set; } = 3;
        public int Price { get; set; } = 4;
        public int ItemCategoryName { get; set; } = 5;
    }

    /// <summary>
    /// A tree icon: where it comes from and its name and style; the picture itself is drawn by the view.
    /// </summary>
    public class AppIcon
    {
        public IconSourceType SourceType { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Style { get; set; } = string.Empty;
    }
}
