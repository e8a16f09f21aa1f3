/*
 * Coordinates the screens used to build one patient's training sessions for one indication. The
 * screens are a session list, a session detail that is a preview, edit or result view model, and
 * side lists whose items open in one preview sub-sheet at a time. The session mode decides whether
 * the program list or the options panel is exposed, and each switch of mode disposes or replaces
 * the detail view model. Side-list callbacks open a single sub-sheet and close the rest. Add and
 * merge requests go to the current edit view model and are dropped when no session is being
 * edited. Saving, cancelling and going back all route through the same mode methods, and Dispose
 * releases every child sheet still held.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Common;
using LorraZo.DBHelper;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using ActivityState = LorraZo.Model.Enums.ActivityState;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Repositories;
using LorraZo.StringResource;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Every child view model built here receives this instance as its owner, and the public On...
    /// methods are the entry points the children and the parent workspace call into. Most of them
    /// catch, log and report failures instead of letting them reach the caller.
    /// </summary>
    public class TrainingProgramCreationViewModel: ViewModelBase,  IPatientWorkspaceViewModel,  ITrainingEditor
    {
        #region members

        /// <summary>
        /// Passed to every child view model that loads patient data; set once in the constructor
        /// and never changed.
        /// </summary>
        private int _patientID;
        /// <summary>
        /// Passed to each TrainingProgramViewModel that is created, and compared with the parent's
        /// active indication in IsThisActiveTrainingProgram.
        /// </summary>
        private int _indicationID;

        /// <summary>
        /// Session list sheet, built eagerly at construction and rebuilt by the TrainingProgram
        /// getter if the field is null; the show and save handlers tell it which item is current.
        /// </summary>
        private TrainingProgramViewModel  _trainingProgram;
        /// <summary>
        /// Points at whichever of _sessionPreview, _sessionEdit or _sessionResult is current, or is
        /// null in initial mode; the detail area reads it through SessionDetail.
        /// </summary>
        private ISessionDetail            _sessionDetail;  
        /// <summary>
        /// One of INITIAL, PREVIEW or EDIT; EDIT makes the TrainingProgram getter return null and
        /// exposes TrainingOptions instead.
        /// </summary>
        private ModeTrainSession          _sessionMode;
        private SessionPreviewVM          _sessionPreview;
        /// <summary>
        /// Non-null only while a session is being edited; every add, merge, unmerge and save
        /// request tests it and does nothing without it.
        /// </summary>
        private SessionEditVM             _sessionEdit;
        private SessionResultVM           _sessionResult;
        /// <summary>
        /// Created lazily by the TrainingOptions getter in EDIT mode and kept afterwards, so a
        /// later edit can collapse it.
        /// </summary>
        private TrainingOptionsViewModel  _options;
        private TrainingListViewModel     _generalFavs;
        private TrainingQuickstartViewModel _quickstarts;
        private TrainingEquipmentViewModel _equipment;
        private TrainingProtStrengthViewModel _protStrength;
        private TrainingProtCardioViewModel  _protCardio;
        
        /// <summary>
        /// The sub-sheet fields (favourite, quickstart, machine detail, strength and cardio
        /// previews) feed the sub-sheet area; each Display... method closes the other four, so at
        /// most one of them is non-null at a time.
        /// </summary>
        private TrainingPreviewViewModel      _favPreview;
        private QuickstartTrainPreviewVM  _quickstartPreview;
        private MachineDetailViewModelBase _machineDetail;
        private ProtocolStrengthPreviewVM _protStrengthPreview;
        /// <summary>
        /// Holds the exercise selection read as SelectedExerIDs when a strength protocol is added;
        /// created on first read of ProtStrengthEquip and not cleared when the preview closes.
        /// </summary>
        private ProtocolStrengthEquipVM   _protStrengthEquip;
        private ProtocolCardioPreviewVM   _protCardioPreview;
        /// <summary>
        /// Cardio counterpart of _protStrengthEquip, read when a cardio protocol is added.
        /// </summary>
        private ProtocolCardioEquipVM     _protCardioEquip;

        /// <summary>
        /// Owning patient workspace, used for the indication name, delete requests and
        /// unexpected-exception reports; dereferenced without a null check in the catch blocks and
        /// getters, so it must be set.
        /// </summary>
        PatientDetailsViewModel           _parent;
        
        #endregion members

        #region construction

        /// <summary>
        /// The identifiers are stored before the sheets are built because
        /// InitialiseTrainingProgramSheets passes them to the new TrainingProgramViewModel. On
        /// failure the object is still constructed, with IsVMOk false and LastVMError set, and
        /// message registration is skipped, so callers must test IsVMOk before using it.
        /// </summary>
        public TrainingProgramCreationViewModel(PatientDetailsViewModel parent, int patientID, int indicationID)
        {
            _parent = parent;
            _patientID = patientID;
            _indicationID = indicationID;

            // initialize Training Program Creation model
            ErrorCodeApp err = InitialiseTrainingProgramSheets();
            if (ErrorCodeApp.NONE != err)
            {
                IsVMOk = false;
                LastVMError = err;
                return;
            }

            RegisterForMessages();

            IsVMOk = true;
        }

        // create new high-level sheets, and destroy previous instances
        private ErrorCodeApp InitialiseTrainingProgramSheets()
        {
            ErrorCodeApp err = ErrorCodeApp.NONE;
            try
            {
                // Only the program list is built eagerly. Every other sheet starts null and is
                // created later by its property getter or by the mode methods.
                _trainingProgram   = new TrainingProgramViewModel(this, _patientID, _indicationID);
                _sessionDetail     = null;
                _sessionPreview    = null; 
                _sessionEdit       = null;
                _sessionResult     = null;
                _options           = null; 
                _generalFavs       = null; 
                _quickstarts       = null; 
                _equipment         = null; 
                _protStrength      = null; 
                _protCardio        = null; 
                _favPreview        = null; 
                _quickstartPreview = null; 
                _machineDetail     = null; 
                _protStrengthPreview = null; 
                _protStrengthEquip   = null; 
                _protCardioPreview   = null; 
                _protCardioEquip     = null; 

                // INITIAL means no session detail is shown: TrainingProgram returns the list and
                // TrainingOptions returns null.
                _sessionMode = ModeTrainSession.INITIAL;
            }
            catch (Exception ex)
            {
                // A failure is logged and turned into VMInternalError, which the constructor
                // copies into LastVMError.
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : InitialiseTrainingProgramSheets()");
                ErrorLogFile.LogException(ex);
                err = ErrorCodeApp.GEN_ERROR;
            }
            return err;
        }

        // register for messages
        private void RegisterForMessages()
        {
        }

        // unregister from messages
        public void UnregisterMessages()
        {
            // Removes every registration this instance holds with the messenger; Dispose calls it
            // before releasing the child sheets.
            Messenger.Unregister(this);
        }

        // reregister for messages
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion construction

        #region properties

        // whenever the TrainingProgram sheet is requested, we want to create a reference to it, as it may have been destroyed previously
        public TrainingProgramViewModel TrainingProgram
        {
            get 
            {
                // Returns null in EDIT mode so the view drops the program list while a session is
                // edited. In any other mode the list is rebuilt if the field was cleared, using
                // the stored patient and indication.
                if (_sessionMode == ModeTrainSession.EDIT) return null;
                if (null == _trainingProgram)
                    _trainingProgram = new TrainingProgramViewModel(this, _patientID, _indicationID);
                return _trainingProgram;
            }
        }

        // whenever the TrainingOptions sheet is requested, we want to create a reference to it, as it may have been destroyed previously
        public TrainingOptionsViewModel TrainingOptions
        {
            get 
            {
                // Mirror of TrainingProgram: the options panel exists only in EDIT mode. The
                // instance is kept across mode changes so GoToTrainingProgramEditMode can collapse
                // it on the next edit.
                if (SessionMode != ModeTrainSession.EDIT)
                    return null;
                if (null == _options)
                    _options = new TrainingOptionsViewModel(this);  
                return _options; 
            }
        }

        // whenever the TrainingFavs sheet is requested, we want to create a reference to it
        public TrainingListViewModelBase TrainingFavs
        {
            get
            {
                // if the favourites sheet has been destroyed, recreate it
                if (null == _generalFavs)
                {
                    // The list's own IsVMOk decides whether the view receives the sheet or null.
                    _generalFavs = new TrainingListViewModel(this, Strings.Label_Favourites);
                    if (!_generalFavs.IsVMOk) return null;
                }
                return _generalFavs;
            }
        }

        // whenever the TrainingQuickstart sheet is requested, we want to create a reference to it
        public TrainingQuickstartViewModel TrainingQuickstarts
        {
            get
            {
                // The quickstart, equipment and protocol list sheets are each created on first
                // read and then kept until Dispose. None of these getters raises a property
                // change, so the view binds to one instance per list.
                if (null == _quickstarts)
                    _quickstarts = new TrainingQuickstartViewModel(this);
                return _quickstarts;
            }
        }

        // whenever the TrainingEquipment sheet is requested, we want to create a reference to it
        public TrainingEquipmentViewModel TrainingCustomise
        {
            get
            {
                // OnTrainingCustomiseOption fills this same field, so the getter and that handler
                // share one equipment sheet.
                if (null == _equipment)
                    _equipment = new TrainingEquipmentViewModel(this);
                return _equipment;
            }
        }

        // whenever any of the TrainingProt... sheets is requested, we want to create a reference to it
        public TrainingProtStrengthViewModel TrainingProtStrength
        {
            get
            {
                if (null == _protStrength)
                    _protStrength = new TrainingProtStrengthViewModel(this);
                return _protStrength;
            }
        }
        public TrainingProtCardioViewModel TrainingProtCardio
        {
            get
            {
                if (null == _protCardio)
                    _protCardio = new TrainingProtCardioViewModel(this);
                return _protCardio;
            }
        }

        public ISessionDetail SessionDetail
        {
            get { return _sessionDetail; }
            set
            {
                // A change is raised only when a different object is assigned, so assigning the
                // current detail again does not rebuild the detail view.
                if (value == _sessionDetail) return;
                _sessionDetail = value;
                OnPropertyChanged("SessionDetail");
            }
        }

        public ModeTrainSession SessionMode
        {
            get { return _sessionMode; }
            set
            {
                // Both TrainingProgram and TrainingOptions are re-raised because their getters
                // read the mode. For example, going from INITIAL to EDIT makes TrainingProgram
                // return null and makes TrainingOptions create or return the options sheet.
                if (value == _sessionMode) return;
                _sessionMode = value;
                OnPropertyChanged("SessionMode");
                OnPropertyChanged("TrainingProgram");       // either TP or TO are visible, but not both
                OnPropertyChanged("TrainingOptions");
            }
        }

        public TrainingPreviewViewModel FavPreview
        {
            get { return _favPreview; }
            set
            {
                // Each preview setter also raises SubSheetEnabled, because that flag is computed
                // from all five preview properties and has no backing field.
                if (value == _favPreview) return;
                _favPreview = value;
                OnPropertyChanged("FavPreview");
                OnPropertyChanged("SubSheetEnabled");
            }
        }

        public QuickstartTrainPreviewVM QuickstartPreview
        {
            get { return _quickstartPreview; }
            set
            {
                if (value == _quickstartPreview) return;
                _quickstartPreview = value;
                OnPropertyChanged("QuickstartPreview");
                OnPropertyChanged("SubSheetEnabled");
            }
        }

        public MachineDetailViewModelBase MachineDetail
        {
            get { return _machineDetail; }
            set
            {
                if (value == _machineDetail) return;
                _machineDetail = value;
                OnPropertyChanged("MachineDetail");
                OnPropertyChanged("SubSheetEnabled");
            }
        }

        public ProtocolStrengthPreviewVM ProtStrengthPreview
        {
            get { return _protStrengthPreview; }
            set
            {
                if (value == _protStrengthPreview) return;
                _protStrengthPreview = value;
                OnPropertyChanged("ProtStrengthPreview");
                OnPropertyChanged("SubSheetEnabled");
            }
        }

        public ProtocolStrengthEquipVM ProtStrengthEquip
        {
            get 
            {
                // Created on first read, including the read from OnProtStrengthPreviewAdded, so
                // SelectedExerIDs never comes from a null sheet; there is no setter, and the
                // instance lives until Dispose.
                if (null == _protStrengthEquip)
                    _protStrengthEquip = new ProtocolStrengthEquipVM(this);
                return _protStrengthEquip;
            }
        }

        public ProtocolCardioPreviewVM ProtCardioPreview
        {
            get { return _protCardioPreview; }
            set
            {
                if (value == _protCardioPreview) return;
                _protCardioPreview = value;
                OnPropertyChanged("ProtCardioPreview");
                OnPropertyChanged("SubSheetEnabled");
            }
        }

        public ProtocolCardioEquipVM ProtCardioEquip
        {
            get 
            {
                // Same lazy creation as ProtStrengthEquip, for the cardio exercise selection.
                if (null == _protCardioEquip)
                    _protCardioEquip = new ProtocolCardioEquipVM(this);
                return _protCardioEquip;
            }
        }

        // true if the subsheet is visible (in one of the preview modes)
        public bool SubSheetEnabled         
        {
            get
            {
                // For example, with only MachineDetail set the result is true; after
                // CancelAllLowLevelSheets all five are null and it is false. The two Equip sheets
                // are not part of the test.
                return (null != FavPreview ||
                        null != QuickstartPreview ||
                        null != MachineDetail ||
                        null != ProtStrengthPreview ||
                        null != ProtCardioPreview);
            }
        }

        public int PatientID
        {
            get { return _patientID; }
        }

        #endregion properties

        #region handlers for Messages

        public string IndicationName
        {
            // Reads the parent's currently selected indication name rather than a name looked up
            // from _indicationID, so it follows whatever the parent has selected.
            get { return _parent.SelectedIndicationName; }
        }

        public bool IsThisActiveTrainingProgram
        {
            // True when the parent's active indication is the one this view model was built for;
            // for example, an active ID of 7 and an _indicationID of 7 gives true.
            get { return (_parent.ActiveIndicationID == _indicationID); }
        }

        #endregion handlers for Messages

        #region IPatientWorkspaceViewModel Interface

        // model state for this sheet
        public bool IsVMOk { get; set; }
        /// <summary>
        /// Set together with IsVMOk by the constructor: false plus the error code when sheet
        /// initialisation failed, true otherwise.
        /// </summary>
        public ErrorCodeApp LastVMError { get; set; }

        // show training Customise option
        public ErrorCodeApp OnTrainingCustomiseOption()
        {
            // Unlike the sheet handlers further down, the option handlers report failure through
            // the returned code and the parent, without posting a status dialog.
            ErrorCodeApp err = ErrorCodeApp.NONE;
            try
            {
                // Creates the equipment sheet if needed and, only while a session is being edited,
                // brings it in line with the edited concept before the sub-sheets are closed.
                if (null == _equipment)
                    _equipment = new TrainingEquipmentViewModel(this);
                if (null != _equipment)
                    if (null != _sessionEdit)
                        _equipment.SynchroniseWithConceptTraining(_sessionEdit);
                // Closing all sub-sheets also clears the equipment list selection through
                // CancelMachineDetailMode, so the equipment sheet opens with no device picked.
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingCustomiseOption()");
                ErrorLogFile.LogException(ex);
                _parent.OnUnexpectedException();
                err = ErrorCodeApp.GEN_ERROR;
            }
            return err;
        }

        // show Favourites option
        public ErrorCodeApp OnTrainingFavouritesOption()
        {
            ErrorCodeApp err = ErrorCodeApp.NONE;
            try
            {
                // Only the selection is dropped, and CancelAllLowLevelSheets repeats this through
                // CancelFavPreview. CancelIncludes is not called, so included favourites stay
                // merged in the concept.
                FavTrainingListCancelSelection();
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingFavouritesOption()");
                ErrorLogFile.LogException(ex);
                _parent.OnUnexpectedException();
                err = ErrorCodeApp.GEN_ERROR;
            }
            return err;
        }

        // show Quickstart option
        public ErrorCodeApp OnTrainingQuickstartOption()
        {
            ErrorCodeApp err = ErrorCodeApp.NONE;
            try
            {
                // Same pattern as the favourites option: clear this list's selection, then close
                // every sub-sheet. The two protocol options below follow it too.
                QuickstartCancelSelection();
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingQuickstartOption()");
                ErrorLogFile.LogException(ex);
                _parent.OnUnexpectedException();
                err = ErrorCodeApp.GEN_ERROR;
            }
            return err;
        }

        // show Prot Strength option
        public ErrorCodeApp OnTrainingProtStrengthOption()
        {
            ErrorCodeApp err = ErrorCodeApp.NONE;
            try
            {
                ProtStrengthCancelSelection();
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingProtStrengthOption()");
                ErrorLogFile.LogException(ex);
                _parent.OnUnexpectedException();
                err = ErrorCodeApp.GEN_ERROR;
            }
            return err;
        }

        // show Prot Cardio option
        public ErrorCodeApp OnTrainingProtCardioOption()
        {
            ErrorCodeApp err = ErrorCodeApp.NONE;
            try
            {
                ProtCardioCancelSelection();
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingProtCardioOption()");
                ErrorLogFile.LogException(ex);
                _parent.OnUnexpectedException();
                err = ErrorCodeApp.GEN_ERROR;
            }
            return err;
        }

        #endregion IPatientWorkspaceViewModel Interface

        #region handlers for Messages

        // the selection has been changed, so manage the device detail for the associated machine
        public void OnEquipmentItemSelectionChanged(TrainingEquipmentViewModel equip, DisplayItemSelectableViewModel item)
        {
            // Stays null for an unknown series type, and passing null to DisplayMachineDetailSheet
            // closes any open device detail.
            MachineDetailViewModelBase machineDetail = null;

            try
            {
                // get the machine type for this selection
                SeriesType type = SeriesType.NONE;
                // The unit of work is disposed right after the single lookup, so it is not held
                // open while the detail view model is built.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    type = uow.Machines.GetSeriesTypeFromMachine(item.DeviceId);
                }
                // The series type picks the detail class; for example, CARDIO builds a
                // CardioMachineDetailViewModel for item.DeviceId. Each detail receives the
                // equipment sheet passed in as its first argument, yet it is stored, replaced and
                // disposed through this view model.
                switch (type)
                {
                case SeriesType.SERIES_STRENGTH:
                    machineDetail = new StrengthMachineDetailViewModel(equip, item.DeviceId, _patientID);
                    break;
                case SeriesType.SERIES_CARDIO:
                    machineDetail = new CardioMachineDetailViewModel(equip, item.DeviceId, _patientID);
                    break;
                case SeriesType.SERIES_MILL:
                    machineDetail = new MillMachineDetailViewModel(equip, item.DeviceId, _patientID);
                    break;
                case SeriesType.SERIES_MOTION:
                    machineDetail = new MotionMachineDetailViewModel(equip, item.DeviceId, _patientID);
                    break;
                default:
                    machineDetail = null;
                    break;
                }

                DisplayMachineDetailSheet(machineDetail);
            }
            catch (Exception ex)
            {
                // Sheet handlers catch every exception: they log it, post a status dialog through
                // SHOW_DIALOG_STATUS and tell the parent, so the calling sheet never sees the
                // exception.
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnEquipmentItemSelectionChanged()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // item sent from machine detail for incrementation in concept
        public void OnTrainingItemAdd(MachineDetailViewModelBase item)
        {
            try
            {
                // Ignored outside edit mode, because _sessionEdit is null there.
                if (null != _sessionEdit)
                    _sessionEdit.AddTrainingItemToConcept(item);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingItemAdd()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        public void OnMachineDetailCloseRequest()
        {
            try
            {
                // Disposes the device detail, clears it through the property so SubSheetEnabled
                // updates, and drops the equipment list selection.
                CancelMachineDetailMode();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnMachineDetailCloseRequest()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Favourites sheet to show preview
        public void OnFavPreviewEnabled(TrainingViewModelBase training)
        {
            try
            {
                // Opening the favourite preview also closes the other four sub-sheets.
                DisplayFavPreviewSheet(training);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnFavPreviewEnabled()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Favourites sheet to include item in concept
        public void OnFavPreviewAdded(TrainingViewModelBase training)
        {
            try
            {
                // Merges the whole favourite training into the concept and does nothing when no
                // session is being edited. The preview itself stays open.
                if (null != _sessionEdit)
                    _sessionEdit.MergeTraining(training);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnFavPreviewAdded()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Favourites sheet to include/exclude item in concept
        public void OnFavCheckboxChanged(TrainingViewModelBase training)
        {
            try
            {
                if (null == _sessionEdit)
                    return;

                // The checkbox state sets the direction: IsIncluded true merges the training into
                // the edited concept, and false unmerges it.
                if (training.IsIncluded)
                {
                    _sessionEdit.MergeTraining(training);
                }
                else
                {
                    _sessionEdit.UnmergeTraining(training);
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnFavCheckboxChanged()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Favourites preview to cancel
        public void OnFavPreviewCancelled()
        {
            try
            {
                CancelFavPreview();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnFavPreviewCancelled()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Favourites sheet to change selection
        public void OnFavSelectionChanged(TrainingViewModelBase training)
        {
            // Follows the list only when a preview is already open; a selection change never opens
            // one. A null training closes the preview, a different TrainingID disposes and
            // replaces it, and the same ID keeps the current instance.
            if (null == FavPreview) return;
            if (null == training)
                FavPreview = null;
            else
            {
                // replace the preview if it shows a different training
                if (null != FavPreview && FavPreview.TrainingID != training.TrainingID)
                {
                    if (null != FavPreview)
                        FavPreview.Dispose();
                    FavPreview = null;
                }
                if (null == FavPreview)
                    FavPreview = new TrainingPreviewViewModel(this, training);
            }
        }

        // request from Quickstart sheet to show preview
        public void OnQuickstartPreviewEnabled(QuickstartNameViewModel item)
        {
            // No try/catch here, so an exception while the quickstart preview is built reaches the
            // calling sheet.
            DisplayQuickstartPreviewSheet(item);      
        }

        // request from Quickstart preview to include item in concept
        public void OnQuickstartPreviewAdded(TrainItemViewModelBase item, TrainStage trainingStage)
        {
            // Adds one quickstart item to the given training stage of the concept and does nothing
            // when no session is being edited.
            if (null != _sessionEdit)
                _sessionEdit.AddQuickstartItemToConcept(item, trainingStage);
        }

        // request from Quickstart preview to cancel
        public void OnQuickstartPreviewCancelled()
        {
            CancelQuickstartPreview();
        }

        // request from Quickstart sheet to change selection
        public void OnQuickstartSelectionChanged(QuickstartNameViewModel item)
        {
            // As with favourites, only an open preview follows the selection: null closes it, and
            // a different QuickstartID builds a new preview for this patient.
            if (null == QuickstartPreview)
                return;
            else
            {
                if (null == item)
                    QuickstartPreview = null;
                else
                {
                    if (null == QuickstartPreview || QuickstartPreview.QuickstartID != item.QuickstartID)
                    {
                        if (null != QuickstartPreview)
                            QuickstartPreview.Dispose();
                        QuickstartPreview = new QuickstartTrainPreviewVM(this, item.QuickstartID, _patientID);
                    }
                }
            }
        }

        // request from Protocol Strength sheet to show preview
        public void OnProtStrengthPreviewEnabled(ProtStrengthVM item)
        {
            // DisplayProtStrengthPreviewSheet clears the other lists but not the strength list, so
            // the list is told here to keep only this protocol selected.
            DisplayProtStrengthPreviewSheet(item);
            if (null != _protStrength)
                _protStrength.SelectSingleItem(item);
        }

        // request from Protocol Strength preview to include item in concept
        public void OnProtStrengthPreviewAdded()
        {
            // Must run only while a strength preview is shown: ProtStrengthPreview is dereferenced
            // directly and this method has no catch. The detail and stage are read first because
            // CancelProtStrengthPreview below sets the preview to null.
            ProtocolStrengthDetailVM protStrengthDetail = this.ProtStrengthPreview.ProtStrengthDetail;

            TrainStage trainingStage = ProtStrengthPreview.SelectedTrainingStageValue;

            // get list of included exercises from ProtStrengthEquip
            List<int> selectedExercises = this.ProtStrengthEquip.SelectedExerIDs;

            // Without an edit session the selection is discarded, but the preview is still closed
            // and the equipment dialog is still told to close.
            if (null != _sessionEdit)
                _sessionEdit.AddProtStrengthToConcept(protStrengthDetail, selectedExercises, trainingStage);

            CancelProtStrengthPreview();
            // Closes the strength equipment dialog through the messenger; the ProtStrengthEquip
            // instance is neither disposed nor cleared here.
            Messenger.NotifyColleagues("CLOSE_DIALOG_PROT_STRENGTH_EQUIP");  
        }

        // request from Protocol Strength preview to cancel
        public void OnProtStrengthPreviewCancelled()
        {
            CancelProtStrengthPreview();
        }

        // request from Protocol Strength sheet to change selection
        public void OnProtStrengthSelectionChanged(ProtStrengthVM item)
        {
            if (null == ProtStrengthPreview)
                return;
            else
            {
                if (null == item)
                    ProtStrengthPreview = null;
                else
                {
                    // The preview is rebuilt only for a different ProtStrengthID, and only then is
                    // the list selection moved to the new protocol.
                    if (null == ProtStrengthPreview || ProtStrengthPreview.ProtStrengthID != item.ProtStrengthID)
                    {
                        ProtStrengthPreview = new ProtocolStrengthPreviewVM(this, item);
                        if (null != _protStrength)
                            _protStrength.SelectSingleItem(item);
                    }
                }
            }
        }

        // request from Protocol Cardio sheet to show preview
        public void OnProtCardioPreviewEnabled(ProtCardioVM item)
        {
            DisplayProtCardioPreviewSheet(item);
            if (null != _protCardio)
                _protCardio.SelectSingleItem(item);
        }

        // request from Protocol Cardio preview to add item to concept
        public void OnProtCardioPreviewAdded()
        {
            // Same order as the strength path: read the detail, stage and exercise IDs while the
            // cardio preview still exists, add them when editing, then clear the preview and close
            // the cardio equipment dialog.
            ProtocolCardioDetailVM protCardioDetail = this.ProtCardioPreview.ProtCardioDetail;

            TrainStage trainingStage = ProtCardioPreview.SelectedTrainingStageValue;

            // get list of included exercises from ProtCardioEquip
            List<int> selectedExercises = this.ProtCardioEquip.SelectedExerIDs;

            if (null != _sessionEdit)
                _sessionEdit.AddProtCardioToConcept(protCardioDetail, selectedExercises, trainingStage);
            
            CancelProtCardioPreview();
            Messenger.NotifyColleagues("CLOSE_DIALOG_PROT_CARDIO_EQUIP");  
        }

        // request from Protocol Cardio preview to cancel
        public void OnProtCardioPreviewCancelled()
        {
            CancelProtCardioPreview();
        }

        // request from Protocol Cardio sheet to change selection
        public void OnProtCardioSelectionChanged(ProtCardioVM item)
        {
            if (null == ProtCardioPreview)
                return;
            else
            {
                if (null == item)
                    ProtCardioPreview = null;
                else
                {
                    // Rebuilt only for a different ProtCardioID, with the cardio list selection
                    // moved to match.
                    if (null == ProtCardioPreview || ProtCardioPreview.ProtCardioID != item.ProtCardioID)
                    {
                        ProtCardioPreview = new ProtocolCardioPreviewVM(this, item);
                        if (null != _protCardio)
                            _protCardio.SelectSingleItem(item);
                    }
                }
            }
        }

        // request from Training Program sheet to edit selected item (retrieve machine settings)
        public void OnTrainingItemToBeEdited(MachineDetailViewModelBase item)
        {
            try
            {
                // Reuses the device-detail sub-sheet for a program item, disposing any detail
                // already open and closing the other previews.
                DisplayMachineDetailSheet(item);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingItemToBeEdited()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Training Program sheet to reset the concept training
        public void OnTrainingConceptReset()
        {
        }

        // request from Training Program sheet that an item has been deleted (now correct Equipment visualisation)
        public void OnTrainingConceptItemDeleted()
        {
            try
            {
                // A deletion is handled exactly like a customisation: resync the equipment sheet,
                // reset the favourites and close the sub-sheets.
                OnTrainingConceptCustomised();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingConceptItemDeleted()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Training Program sheet to reflect customisation in concept
        public void OnTrainingConceptCustomised()
        {
            try
            {
                // The equipment sheet is resynced only when both it and an edit session exist.
                // FavTrainingListReset below also calls CancelIncludes, so every favourite
                // checkbox is cleared after the concept changes.
                if (null != _equipment)
                    if (null != _sessionEdit)
                        _equipment.SynchroniseWithConceptTraining(_sessionEdit);

                // un-select any Fav training shown in preview
                FavTrainingListReset();

                // go to Equipment sheet
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingConceptCustomised()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Training Program sheet to refresh the concept display from current concept data
        // (NB for user represents change of intensity unit display; internally remains SI)
        public void OnTrainingConceptChanged()
        {
            try
            {
                // resynchronise display to internal concept
                if (null != _equipment)
                    if (null != _sessionEdit)
                        _equipment.SynchroniseWithConceptTraining(_sessionEdit);

                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnTrainingConceptChanged()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        #endregion handlers for Messages

        #region handlers for requests from sheets

        // request from Training Program sub-sheets (after edits saved to DB) to show preview mode
        public void OnEditsSavedToDB(int newSessionID)
        {
            // Non-positive IDs are ignored and the edit stays open. The order matters: going to
            // initial mode disposes the edit and calls CancelCurrentItem, so SetCurrentProgramItem
            // must come afterwards for the saved session to stay selected.
            if (newSessionID <= 0) return;
            try
            {
                // Without a program list nothing happens, and the edit session stays open.
                if (_trainingProgram !=null)
                {
                    _trainingProgram.UpdateTrainingSession(newSessionID);
                    GoToTrainingProgramInitialMode();
                    _trainingProgram.SetCurrentProgramItem(newSessionID);        
                }                                     
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnEditsSavedToDB()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Training Program sub-sheets (when edits cancelled) to show preview mode
        public void OnEditsCancelled(int editedItemID)
        {
            try
            {
                // A cancelled edit of an existing session returns to its preview;
                // ShowSessionPreview falls back to initial mode for IDs of zero or less.
                ShowSessionPreview(editedItemID);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnEditsCancelled()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }
        // request from Training Program sub-sheets (when edits are for new session then cancelled) to show initial mode
        public void OnAddSessionCancelled(int editedItemID)
        {
            try
            {
                // This method changes no mode itself; the program list handles the discard of the
                // unsaved new session.
                if (_trainingProgram != null)
                    _trainingProgram.OnSessionDiscardRequest(editedItemID); 
                                      
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnEditsCancelled()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request to cancel preview mode
        public void OnPreviewCancelRequest()
        {
            GoToTrainingProgramInitialMode();
        }

        // request to edit preview item
        public void OnPreviewEditRequest(int trainingID)
        {
            // Edits an existing session, so SessionEditVM receives isNew false.
            GoToTrainingProgramEditMode(trainingID, false);
        }

        // request to cancel result mode
        public void OnResultCancelRequest()
        {
            GoToTrainingProgramInitialMode();
        }

        // request to edit new program
        public void OnEditNewTrainingRequest(int trainingID)
        {
            // Same path as editing, with isNew true passed to SessionEditVM.
            GoToTrainingProgramEditMode(trainingID, true);
        }

        // request to delete a preview item
        public void OnTrainingDeleteRequest()
        {
            // Forwarded to the parent unchanged; no sheet or mode is reset here.
            if (null != _parent)
                _parent.OnTrainingDeleteRequest();
        }

        // request from session item to show training preview
        public void OnSessionShowDetail(SessionVM session)
        {
            try
            {
                ShowSessionDetail(session);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnSessionShowDetail()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Sessions sheet (in PreviewMode) to view session detail
        public void OnSessionSelectionChanged(SessionVM session)
        {
            try
            {
                // Selection changes switch the detail only in PREVIEW mode; in INITIAL or EDIT
                // mode they are ignored, so an open edit is never replaced by a list click.
                if (_sessionMode == ModeTrainSession.PREVIEW)
                    this.ShowSessionDetail(session);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : OnSessionSelectionChanged()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // request from Training Program sheet that a session item has been added
        public void OnSessionAdded(int trainingID)
        {
            // An added session opens straight in preview and becomes the current list item.
            ShowSessionPreview(trainingID);
        }

        // request from Training Program sheet that a session item results have been loaded
        public void OnSessionResultsLoaded(int trainingID)
        {
            // Loaded results open in the result view and the session becomes the current list
            // item.
            ShowSessionResults(trainingID);
        }

        // request from overall controller to show status of unexpected exception to user
        public void OnUnexpectedException()
        {
            _parent.OnUnexpectedException();
        }

        #endregion handlers for requests from sheets

        #region local support functions

        // restore SessionDetail view to initial mode
        private void GoToTrainingProgramInitialMode()
        {
            // Tears down in a fixed order: dispose the current detail and every mode view model,
            // clear SessionDetail before the mode so the view drops the detail first, tell the
            // list to drop its selection, then switch to INITIAL, which brings back the program
            // list.
            try
            {
                // refresh only has to act if preview or edit modes
                if (null != _sessionDetail)
                    if ((_sessionDetail is IDisposable)) ((IDisposable)_sessionDetail).Dispose();
                SessionDetail = null;
                if (_sessionPreview != null)
                    if (_sessionPreview != null) _sessionPreview.Dispose();
                _sessionPreview = null;
                if (_sessionEdit != null)
                    if (_sessionEdit != null) _sessionEdit.Dispose();
                _sessionEdit = null;
                if (_sessionResult != null)
                    if (_sessionResult != null) _sessionResult.Dispose();
                _sessionResult = null;

                // remind main list training to drop its selection
                if (_trainingProgram != null)
                    _trainingProgram.CancelCurrentItem();

                SessionMode = ModeTrainSession.INITIAL;

                // show the basic Equipment sheet and deselect all sub-lists
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : GoToTrainingProgramInitialMode()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // move SessionDetail view to preview mode
        private void GoToTrainingProgramPreviewMode(int trainingID)
        {
            // Only the previous preview is disposed here. A trainingID of zero or less leaves
            // SessionDetail null while the mode still becomes PREVIEW.
            try
            {
                // destroy the old reference (if it existed)
                if (_sessionPreview != null)
                    if (_sessionPreview != null) _sessionPreview.Dispose();

                // create a new data model to be referenced in the TabViewModel
                if (trainingID <= 0)
                    _sessionPreview = null;
                else
                    _sessionPreview = new SessionPreviewVM(this, trainingID, _patientID);
                this.SessionDetail = _sessionPreview;
                SessionMode = ModeTrainSession.PREVIEW;

                // show the basic Equipment sheet and deselect all sub-lists
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : GoToTrainingProgramPreviewMode()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // move SessionDetail view to result mode
        private void GoToTrainingProgramResultMode(int trainingID)
        {
            // Builds a result view model and shows it as the detail. SessionMode is set to PREVIEW
            // here as well, so OnSessionSelectionChanged keeps following the list while results
            // are shown.
            try
            {
                // destroy the old reference (if it existed)
                if (_sessionResult != null)
                    if (_sessionResult != null) _sessionResult.Dispose();

                // create a new data model to be referenced in the result view
                if (trainingID <= 0)
                    _sessionResult = null;
                else
                    _sessionResult = new SessionResultVM(this, trainingID, _patientID);
                this.SessionDetail = _sessionResult;
                SessionMode = ModeTrainSession.PREVIEW;

                // show the basic Equipment sheet and deselect all sub-lists
                CancelAllLowLevelSheets();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : GoToTrainingProgramResultMode()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // move SessionDetail view to edit mode
        private void GoToTrainingProgramEditMode(int trainingID, bool isNew)
        {
            // Non-positive IDs are ignored and the current mode is kept. SessionDetail is set
            // before SessionMode, so when EDIT hides the program list the detail already points at
            // the new edit view model.
            if (trainingID <= 0) return;
            try
            {
                // destroy the old reference (if it existed)
                if (_sessionEdit != null)
                    if (_sessionEdit != null) _sessionEdit.Dispose();

                // create a new data model to be referenced in the TabViewModel
                _sessionEdit = new SessionEditVM(this, trainingID, _patientID, isNew);
                this.SessionDetail = _sessionEdit;
                // After this, the sub-sheets are closed before the equipment resync, because
                // closing clears the equipment selection. The options sheet is collapsed only if
                // an earlier read of TrainingOptions created it.
                SessionMode = ModeTrainSession.EDIT;

                // show the basic Equipment sheet and deselect all sub-lists
                CancelAllLowLevelSheets();

                // resynchronise Equipment sheet to edit concept
                if (null != _equipment)
                    if (null != _sessionEdit)
                        _equipment.SynchroniseWithConceptTraining(_sessionEdit);

                // ensure that options collapsed to default mode
                if (null != _options)
                    _options.OnCollapseOptions(); 

            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : GoToTrainingProgramEditMode()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // show session item detail
        private void ShowSessionDetail(SessionVM session)
        {
            // A null session, or a SessionID of zero or less, goes back to initial mode.
            if (null == session || session.SessionID <= 0)
            {
                GoToTrainingProgramInitialMode();
                return;
            }

            // Done or Started sessions open in the result view and any other state opens in
            // preview; for example, a Done session with ID 12 builds a SessionResultVM for
            // 12.
            if ((session.TrainingStateEnum == ActivityState.Done) || (session.TrainingStateEnum == ActivityState.Started))
            {
                GoToTrainingProgramResultMode(session.SessionID);
            }
            else
            {
                GoToTrainingProgramPreviewMode(session.SessionID);
            }
        }

        // revert to a preview version of the SessionDetail for a given session
        private void ShowSessionPreview(int trainingID)
        {
            // The session is selected in the program list after its preview is built. The mode
            // methods catch their own errors, so this outer catch mainly covers the list call.
            try
            {
                if (trainingID <= 0)
                {
                    GoToTrainingProgramInitialMode();
                    return;
                }
                this.GoToTrainingProgramPreviewMode(trainingID);
                if (null != _trainingProgram)
                    _trainingProgram.SetCurrentProgramItem(trainingID);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : ShowSessionPreview()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // revert to a result version of the SessionDetail for a given session
        private void ShowSessionResults(int trainingID)
        {
            try
            {
                // Mirrors ShowSessionPreview but opens the result view; non-positive IDs fall back
                // to initial mode.
                if (trainingID <= 0)
                {
                    GoToTrainingProgramInitialMode();
                    return;
                }
                this.GoToTrainingProgramResultMode(trainingID);
                if (null != _trainingProgram)
                    _trainingProgram.SetCurrentProgramItem(trainingID);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : ShowSessionResults()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        // unselect all favourites and general training items
        private void FavTrainingListReset()
        {
            // Clears both the included flags and the selected items. Use
            // FavTrainingListCancelSelection to keep the included favourites.
            if (null != _generalFavs)
            {
                _generalFavs.CancelIncludes();
                _generalFavs.CancelSelectedItems();
            }
        }

        // cancel selection in FavTraining list, but not favourites per se (for preview)
        private void FavTrainingListCancelSelection()
        {
            // Clears selection only; included favourites keep their state and stay merged.
            if (null != _generalFavs)
            {
                _generalFavs.CancelSelection();
                _generalFavs.CancelSelectedItems();
            }
        }

        // cancel selection in Quickstart list, but not favourites per se (for preview)
        private void QuickstartCancelSelection()
        {
            if (null != _quickstarts)
                _quickstarts.CancelSelection();
        }

        // cancel selection in MachineDetail list, but not favourites per se (for preview)
        private void MachineDetailCancelSelection()
        {
            if (null != _equipment)
                _equipment.CancelSelection();
        }

        // cancel selection in ProtStrength list, but not favourites per se (for preview)
        private void ProtStrengthCancelSelection()
        {
            if (null != _protStrength)
                _protStrength.CancelSelection();
        }

        // cancel selection in ProtCardio list, but not favourites per se (for preview)
        private void ProtCardioCancelSelection()
        {
            if (null != _protCardio)
                _protCardio.CancelSelection();
        }

        // cancel display of preview sub-sheet in FavouritesList
        private void CancelFavPreview()
        {
            // Disposes through the field, then clears through the property so the view and
            // SubSheetEnabled are notified.
            if (null != _favPreview)
                if (null != _favPreview) _favPreview.Dispose();
            FavPreview = null;
            FavTrainingListCancelSelection();
        }

        // cancel display of preview sub-sheet in QuickstartList
        private void CancelQuickstartPreview()
        {
            if (null != _quickstartPreview)
                if (null != _quickstartPreview) _quickstartPreview.Dispose();
            // Clears through the property after disposal, then drops the quickstart list
            // selection.
            QuickstartPreview = null;
            QuickstartCancelSelection();
        }

        // cancel display of device detail sheet
        private void CancelMachineDetailMode()
        {
            if (null != _machineDetail)
                if (null != _machineDetail) _machineDetail.Dispose();
            MachineDetail = null;
            MachineDetailCancelSelection();
        }

        // cancel display of preview sub-sheet in ProtStrengthList
        private void CancelProtStrengthPreview()
        {
            // Clears through the property so the view and SubSheetEnabled update, then drops the
            // strength list selection.
            ProtStrengthPreview = null;
            ProtStrengthCancelSelection();
        }

        // cancel display of preview sub-sheet in ProtCardioList
        private void CancelProtCardioPreview()
        {
            ProtCardioPreview = null;
            ProtCardioCancelSelection();
        }

        // cancel all preview subsheets
        protected void CancelAllLowLevelSheets()
        {
            // Closes all five sub-sheets and clears each list selection, leaving SubSheetEnabled
            // false. Every mode switch calls it, so a sub-sheet opened for one session does not
            // stay open for the next.
            CancelFavPreview();
            CancelQuickstartPreview();
            CancelMachineDetailMode();
            CancelProtStrengthPreview();
            CancelProtCardioPreview();
        }

        // display the preview sub-sheet in Favourites
        void DisplayFavPreviewSheet(TrainingViewModelBase training)
        {
            // A null training is ignored and leaves the current sub-sheets open. The same
            // TrainingID keeps the existing preview, and a different one disposes and replaces it.
            // The other four sub-sheets are then closed, keeping at most one open.
            if (null == training) return;

            // replace the preview if it shows a different training
            if (null != FavPreview && FavPreview.TrainingID != training.TrainingID)
            {
                if (null != FavPreview)
                    FavPreview.Dispose();
                FavPreview = null;
            }
            if (null == FavPreview)
                FavPreview = new TrainingPreviewViewModel(this, training);

            CancelQuickstartPreview();
            CancelMachineDetailMode();
            CancelProtStrengthPreview();
            CancelProtCardioPreview();
        }

        // display the preview sub-sheet in Quickstart
        void DisplayQuickstartPreviewSheet(QuickstartNameViewModel quickstart)
        {
            // Same keep-or-replace rule as the favourite preview, keyed on QuickstartID and built
            // for this patient.
            if (null == quickstart) return;
            // replace the preview if it shows a different quickstart
            if (null != QuickstartPreview && QuickstartPreview.QuickstartID != quickstart.QuickstartID)
            {
                if (null != QuickstartPreview)
                    QuickstartPreview.Dispose();
                QuickstartPreview = null;
            }
            if (null == QuickstartPreview)
                QuickstartPreview = new QuickstartTrainPreviewVM(this, quickstart.QuickstartID, _patientID);

            CancelFavPreview();
            CancelMachineDetailMode();
            CancelProtStrengthPreview();
            CancelProtCardioPreview();
        }

        // display the device detail sheet
        void DisplayMachineDetailSheet(MachineDetailViewModelBase machineDetail)
        {
            // Accepts null, which closes the device detail; in every case the other four
            // sub-sheets are closed afterwards.
            if (null != _machineDetail)
                if (null != _machineDetail) _machineDetail.Dispose();
            MachineDetail = machineDetail;

            CancelFavPreview();
            CancelQuickstartPreview();
            CancelProtStrengthPreview();
            CancelProtCardioPreview();
        }

        // display the preview sub-sheet in Protocol Strength
        void DisplayProtStrengthPreviewSheet(ProtStrengthVM protocol)
        {
            if (null == protocol) return;

            // A new preview is built only when none is open or a different ProtStrengthID is
            // requested; the same protocol keeps its preview.
            if (null == ProtStrengthPreview || ProtStrengthPreview.ProtStrengthID != protocol.ProtStrengthID)
            {
                ProtStrengthPreview = new ProtocolStrengthPreviewVM(this, protocol);
            }

            CancelFavPreview();
            CancelMachineDetailMode();
            CancelQuickstartPreview();
            CancelProtCardioPreview();
        }

        // display the preview sub-sheet in Protocol Cardio
        void DisplayProtCardioPreviewSheet(ProtCardioVM protocol)
        {
            if (null == protocol) return;

            // Keep-or-replace by ProtCardioID, then the other four sub-sheets are closed.
            if (null == ProtCardioPreview || ProtCardioPreview.ProtCardioID != protocol.ProtCardioID)
            {
                ProtCardioPreview = new ProtocolCardioPreviewVM(this, protocol);
            }

            CancelFavPreview();
            CancelMachineDetailMode();
            CancelQuickstartPreview();
            CancelProtStrengthPreview();
        }

        #endregion local support functions

        #region IUserEditableVM

        public bool PatientSavePending 
        { 
            get 
            {
                // True only in EDIT mode with changes pending on a non-empty concept; for example,
                // pending changes on an empty concept give false, so no save prompt appears.
                if (_sessionMode != ModeTrainSession.EDIT) return false;
                return (null !=_sessionEdit) ? _sessionEdit.ConceptSavePending && !_sessionEdit.IsEmpty : false;
            }
            set {; }
        }

        public bool IsValid
        { 
            get
            {
            // Only an empty edit concept is invalid; any other mode, or a missing edit view model,
            // counts as valid.
            if (_sessionMode != ModeTrainSession.EDIT) return true;
            return (null !=_sessionEdit) ? !_sessionEdit.IsEmpty : true;
            }
        }

        public void SaveSheet()
        {
            try
            {
                // Saves only while editing; the bool returned by SaveEditSheet is ignored here,
                // unlike in SaveRequest.
                if (null != _sessionEdit)
                    _sessionEdit.SaveEditSheet();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : SaveSheet()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        public void OnMovingToSheet()
        {
        }

        public void GoBackToPreviousMode()
        {
            try
            {
                // Short-circuit trace: when GoBackConfirmation returns true, the mode resets
                // without calling SaveRequest. SaveRequest is tried only when confirmation returns
                // false, and the reset then happens if that save returns true.
                if (!GoBackConfirmation() && !SaveRequest()) return;
                GoToTrainingProgramInitialMode();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this.ToString() + " : GoBackToPreviousMode()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsvm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                _parent.OnUnexpectedException();
            }
        }

        private bool GoBackConfirmation()
        {
            if (this.PatientSavePending)
            {
                // question.Result is read straight after the notify call, so the dialog handler
                // must fill it before NotifyColleagues returns. Cancel gives false and any other
                // answer gives true.
                DialogQuestion question = new DialogQuestion(DialogEnums.DialogQuestionType.SAVE_EDITS, Strings.Misc_Yes, Strings.Misc_No);
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);
                if (question.Result == DialogQuestionResult.BUTTON2) return false;
                return true;
            }
            return true;
        }

        private bool SaveRequest()
        {
            // No edit session counts as success; otherwise the edit sheet's own save result is
            // returned.
            return (null == _sessionEdit) ? true : _sessionEdit.SaveEditSheet();
        }


        #endregion IUserEditableVM

        #region Disposable
        /// <summary>
        /// Track whether Dispose has been called.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Runs its body once. disposed is set only after every held sheet has been released, and
        /// base.Dispose runs in the finally block even when a child throws, in which case the
        /// exception is only logged. With disposing false, only the flag is set and the base runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                try
                {
                    // Dispose all sheets owned by this view model
                    if (disposing)
                    {
                        // Unregisters before releasing the children; each child is disposed only
                        // if its field is non-null, since most sheets are created lazily.
                        this.UnregisterMessages();
                        if (_trainingProgram != null) _trainingProgram.Dispose();
                        if (_options != null) _options.Dispose();
                        if (_sessionPreview != null) _sessionPreview.Dispose();
                        if (_sessionEdit != null) _sessionEdit.Dispose();
                        if (_sessionResult != null) _sessionResult.Dispose();
                        if (_generalFavs != null) _generalFavs.Dispose();
                        if (_quickstarts != null) _quickstarts.Dispose();
                        if (_equipment != null) _equipment.Dispose();
                        if (_protStrength != null) _protStrength.Dispose();
                        if (_protCardio != null) _protCardio.Dispose();
                        if (_favPreview != null) _favPreview.Dispose();
                        if (_quickstartPreview != null) _quickstartPreview.Dispose();
                        if (_machineDetail != null) _machineDetail.Dispose();
                        if (_protStrengthPreview != null) _protStrengthPreview.Dispose();
                        if (_protStrengthEquip != null) _protStrengthEquip.Dispose();
                        if (_protCardioPreview != null) _protCardioPreview.Dispose();
                        if (_protCardioEquip != null) _protCardioEquip.Dispose();
                    }
                    // Note disposing has been done.
                    disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // Call base dispose to clean up resources
                    base.Dispose(disposing);
                }
            }
        }
        #endregion Disposable
    }
}
