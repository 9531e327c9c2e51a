/*
 * Backs the settings dialog for the area tool. On load it reads stored properties through
 * AutoAreaProperties, sets the two pairs of radio-button flags and fills a grouped, sorted list of
 * area types. It also builds check boxes that show which drafting views and schedules already
 * exist in the Revit document. The class works on named controls of PropertiesView as well as
 * through bound properties. Importing loads only the missing views the user ticked and then
 * rebuilds the check boxes. Saving reads the radio buttons and edited type descriptions, stages
 * them with SetProperty and writes them with SetProperties, and CloseAndSave saves before closing
 * the host form.
 */
using Autodesk.Revit.UI;
using AutoAreaUI.Model;
using AutoAreaUI.View;
using CommonRevit.RevitAccess;
using ShareAppData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Control = System.Windows.Controls.Control;

namespace AutoAreaUI.ViewModel;

/// <summary>
/// Elements for work with properties window.
/// </summary>
public class PropertiesViewModel : ViewModelBaseDialog
{
    /// <summary>
    /// The private helpers read and fill named controls of this view directly: the area list box,
    /// the two check-box panels and the radio buttons.
    /// </summary>
    private PropertiesView _view;
    /// <summary>
    /// Passed to every AutoAreaProperties and GetRevitData call that reads or writes the Revit
    /// document.
    /// </summary>
    private ExternalCommandData _commandData;

    /// <summary>
    /// Backing fields for two radio-button pairs; GetCalculationMethod and GetDividePolygonMethod
    /// always set one field of each pair true and the other false.
    /// </summary>
    private bool _calculationMethodIsSubtract;
    private bool _calculationMethodIsAdd;

    private bool _dividePolygonMethodIsByPrimitives;
    private bool _dividePolygonMethodIsByRevit;

    /// <summary>
    /// The settings dialog: its view, shown in the host form.
    /// </summary>
    public PropertiesViewModel(PropertiesView view, ExternalCommandData commandData, HostForm hostForm)
    {
        // Only stores references; no stored data or Revit state is read until OnWindowLoad runs.
        _view = view;
        _commandData = commandData;
        this.hostForm = hostForm;
    }

    /// <summary>
    /// This is a public field, not a property, so it raises no change notification. It is null
    /// until OnWindowLoad assigns it, and Save iterates it, so OnWindowLoad must run before
    /// CloseAndSave.
    /// </summary>
    public ObservableCollection<AutoAreaType> CodesCollection;

    #region Separate areas

    /// <summary>
    /// [Separate areas] Property to radio buttons binding for Subtract 
    /// </summary>
    public bool CalculationMethodIsSubstract
    {
        get => _calculationMethodIsSubtract;
        set
        {
            _calculationMethodIsSubtract = value;
            // Raises change notification so the bound radio button follows the value set by the
            // load routines; the other three flag setters work the same way.
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// [Separate areas] Property to radio buttons binding for Add
    /// </summary>
    public bool CalculationMethodIsAdd
    {
        get => _calculationMethodIsAdd;
        set
        {
            _calculationMethodIsAdd = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Divide Polygon

    /// <summary>
    /// [Divide Polygon] Property to radio buttons binding for Primitives
    /// </summary>
    public bool DividePolygonMethodIsByPrimitives
    {
        get => _dividePolygonMethodIsByPrimitives;
        set
        {
            _dividePolygonMethodIsByPrimitives = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// [Divide Polygon] Property to radio buttons binding for Revit
    /// </summary>
    public bool DividePolygonMethodIsByRevit
    {
        get => _dividePolygonMethodIsByRevit;
        set
        {
            _dividePolygonMethodIsByRevit = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Handlers

    /// <summary>
    /// Handler to close properties window.
    /// </summary>
    public void Close()
    {
        // The result is OK on both the plain close and the save path, so this result alone does
        // not show whether anything was saved.
        DialogResult = System.Windows.Forms.DialogResult.OK;
        // Clears the static view reference before the host form is closed.
        OnWindowClose();
        hostForm.Close();
    }

    /// <summary>
    /// Handler to close window with saving data.
    /// </summary>
    public void CloseAndSave()
    {
        // Saving first means the stored properties are written before the host form closes.
        Save();

        Close();
    }

    /// <summary>
    /// Window close event.
    /// </summary>
    public void OnWindowClose()
    {
        if (PropertiesView.Instance is not null)
        {
            PropertiesView.Instance = null;
        }
    }

    /// <summary>
    /// Window load event.
    /// </summary>
    public void OnWindowLoad()
    {
        // Properties must be loaded first, because the two Get...Method helpers below read their
        // values with GetProperty.
        AutoAreaProperties.GetProperties(_commandData);

        GetDividePolygonMethod();

        GetCalculationMethod();

        CodesCollection = new ObservableCollection<AutoAreaType>(AutoAreaProperties.GetAutoAreaTypes(true));

        // Needs CodesCollection assigned on the line above, since the default view is built over
        // that instance.
        SortingGroupingAreaTypes();

        AddFirstPageTablesCheckBoxes();

        AddSchedulesCheckBoxes();
    }

    /// <summary>
    /// This handler imports schedules and views from Revit and provide checkboxes.
    /// </summary>
    public void ImportSelectedSchedulesAndViews()
    {
        try
        {
            // Only the count matters here. LoadScheduals receives just the command data, not the
            // selected names, and is skipped when no missing schedule is ticked.
            if (GetScheduleViewsToImport().Count > 0)
            {
                GetRevitData.LoadScheduals(_commandData);
            }

            List<string> firstPageTables = GetFirstPageTableViewsToImport();

            if (firstPageTables.Count > 0)
            {
                GetRevitData.LoadFirstPageTables(_commandData, firstPageTables);
            }

            // Rebuilding both panels checks Revit again, so views loaded just now appear green and
            // locked.
            AddFirstPageTablesCheckBoxes();

            AddSchedulesCheckBoxes();
        }
        catch (Exception e)
        {
            // Any failure during loading shows the exception message and closes the dialog without
            // saving.
            Message.ShowError("Ошибка загрузки данных из Revit! " + e.Message);

            Close();
        }
    }

    /// <summary>
    /// Highlights the description text box when the description is too short.
    /// </summary>
    /// <param name="textBox"></param>
    public void AutoAreaTypeDescriptionChanged(TextBox textBox)
    {
        var normalBrush = new SolidColorBrush(Colors.Blue);
        var warningBrush = new SolidColorBrush(Colors.Red);

        // This uses the same three-character threshold as Save. For example, "ab" gives a red
        // border and is skipped on save, while "abc" gives a blue border and is written.
        if (textBox.Text.Length < 3)
        {
            textBox.BorderBrush = warningBrush;
        }
        else
        {
            textBox.BorderBrush = normalBrush;
        }
    }

    #endregion

    #region Privates

    /// <summary>
    /// Get the method of dividing the polygon from properties.
    /// </summary>
    private void GetDividePolygonMethod()
    {
        string divideMethod = AutoAreaProperties.GetProperty(StringConstants.DividePolygonMethod);

        // Any stored value other than the primitives constant, including a missing or unknown one,
        // selects the Revit method.
        switch (divideMethod)
        {
            case StringConstants.DividePolygonByPrimitives:
                DividePolygonMethodIsByPrimitives = true;
                DividePolygonMethodIsByRevit = false;
                break;
            
            default:
                DividePolygonMethodIsByPrimitives = false;
                DividePolygonMethodIsByRevit = true;
                break;
        }
    }

    /// <summary>
    /// Get calculation method and specify radio button in GUI.
    /// </summary>
    private void GetCalculationMethod()
    {
        string method = AutoAreaProperties.GetProperty(StringConstants.CalculationMethod);

        switch (method)
        {
            case StringConstants.CalculationMethodAdd:
                CalculationMethodIsSubstract = false;
                CalculationMethodIsAdd = true;
                break;

            case StringConstants.CalculationMethodSubtract:
                CalculationMethodIsSubstract = true;
                CalculationMethodIsAdd = false;
                break;

            // An absent or unrecognised method falls back to Subtract, the same as an explicit
            // Subtract value.
            default:
                CalculationMethodIsSubstract = true;
                CalculationMethodIsAdd = false;
                break;
        }
    }

    /// <summary>
    /// Sorting area types by group and code.
    /// </summary>
    private void SortingGroupingAreaTypes()
    {
        ICollectionView view = CollectionViewSource.GetDefaultView(CodesCollection);

        view.GroupDescriptions.Add(new PropertyGroupDescription("GroupKey"));
        // Sorting by GroupKey first keeps the groups in order, and the second sort orders items by
        // Code within each group.
        view.SortDescriptions.Add(new SortDescription("GroupKey", ListSortDirection.Ascending));
        view.SortDescriptions.Add(new SortDescription("Code", ListSortDirection.Ascending));

        // The list box binds to the collection view rather than the collection itself, so the
        // grouping and sorting take effect.
        _view.listBoxAreas.ItemsSource = view;
    }

    /// <summary>
    /// Add on GUI check boxes to import first page tables.
    /// </summary>
    private void AddFirstPageTablesCheckBoxes()
    {
        List<CheckBox> checkBoxes = new List<CheckBox>();
        List<string> schedules = new List<string>()
        {
            StringConstants.FirstPageCommon,
            StringConstants.FirstPageCommonExtended,
            StringConstants.FirstPageTelAviv317,
            StringConstants.FirstPageTelAviv317Extended,
            StringConstants.FirstPageTelAviv318,
            StringConstants.FirstPageTelAviv318Extended,
            StringConstants.FirstPageCommon_50,
            StringConstants.FirstPageTelAviv317_50,
            StringConstants.FirstPageTelAviv318_50
        };

        foreach (string schedule in schedules)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Content = schedule;

            // An existing view gets a ticked, green box that cannot take focus or clicks; a
            // missing one gets an unticked red box the user can tick. Focusable later serves as
            // the marker that separates the two when selections are read.
            switch (GetRevitData.ValidateIsDraftingViewIsExist(_commandData, schedule))
            {
                case false:
                    checkBox.IsChecked = false;
                    checkBox.Background = new SolidColorBrush(Colors.Red);
                    break;

                case true:
                    checkBox.IsChecked = true;
                    checkBox.Focusable = false;
                    checkBox.IsHitTestVisible = false;
                    checkBox.Background = new SolidColorBrush(Colors.Green);
                    break;
            }

            checkBoxes.Add(checkBox);
        }

        // Clearing first lets this method run again after import without duplicating the boxes.
        _view.FirstPageTablesPanel.Children.Clear();

        foreach (CheckBox checkBox in checkBoxes)
        {
            _view.FirstPageTablesPanel.Children.Add(checkBox);
        }
    }

    /// <summary>
    /// Add on GUI check boxes to import schedules.
    /// </summary>
    private void AddSchedulesCheckBoxes()
    {
        List<CheckBox> checkBoxes = new List<CheckBox>();
        List<string> schedules = new List<string>() { StringConstants.ScheduleAddName, StringConstants.ScheduleSubtractName };

        foreach (string schedule in schedules)
        {
            CheckBox checkBox = new CheckBox();
            checkBox.Content = schedule;

            // Follows the same pattern as the first-page tables, but the existence check covers
            // both the schedule view and its label.
            switch (GetRevitData.ValidateIsScheduleViewAndLabelIsExist(_commandData, schedule))
            {
                case false:
                    checkBox.IsChecked = false;
                    checkBox.Background = new SolidColorBrush(Colors.Red);
                    break;

                case true:
                    checkBox.IsChecked = true;
                    checkBox.Focusable = false;
                    checkBox.IsHitTestVisible = false;
                    checkBox.Background = new SolidColorBrush(Colors.Green);
                    break;
            }

            checkBoxes.Add(checkBox);
        }

        _view.SchedulesPanel.Children.Clear();

        foreach (CheckBox checkBox in checkBoxes)
        {
            _view.SchedulesPanel.Children.Add(checkBox);
        }
    }

    /// <summary>
    /// Get list of the first page tables name with activated check boxes.
    /// </summary>
    /// <returns>List of first page tables name</returns>
    private List<string> GetFirstPageTableViewsToImport()
    {
        List<string> scheduleNames = new List<string>();

        foreach (CheckBox checkBox in _view.FirstPageTablesPanel.Children)
        {
            // Requiring Focusable excludes boxes for views that already exist, which are ticked
            // but locked, so only missing views the user ticked are returned.
            if (checkBox.IsChecked == true && checkBox.Focusable == true)
            {
                scheduleNames.Add(checkBox.Content.ToString());
            }
        }

        return scheduleNames;
    }

    /// <summary>
    /// Get list of the schedules name with activated check boxes.
    /// </summary>
    /// <returns>List of schedules name</returns>
    private List<string> GetScheduleViewsToImport()
    {
        List<string> scheduleNames = new List<string>();

        foreach (CheckBox checkBox in _view.SchedulesPanel.Children)
        {
            // Same rule as for first-page tables: only missing schedules the user ticked are
            // returned.
            if (checkBox.IsChecked == true && checkBox.Focusable == true)
            {
                scheduleNames.Add(checkBox.Content.ToString());
            }
        }

        return scheduleNames;
    }

    /// <summary>
    /// Save method and codes in the Extensible Storage.
    /// </summary>
    private void Save()
    {
        // The radio buttons are read straight from the view, not from the bound properties. If
        // neither button of a pair is checked, that property keeps its loaded value.
        if (_view.rbSubtract.IsChecked == true)
        {
            AutoAreaProperties.SetProperty(StringConstants.CalculationMethod, StringConstants.CalculationMethodSubtract);
        }
        else
        {
            if (_view.rbAdd.IsChecked == true)
            {
                AutoAreaProperties.SetProperty(StringConstants.CalculationMethod, StringConstants.CalculationMethodAdd);
            }
        }

        if (_view.rb_Divide2Primitives.IsChecked == true)
        {
            AutoAreaProperties.SetProperty(StringConstants.DividePolygonMethod, StringConstants.DividePolygonByPrimitives);
        }
        else
        {
            if (_view.rb_CalculateByRevit.IsChecked == true)
            {
                AutoAreaProperties.SetProperty(StringConstants.DividePolygonMethod, StringConstants.DividePolygonByRevit);
            }
        }

        // Descriptions are stored under the string form of each code. Items whose description is
        // shorter than three characters, or that are read-only, are skipped, so their stored value
        // is left unchanged.
        foreach (var item in CodesCollection)
        {
            switch (item.CodeDescription.Length < 3)
            {
                case true:
                    break;

                default:
                    switch (item.IsReadOnly)
                    {
                        case true:
                            break;

                        default:
                            AutoAreaProperties.SetProperty(item.Code.ToString(), item.CodeDescription);
                            break;
                    }

                    break;
            }
        }

        // After all values are staged with SetProperty, this single call writes them using the
        // command data.
        AutoAreaProperties.SetProperties(_commandData);
    }

    #endregion
}
