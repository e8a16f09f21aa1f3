/*
 * Builds the results summary for one patient and one injury from that injury's completed
 * trainings. The constructor loads the trainings and the indication through the shared UnitOfWork.
 * It then derives the duration, the start and end dates and a weekly average, builds the strength
 * and cardio graph parameter lists, and creates one summary view model per exercise, each reading
 * the parameters selected at that moment. Parameter toggles come back through
 * OnGraphParamSelectionChanged and are passed on to every exercise summary of that kind. Graphs
 * stay hidden until GenGraphsCommand runs, and the PDF command gathers the graphs exposed at that
 * moment into report data for an options dialog reached via the Messenger.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Linq;

using LorraZo.Common;
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using LorraZo.DataAccess;
using static LorraZo.Model.Enums;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class SummaryTrainingsVM : ViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Nothing is thrown out of the constructor: every failing step sets IsVMOk to false with a
        /// LastVMError and returns, so callers must check IsVMOk before using the other properties.
        /// </summary>
        public SummaryTrainingsVM(ResultTrainingsViewModel parent, UnitOfWork uow, int patientID, int indicationID)
        {
            try
            {
                _parent = parent;
                // The unit of work comes from the caller and is shared with the child summaries;
                // Dispose here does not close it.
                _UoW = uow;


                // Fills _trainings by reference; the code below takes its first and last items as
                // the start and end of the training period.
                ErrorCodeApp tmpError = _UoW.Trainings.GetDateOrderedTrainingsDoneForInd(indicationID, out _trainings); 
                if (tmpError != ErrorCodeApp.NONE)
                {
                    this.IsVMOk = false;
                    this.LastVMError = tmpError;
                    return;
                }
                // A success code with no list still counts as a failure and is logged, so the rest
                // of the constructor can rely on _trainings being non-null.
                if (_trainings == null)
                {
                    ErrorLogFile.LogDate("SummaryTrainingsVM(): _trainings == null");
                    this.IsVMOk = false;
                    this.LastVMError = ErrorCodeApp.GEN_ERROR;
                    return;
                }
                this.PatientID = patientID;
                this.IndicationID = indicationID;
                // A missing indication does not stop construction: the name falls back to an empty
                // string.
                tmpError = _UoW.Indications.GetByPrimaryKey(indicationID, out _dbIndication);
                if (tmpError == ErrorCodeApp.NONE && _dbIndication != null)
                    IndicationName = LorraZo.DataAccess.GlobalData.Injury(_dbIndication.InjuryID);
                else
                    IndicationName = "";

                // An empty list makes FirstOrDefault return null, so reading CreationDate throws
                // and the catch below reports ErrorCreatingViewModel.
                DateTime firstDate = _trainings.FirstOrDefault().CreationDate;
                DateTime lastDate = _trainings.LastOrDefault().CreationDate;

                //BIZ:  Calc Duration
                TimeSpan ts = (lastDate - firstDate);
                // Whole seven-day spans, rounded down, plus one, so trainings within a single week
                // give 1 rather than 0. Example: 9 days between first and last gives 9 / 7 = 1.28,
                // truncated to 1, plus 1 = 2; the same day gives 0 + 1 = 1. TotalDays includes the
                // time of day, so 13.9 days still gives 2 while 14.0 gives 3.
                this.DurationWeeks = (int)(ts.TotalDays / 7.0) + 1;

                //BIZ:  Format Start Date
                this.StartDate = ConvertToDisplay.GetDateFormattedString(firstDate);

                //BIZ:  Format End Date
                this.EndDate = ConvertToDisplay.GetDateFormattedString(lastDate);

                // With trainings in ascending date order DurationWeeks is at least 1, so the
                // divisor is never zero. Example: 5 trainings over 2 weeks give 2.5, formatted
                // with one decimal as "2.5" in the current culture's decimal separator.
                double avgPerWk = (double)(this.TrainingCount) / (double)this.DurationWeeks;
                this.AvgTrainingPerWk = string.Format("{0:F1}", avgPerWk);

                //BIZ:  set inital visibility of graphs
                _areGraphsVisible = false;

                //BIZ:  init summary objects
                _graphStrengthParams = this.InitStrengthParams();
                _graphCardioParams = this.InitCardioParams();

                List<int> trainingIDs = _trainings.Select(t => t.TrainingID).ToList();
                // The parameter lists must be built first, because each exercise summary is
                // created with the IDs from GetDisplayedStrengthParams or
                // GetDisplayedCardioParams, and these return null while the lists are unset.
                this.InitAllExerciseSummaries(trainingIDs);

                // Strength exercise titles are listed before cardio ones; an exercise is included
                // only when its summary reports ExerProgressMade.
                this.ExercisesWithProgress = _summaryStrength != null ? _summaryStrength.Where(s => s.ExerProgressMade).Select(s => s.ExerciseTitle).ToList() : new List<string>();
                List<string> cardioExersWithProg = _summaryCardio != null ? _summaryCardio.Where(s => s.ExerProgressMade).Select(s => s.ExerciseTitle).ToList() : new List<string>();
                this.ExercisesWithProgress.AddRange(cardioExersWithProg);

                this.IsVMOk = true;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                this.IsVMOk = false;
                this.LastVMError = ErrorCodeApp.GEN_EXCEPTION;
            }
        }

        /// <summary>
        /// Load params for the graphs.
        /// </summary>
        private List<SummaryGraphParamVM> InitStrengthParams()
        {
            // Creates one graph parameter view model for each SummaryParamStrength value, passing
            // this view model, the enum's integer value and a display title from StringLibrary.
            List<SummaryGraphParamVM> retParams = new List<SummaryGraphParamVM>();

            IEnumerable<SummaryParamStrength> values = EnumUtil.GetValues<SummaryParamStrength>();

            // If EnumUtil returns null, the list stays empty instead of failing.
            if (values != null)
            {
                int enumVal;
                string strTitle;
                foreach (SummaryParamStrength param in values)
                {
                    enumVal = (int)param;
                    strTitle = StringLibrary.GetSummaryParamStrengthString(param);
                    retParams.Add(new SummaryGraphParamVM(this, enumVal, strTitle, true));
                }
            }

            return retParams;
        }

        private List<SummaryGraphParamVM> InitCardioParams()
        {
            // Same construction over the SummaryParamCardio values, kept in a separate list so
            // that OnGraphParamSelectionChanged can tell which kind of summary a toggled parameter
            // belongs to.
            List<SummaryGraphParamVM> retParams = new List<SummaryGraphParamVM>();

            IEnumerable<SummaryParamCardio> values = EnumUtil.GetValues<SummaryParamCardio>();

            if (values != null)
            {
                int enumVal;
                string strTitle;
                foreach (SummaryParamCardio param in values)
                {
                    enumVal = (int)param;
                    strTitle = StringLibrary.GetSummaryParamCardioString(param);
                    retParams.Add(new SummaryGraphParamVM(this, enumVal, strTitle, true));
                }
            }

            return retParams;
        }
        private void InitAllExerciseSummaries(List<int> trainingIDs)
        {
            // Both lists are assigned before any early return, so after this method they are never
            // null, only possibly empty.
            _summaryStrength = new List<SummaryStrengthVM>();
            _summaryCardio = new List<SummaryCardioVM>();

            //BIZ: build a collection of all stretch exercise in all the trainings
            List<int> trainStretchExercises = _UoW.Trainings.GetTrainStageExerIDsForTrainings(trainingIDs);

            // A null ID list leaves both summaries empty, and ExercisesWithProgress then ends up
            // empty too.
            if (trainStretchExercises == null)
                return;

            //BIZ: loop thru each unique exercise and make a exerciseVM from it
            SeriesType series;
            foreach (int trainStageExerID in trainStretchExercises)
            {
                // The exercise's series type decides which kind of summary is built; series other
                // than the four in the cases below are skipped.
                series = GlobalData.ExerIDTestID_Series(trainStageExerID);

                switch (series)
                {
                    case SeriesType.SERIES_STRENGTH:

                        // Each summary receives the full list of training IDs and the parameter
                        // IDs selected right now; a summary whose IsValid is false is dropped, so
                        // it never appears in the graphs, the progress list or the PDF.
                        SummaryStrengthVM strength = new SummaryStrengthVM(this, _UoW, trainStageExerID, trainingIDs,
                                                                            this.GetDisplayedStrengthParams());
                        if (strength != null && strength.IsValid())
                        {
                            _summaryStrength.Add(strength);
                        }
                        break;

                    // All three cardio series share one summary type.
                    case SeriesType.SERIES_CARDIO:
                    case SeriesType.SERIES_MILL:
                    case SeriesType.SERIES_MOTION:

                        SummaryCardioVM cardio = new SummaryCardioVM(this, _UoW, trainStageExerID, trainingIDs,
                                                                            this.GetDisplayedCardioParams());
                        if (cardio != null && cardio.IsValid())
                        {
                            _summaryCardio.Add(cardio);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion Constructor

        #region Data

        ResultTrainingsViewModel _parent;
        private List<SummaryStrengthVM> _summaryStrength;
        private List<SummaryGraphParamVM> _graphStrengthParams;
        private bool _areGraphsVisible;
        private UnitOfWork _UoW;
        private List<SummaryCardioVM> _summaryCardio;
        private List<SummaryGraphParamVM> _graphCardioParams;
        private List<Training> _trainings;
        private Indication _dbIndication;

        RelayCommand _genGraphsCommand;
        RelayCommand _hideGraphsCommand;
        RelayCommand _generateTrainingPdfCommand;

        #endregion Data

        #region Properties

        public int PatientID { get; private set; }

        public int IndicationID { get; private set; }

        public string IndicationName { get; private set; }

        /// <summary>
        /// Reads the loaded list directly, so it holds a value only once the constructor has passed
        /// the null check on _trainings.
        /// </summary>
        public int TrainingCount
        {
            get { return _trainings.Count; }
        }

        /// <summary>
        /// The number of Weeks the trainings have been taking place
        /// e.g. One week means all the training have been completed in the same week.
        /// </summary>
        public int DurationWeeks { get; private set; }
        public string StartDate { get; private set; }

        public string EndDate { get; private set; }

        public string AvgTrainingPerWk { get; private set; }

        public List<string> ExercisesWithProgress { get; private set; }
     
        /// <summary>
        /// Returns true if progress detected in any of the exercises shown.
        /// </summary>
        public bool TrainingProgressMade { 
            get 
            { 
                return (this.ExercisesWithProgress.Count > 0); 
            }    
        }


        public bool AreGraphsVisible
        {
            get
            {
                return _areGraphsVisible;
            }
            set
            {
                // Equal values return early; otherwise SummaryStrength and SummaryCardio are also
                // raised as changed, because their getters depend on this flag.
                if (value == _areGraphsVisible)
                    return;
                _areGraphsVisible = value;
                OnPropertyChanged("AreGraphsVisible");
                OnPropertyChanged("SummaryStrength");
                OnPropertyChanged("SummaryCardio");
            }
        }

        public List<SummaryStrengthVM> SummaryStrength
        {
            get
            {
                // While graphs are hidden, bindings get a fresh empty list instead of the stored
                // summaries. GenerateTrainingPdf reads the same property, so the report carries
                // graphs only after GenGraphs has run.
                if (!AreGraphsVisible)
                    return new List<SummaryStrengthVM>();

                return _summaryStrength;
            }
        }

        public List<SummaryGraphParamVM> GraphStrengthParams
        {
            get { return _graphStrengthParams; }
        }

        public List<SummaryCardioVM> SummaryCardio
        {
            get
            {
                if (!AreGraphsVisible)
                    return new List<SummaryCardioVM>();

                return _summaryCardio;
            }
        }

        public List<SummaryGraphParamVM> GraphCardioParams
        {
            get { return _graphCardioParams; }
        }

        public bool Busy
        {
            get
            {
                return false;
            }
        }

        #endregion Properties

        #region Methods

        #region IsVMOk

        public bool IsVMOk
        {
            get;
            set;
        }

        public ErrorCodeApp LastVMError
        {
            get;
            set;
        }
        #endregion IsVMOk

        /// <summary>
        /// Create graphs.
        /// </summary>
        public ICommand GenGraphsCommand
        {
            get
            {
                if (_genGraphsCommand == null)
                    _genGraphsCommand = new RelayCommand(param => this.GenGraphs());
                return _genGraphsCommand;
            }
        }
        public ICommand HideGraphsCommand
        {
            get
            {
                if (_hideGraphsCommand == null)
                    _hideGraphsCommand = new RelayCommand(param => this.HideGraphs());
                return _hideGraphsCommand;
            }
        }

        public ICommand GenerateTrainingPdfCommand
        {
            get
            {
                if (_generateTrainingPdfCommand == null)
                    _generateTrainingPdfCommand = new RelayCommand(param => this.GenerateTrainingPdf());
                return _generateTrainingPdfCommand;
            }
        }

        void GenGraphs()
        {
            try
            {
                // Only switches visibility; the summaries were already built in the constructor,
                // so no data is loaded here.
                AreGraphsVisible = true;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        void HideGraphs()
        {
            AreGraphsVisible = false;
        }

        void GenerateTrainingPdf()
        {
            #region Init report data

            CompanyInfo companyInfo;
            string strLogoImageDir;
            // A separate, short-lived unit of work reads the company info and settings and is
            // disposed at the end of the block; the shared _UoW is used only for the patient
            // lookup below.
            using (UnitOfWork uow = new UnitOfWork())
            {
                companyInfo = uow.UserSettings.GetCompanyInfo();
                // The logo path is the temp files directory, a backslash, and the logo file name,
                // both taken from system settings.
                strLogoImageDir = uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH) + "\\" +
                                    uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.COMPANY_LOGO_DIR);
            }
                #region Patient, Indication

                Patient dbPatient = null;
                // A patient ID of zero or less skips the lookup, so the report gets a null
                // patient.
                if (this.PatientID > 0)
                    dbPatient = _UoW.Patients.GetByPrimaryKey(this.PatientID);

                // The report takes a list of indications; this one holds only the current one,
                // which is null if its lookup failed in the constructor.
                List<Indication> indCollection = new List<Indication>() { _dbIndication };

                #endregion Patient, Indication
                #region graphData

                //collate graph data sets
                
                #region strength

                //combine the property gid and exercise id
                //sort by exercisegarphid and then exercise id
                ObservableCollection<GraphDataViewModel> strGraphData;
                List<GraphDataViewModel> strGraphCol = new List<GraphDataViewModel>();
                // Reads the visibility-gated property, so while graphs are hidden this loop adds
                // nothing.
                foreach (SummaryStrengthVM item in this.SummaryStrength)
                {
                    strGraphData = item.SummaryExerciseGraphs; //the set of exercises graphs in this training [e.g. Shoulder: flexion, abduction, sagittal plane]
                    foreach (GraphDataViewModel gdata in strGraphData)
                    {
                        // The title and sort changes below are made on the result of
                        // ObjectClone.Clone; gdata is only read from.
                        GraphDataViewModel graph = LorraZo.Common.DeepClone.ObjectClone.Clone(gdata);

                        // The graph's own title moves to the Y axis and the exercise title becomes
                        // the graph title, so each report chart is headed by its exercise.
                        graph.YAxisTitle = gdata.GraphTitle; //e.g. Maximum Heart Rate
                        graph.GraphTitle = item.ExerciseTitle; //e.g. Strength: Shourlder
                        // Sort keys are shifted for the report: SortID2 takes the graph's original
                        // SortID1 and SortID1 becomes the exercise ID. Example: exercise 12 with
                        // graphs sorted 1 and 2 gives the pairs (12,1) and (12,2), so ordering by
                        // SortID1 then SortID2 groups the graphs by exercise.
                        graph.SortID2 = gdata.SortID1;
                        graph.SortID1 = item.ExerciseID;
                        strGraphCol.Add(graph);
                    }
                }

                
                #endregion strength
                #region cardio

                ObservableCollection<GraphDataViewModel> cardGraphData;
                List<GraphDataViewModel> cardGraphCol = new List<GraphDataViewModel>();
                // Same reshaping as the strength loop, applied to the cardio summaries and
                // collected separately for the report.
                foreach (SummaryCardioVM item in this.SummaryCardio)
                {
                    cardGraphData = item.SummaryExerciseGraphs; //the set of exercises graphs in this training [e.g. Shoulder: flexion, abduction, sagittal plane]
                    foreach (GraphDataViewModel gdata in cardGraphData)
                    {
                        GraphDataViewModel graph = LorraZo.Common.DeepClone.ObjectClone.Clone(gdata);

                        graph.YAxisTitle = gdata.GraphTitle; //e.g. Maximum Heart Rate
                        graph.GraphTitle = item.ExerciseTitle; //e.g. Strength: Shourlder
                        graph.SortID2 = gdata.SortID1;
                        graph.SortID1 = item.ExerciseID;
                        cardGraphCol.Add(graph);
                    }
                }

                #endregion cardio
                #endregion graphdata

                ReportTrainingResultsData rptData = new ReportTrainingResultsData
                {
                    PatientData = dbPatient, //BIZ: must pass it in as we don't load it in the VM data
                    IndicationData = indCollection, //BIZ: must pass it in as we don't load it in the VM data
                    CompanyDetails = companyInfo,
                    LogoImageDir = strLogoImageDir,
                    StrengthGraphCollection = strGraphCol,
                    CardioGraphCollection = cardGraphCol
                };

                #endregion Init report data

            TrainingPDFOptionsViewModel resultsPDFOptionsDialog = new TrainingPDFOptionsViewModel(rptData);
            // The report data goes out wrapped in TrainingPDFOptionsViewModel under the
            // SHOW_DIALOG_TRAINING_PDF_OPTIONS message, to whatever has registered for that key;
            // nothing comes back to this method.
            Messenger.NotifyColleagues("SHOW_DIALOG_TRAINING_PDF_OPTIONS", resultsPDFOptionsDialog);

        }
        #endregion Methods

        #region OnParamSelectionChanged
        /// <summary>
        /// Called when one of the SummaryGraphParamVMs in this class fires the ParamSelectionChange event.
        /// </summary>
        /// <param name="item">specific graph parameter item</param>
        public void OnGraphParamSelectionChanged(SummaryGraphParamVM item)
        {
            // The strength list is checked first. A parameter found in neither list is ignored,
            // and so is one whose summary list is null.
            if (_graphStrengthParams != null &&
                _graphStrengthParams.Contains(item))
            {
                if (_summaryStrength == null)
                    return;
 
                foreach (SummaryStrengthVM strength in _summaryStrength)
                {
                    // Every exercise summary of that kind is told to show or hide the same graph
                    // ID, so one toggle affects all exercises at once.
                    if (item.IsSelected)
                        strength.OnShowGraphID(item.GraphID);
                    else
                        strength.OnHideGraphID(item.GraphID);
                }
            }
            else if (_graphCardioParams != null &&
                _graphCardioParams.Contains(item))
            {
                if (_summaryCardio == null)
                    return;

                foreach (SummaryCardioVM cardio in _summaryCardio)
                {
                    if (item.IsSelected)
                        cardio.OnShowGraphID(item.GraphID);
                    else
                        cardio.OnHideGraphID(item.GraphID);
                }
            }
        }
        #endregion OnParamSelectionChanged

        #region Helper

        /// <summary>
        /// Returns the IDs of the selected parameters, possibly an empty list, or null if the list
        /// has not been built yet.
        /// </summary>
        List<int> GetDisplayedStrengthParams()
        {
            if (_graphStrengthParams == null)
                return null;

            return _graphStrengthParams.Where(p => p.IsSelected).Select(p => p.GraphID).ToList();
        }

        /// <summary>
        /// Cardio counterpart of GetDisplayedStrengthParams, with the same null and empty cases.
        /// </summary>
        List<int> GetDisplayedCardioParams()
        {
            if (_graphCardioParams == null)
                return null;

            return _graphCardioParams.Where(p => p.IsSelected).Select(p => p.GraphID).ToList();
        }

        #endregion Helper

        #region IDisposable Members

        /// <summary>
        /// Makes the child cleanup run once. If a child Dispose throws, the remaining children are
        /// skipped, the flag stays false and base.Dispose still runs from the finally block.
        /// </summary>
        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                try
                {
                    // Dispose managed resources.
                    if (disposing)
                    {
                        //SummaryTrainings
                        if (_summaryStrength != null)
                        {
                            // Child view models are disposed before each list is dropped; _UoW and
                            // _trainings are left alone, because the unit of work came from the
                            // constructor's caller.
                            foreach (SummaryStrengthVM svm in _summaryStrength)
                            {
                                if (svm != null)
                                    svm.Dispose();
                            }
                            _summaryStrength = null;
                        }
                        if (_graphStrengthParams != null)
                        {
                            foreach (SummaryGraphParamVM svm in _graphStrengthParams)
                            {
                                if (svm != null)
                                    svm.Dispose();
                            }
                            _graphStrengthParams = null;
                        }

                        if (_summaryCardio != null)
                        {
                            foreach (SummaryCardioVM svm in _summaryCardio)
                            {
                                if (svm != null)
                                    svm.Dispose();
                            }
                            _summaryCardio = null;
                        }
                        if (_graphCardioParams != null)
                        {
                            foreach (SummaryGraphParamVM svm in _graphCardioParams)
                            {
                                if (svm != null)
                                    svm.Dispose();
                            }
                            _graphCardioParams = null;
                        }
                    }

                    // Call the appropriate methods to clean up 
                    // unmanaged resources here.
                    // If disposing is false, 
                    // only the following code is executed.

                    // Note disposing has been done.
                    disposed = true;

                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // don't do any work below here!!! incase bool is changed incorrectly
                    base.Dispose(disposing);
                }
            }
        }

        #endregion IDisposable Members
    }
}
