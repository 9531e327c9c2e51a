/*
 * Backs a progress dialog for a polygon division run in Revit, exposing a message and two progress
 * values that notify bound controls when they change. ProcessStart builds the division calculation
 * from the command data, the division settings and the view, runs it, then marks the dialog
 * successful. ProcessCancel flags cancellation, marks the dialog unsuccessful and closes it.
 */
using Autodesk.Revit.UI;
using System.ComponentModel;
using AutoAreaUI.View;
using AutoAreaUI.Common;

namespace AutoAreaUI.ViewModel
{
    /// <summary>
    /// Description for ProgressViewModel.
    /// </summary>
    public class ProgressViewModel : ViewModelBase
    {
        /// <summary>
        /// Used to place the window on load and handed to the calculation's Init.
        /// </summary>
        ExternalCommandData _commandData;
        ProgressView _view;
        /// <summary>
        /// Set to true only by ProcessCancel within this class.
        /// </summary>
        public bool ProgressCanceled { get; set; }

        /// <summary>
        /// The division dialog's settings, which the division runs with.
        /// </summary>
        public DividePolygonsViewModel DividePolygons { get; set; }

        public ProgressViewModel(ProgressView view, ExternalCommandData commandData)
        {
            _view = view;
            _commandData = commandData;
        }

        /// <summary>
        /// Amount StepUpTopProgress adds; e.g. StepSize 10 with four calls from 0 gives TopValue
        /// 40.
        /// </summary>
        public double StepSize { get; set; }
        private string _message;
        private double _topValue, _bottomValue;

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                // The string must match the property name, or bindings to Message will not
                // refresh.
                OnPropertyChanged("Message");
            }
        }

        public double TopValue
        {
            get
            {
                return _topValue;
            }
            set
            {
                _topValue = value;
                OnPropertyChanged("TopValue");
            }
        }

        public double BottomValue
        {
            get
            {
                return _bottomValue;
            }
            set
            {
                _bottomValue = value;
                OnPropertyChanged("BottomValue");
            }
        }

        public void OnWindowLoad()
        {
            UIHelper.MoveWindowToLeftUpCorner(_view, this._commandData);
        }

        public void ProcessCancel()
        {
            this.ProgressCanceled = true;
            _view.DialogResult = false;
            _view.Close();
        }

        public void ProcessStart()
        {
            // DividePolygons must be assigned before this runs, since Init receives it.
            var calculations = new AutoAreaDivideCalculations();
            calculations.Init(_commandData, DividePolygons, _view);
            calculations.RunProcess();
            // Reached only if RunProcess returns normally; an exception leaves DialogResult unset.
            _view.DialogResult = true;
        }

        public void StepUpTopProgress()
        {
            this.TopValue += StepSize;
        }

    }
}
