/*
 * Fills a numbering dialog with three values: the active view's name, the lowest area number not
 * used by area tags in that view, and a typical floor count read from the main frame tag's
 * formula. The constructor computes all three once, from the symbol list fetched for the current
 * view. Each property setter raises a change notification so the bound view shows the new value.
 * DialogOK and DialogCancel report the user's choice through the view's DialogResult.
 */
using ShareAppData;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System;

using AutoAreaUI.Model;
using AutoAreaUI.View;


namespace AutoAreaUI.ViewModel
{
    public class AreaNumberingViewModel : ViewModelBase
    {
        private AreaNumberingView _view
        { get; set; }

        public AreaNumberingViewModel(AreaNumberingView view, ExternalCommandData commandData)
        {
            _view = view;
            _commandData = commandData;
            // The dialog opens on the active view's name, its first free area number and its typical floor count.
            CurrentViewName = commandData.Application.ActiveUIDocument.Document.ActiveView.Name;
            List<AnnotationSymbol> viewSymbols = CommonRevit.RevitAccess.GetRevitData.GetAAreaSymbolsFromCurrentView(commandData);
            FirstFreeAreaNum = SearchFirstFreeNumber(viewSymbols);
            TypicalFloorNum = GetTipicalFloorNumFromMainFrame(viewSymbols);
        }

        public ExternalCommandData _commandData
        {get; set;}
        public int FirstFreeAreaNum
        {
            get{ return _firstFreeAreaNum;}
            set
            {
                _firstFreeAreaNum = value;
                OnPropertyChanged("FirstFreeAreaNum");
            }
        }
        public int TypicalFloorNum
        {
            get { return _typicalFloorNum; }
            set {
                    _typicalFloorNum = value;
                    OnPropertyChanged("TypicalFloorNum");
                }
        }
        public string CurrentViewName
        {
            get { return _currentViewName; }
            set {
                _currentViewName = value;
                OnPropertyChanged("CurrentViewName");
            }
        }
        int _firstFreeAreaNum = 0;
        int _typicalFloorNum = 0;
        string _currentViewName = null;

        /// <summary>
        /// Collects every tag-number parameter that parses as an integer, sorts them, and walks up
        /// from 1 while each number equals the running candidate. Example: {0, 1, 1, 2, 4} skips 0,
        /// moves the candidate to 2 and then to 3, and stops at 4, so the result is 3. A null or
        /// empty list gives 1.
        /// </summary>
        private int SearchFirstFreeNumber(List<AnnotationSymbol> viewSymbolsList)
        {
            int firstFreeNum = 1;

            if (viewSymbolsList != null)
            {
                List<int> rooms = new List<int>();

                foreach (var vnaLabel in viewSymbolsList)
                {
                    foreach(Parameter param in vnaLabel.Parameters)
                    {
                        // The parameter name is upper-cased before the comparison, so it matches
                        // only if the constant is also upper case.
                        if (param.Definition != null && param.Definition.Name.ToUpper() == StringConstants.areaTagNumber_ParameterName)
                        {
                            try
                            {
                                // Values that fail to parse are dropped silently. A null string
                                // converts to 0, which the walk below skips because it is below 1.
                                rooms.Add(Convert.ToInt32(param.AsString()));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                }

                rooms.Sort();

                foreach(int number in rooms)
                {
                    // Values below the candidate, such as duplicates and 0, are passed over
                    // without ending the search.
                    if (number < firstFreeNum)
                    {
                        continue;
                    }
                    if (firstFreeNum != number)
                    {
                        break;
                    }
                    else { firstFreeNum = number + 1; }
                }

            }
            return firstFreeNum;
        }

        /// <summary>
        /// Takes the first main-frame tag whose formula splits on single spaces into exactly three
        /// parts, and returns that formula's first part as an integer. Tags whose formulas have
        /// another part count are skipped. A double space yields an empty part, which changes the
        /// count.
        /// </summary>
        private int GetTipicalFloorNumFromMainFrame(List<AnnotationSymbol> viewSymbolsList)
        {
            int resultHomeNumber = 1;
            
            if (viewSymbolsList != null)
            {
                foreach (var vnaLabel in viewSymbolsList)
                {
                    AutoAreaLabel _homeFrame = AutoAreaUI.Model.AutoAreaLabel.ConvertLanrerexLableToAppModel(vnaLabel);

                    if (_homeFrame.Code == StringConstants.areaTag_MainFrame_CODE)
                    {
                        try
                        {
                            string delimiter = " ";
                            string[] stringToParse = _homeFrame.Formula.Split(new string[] { delimiter }, StringSplitOptions.None);
                            if (stringToParse.Length == 3)
                            {
                                resultHomeNumber = Convert.ToInt32(stringToParse[0]);
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            // A non-numeric first part, or a null formula that throws in Split,
                            // returns the default of 1 at once, without checking later tags.
                            return 1;
                        }
                    }
                }
            }

            return resultHomeNumber;
        }

        public void DialogOK()
        {
            _view.DialogResult = true;
        }


        public void DialogCancel()
        {
            _view.DialogResult = false;
        }
    }
}
