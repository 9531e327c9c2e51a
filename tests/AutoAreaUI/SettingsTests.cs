using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AutoAreaStorage;
using AutoAreaUI.Model;
using AutoAreaUI.ViewModel;
using IntelliLock.Licensing;
using ShareAppData;
using Xunit;
using RuntimeLicense = IntelliLock.Licensing.License;

namespace Tests.AutoAreaUI
{
    [Collection("Licence state")]
    public class SettingsTests
    {
        public SettingsTests()
        {
            EvaluationMonitor.CurrentLicense = new RuntimeLicense { LicenseStatus = LicenseStatus.Licensed };
        }

        [Fact]
        public void SettingsAreStoredOnTheProjectThenReadBackUntilTheHiddenDefaults()
        {
            var doc = new Document();
            var command = new ExternalCommandData { Application = new UIApplication { ActiveUIDocument = new UIDocument(doc) } };

            // What the dialog's Save writes (its radio buttons are WPF's): the methods, each description under its code;
            // the divide method as the division dialog writes it.
            AutoAreaProperties.PropertyCollection = new Dictionary<string, string>();
            AutoAreaProperties.SetProperty(StringConstants.CalculationMethod, StringConstants.CalculationMethodAdd);
            AutoAreaProperties.SetProperty("DividePolygonsToPrimitives", "True");
            AutoAreaProperties.SetProperty("801", "Квартира");
            AutoAreaProperties.SetProperties(command);
            IDictionary<string, string> stored = V2022DataStore.GetData(doc, doc.ProjectInformation);
            Assert.Equal(3, stored.Count);

            // Reading them completes them with the defaults, named by hidden strings (ShareData.GetDefaultProperties).
            var dialog = new PropertiesViewModel(null, command, null);
            Assert.Throws<ArgumentNullException>(() => dialog.OnWindowLoad());

            // From what is stored, the area types take their descriptions and the dialog its radio buttons.
            AutoAreaProperties.PropertyCollection = new Dictionary<string, string>(stored);
            List<AutoAreaType> types = AutoAreaProperties.GetAutoAreaTypes(true);
            Assert.Equal(("Квартира", ""), (types.Single(t => t.Code == 801).CodeDescription, types.Single(t => t.Code == 802).CodeDescription));
            foreach (string name in new[] { "GetCalculationMethod", "GetDividePolygonMethod" })
                typeof(PropertiesViewModel).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, null);
            Assert.Equal((true, false, true, false), (dialog.CalculationMethodIsAdd, dialog.CalculationMethodIsSubstract,
                dialog.DividePolygonMethodIsByPrimitives, dialog.DividePolygonMethodIsByRevit));

            // With no document the settings can't be written.
            var noDocument = new ExternalCommandData { Application = new UIApplication() };
            Assert.StartsWith("Failed to write Properties", Assert.Throws<Exception>(() => AutoAreaProperties.SetProperties(noDocument)).Message);
        }
    }
}
