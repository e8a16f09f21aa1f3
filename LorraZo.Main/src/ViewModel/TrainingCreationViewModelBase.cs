/*
 * Coordinates the screen for building a training plan: it lazily creates the equipment,
 * favourites, quick-start and strength and cardio protocol lists, each given this object as its
 * editor, and routes their selection, preview, add and cancel callbacks. At most one low-level
 * sheet is shown at a time: favourite preview, quick-start preview, machine detail, strength
 * preview or cardio preview. Every Display method sets its own sheet and clears the other four,
 * and every menu switch or concept change clears all five. Chosen items go to the training
 * concept, which a subclass supplies in _trainingConcept; while that field is null, add and merge
 * calls do nothing. Each sheet setter raises change notices for itself and for SubSheetEnabled, so
 * bindings follow whichever sheet is open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using LorraZo.Common;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DBHelper;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.TransferInterface;
using LorraZo.TransferController;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
	/// <summary>
	/// Subclasses supply the concept and favourites view models and decide how to react to
	/// equipment selection and to pending or cleared concept saves.
	/// </summary>
	public abstract class TrainingCreationViewModelBase : ViewModelBase, ITrainingEditor
	{
		// IMPORTANT:By proceeding, declare your intent to implement a child class: _trainingConcept must be replaced
		//			 by your CHILD-CONCRETE-TrainingConceptViewModel to be used by this ViewModel.
		protected TrainingConceptViewModelBase _trainingConcept;
        protected TrainingOptionsViewModel _options;
        /// <summary>
        /// Also assigned only by subclasses; Reset, selection cancelling, message registration and
        /// disposal all skip it while it is null.
        /// </summary>
        protected TrainingListViewModelBase _favourites;
        /// <summary>
        /// Fields stay null until their getters first run; the cancel helpers check for null, so
        /// cancelling a list never forces it into existence.
        /// </summary>
        private TrainingEquipmentViewModel _equipment;
        private TrainingProtStrengthViewModel _protStrength;
        private TrainingProtCardioViewModel _protCardio;
        private TrainingQuickstartViewModel _quickstarts;

		/// <summary>
		/// The five sheet fields: any non-null one makes SubSheetEnabled true, and the Display
		/// methods keep at most one of them set.
		/// </summary>
		private TrainingPreviewViewModel _favPreview;
		private QuickstartTrainPreviewVM _quickstartPreview;
        protected MachineDetailViewModelBase _machineDetail;
        private ProtocolStrengthPreviewVM _protStrengthPreview;
        /// <summary>
        /// The protocol equipment pickers are created by their getters and are not nulled when a
        /// preview closes, so the same instance serves every later preview until disposal.
        /// </summary>
        private ProtocolStrengthEquipVM _protStrengthEquip;
        private ProtocolCardioPreviewVM _protCardioPreview;
        private ProtocolCardioEquipVM _protCardioEquip;

		#region --- CONCRETE CHILD PROPERTIES EXPOSURE ---

		// IMPORTANT:By proceeding, declare your intent to implement a child class: ABSTRACT PROPERTIES MUST BE OVERRIDDEN
		public abstract TrainingConceptViewModelBase TrainingConcept { get; }
		public abstract TrainingListViewModelBase TrainingFavs { get; }

		/// <summary>
		/// Raised by the equipment list when an item's selection changes; the reaction is left
		/// entirely to the subclass.
		/// </summary>
		public abstract void OnEquipmentItemSelectionChanged(TrainingEquipmentViewModel parent, DisplayItemSelectableViewModel item);
		public abstract void OnConceptSavePending();
		public abstract void OnConceptNoSavePending();
		
		#endregion /// --- CONCRETE CHILD PROPERTIES EXPOSURE ---
		
		/// <summary>
		/// Only the options view model is built eagerly; every other child starts null, either for
		/// lazy creation or for a subclass to assign.
		/// </summary>
		public TrainingCreationViewModelBase() : base()
		{
            _options = new TrainingOptionsViewModel(this);
            _favourites = null;
            _equipment = null;
            _protStrength = null;
            _protCardio = null;
			_quickstarts = null;

			_favPreview = null;
			_quickstartPreview = null;
			_machineDetail = null;
            _protStrengthPreview = null;
            _protStrengthEquip = null;
            _protCardioPreview = null;
            _protCardioEquip = null;

            // RegisterForMessages has an empty body in this class, so this call registers nothing
            // at this level.
            RegisterForMessages();
		}
		
		// Register/Unregister Messages  |||||||||||||||||||||||||||||||||||||||||||
		private void RegisterForMessages()
		{
		}
		
		/// <summary>
		/// Cascades unregistration only to the concept and favourites; the lazily created lists are
		/// not touched here. Dispose calls this first.
		/// </summary>
		public virtual void UnregisterMessages()
		{
            if (_trainingConcept != null)
                _trainingConcept.UnregisterMessages();
            if (_favourites != null)
                _favourites.UnregisterMessages();
		}
		
		/// <summary>
		/// Reverses UnregisterMessages for the same two children after running this class's own,
		/// empty, registration.
		/// </summary>
		public virtual void ReregisterForMessages()
		{
            RegisterForMessages();

            if (_trainingConcept != null)
                _trainingConcept.ReregisterForMessages();
            if (_favourites != null)
                _favourites.ReregisterForMessages();
		}
		
		/// <summary>
		/// Not null after the first read: the constructor already creates the options view model,
		/// and the getter rebuilds it if the field was cleared.
		/// </summary>
		public TrainingOptionsViewModel TrainingOptions
		{
			get 
			{
				if (_options == null)
					_options = new TrainingOptionsViewModel(this);
				return _options;
			}
		}
		
		/// <summary>
		/// The lazy getters below share one pattern: the first read builds the child with this
		/// object as its editor, and later reads return the same instance.
		/// </summary>
		public TrainingQuickstartViewModel TrainingQuickstarts
		{
			get 
			{
				if (_quickstarts == null)
					_quickstarts = new TrainingQuickstartViewModel(this);
				return _quickstarts; 
			}
		}
		
		public TrainingEquipmentViewModel TrainingCustomise
		{
			get 
			{ 
				if (_equipment == null)
					_equipment = new TrainingEquipmentViewModel(this);
				return _equipment;
			}
		}

        public TrainingProtStrengthViewModel TrainingProtStrength
        {
            get
            {
                if (_protStrength == null)
                    _protStrength = new TrainingProtStrengthViewModel(this);
                return _protStrength;
            }
        }
        public TrainingProtCardioViewModel TrainingProtCardio
        {
            get
            {
                if (_protCardio == null)
                    _protCardio = new TrainingProtCardioViewModel(this);
                return _protCardio;
            }
        }

		/// <summary>
		/// Assigning a different sheet raises a notice for this property and for SubSheetEnabled;
		/// assigning the current value again returns early and raises nothing.
		/// </summary>
		public TrainingPreviewViewModel FavPreview
		{
			get { return _favPreview; }
			set
			{
				if (value == _favPreview)
					return;
				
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
				if (value == _quickstartPreview)
					return;
				
				_quickstartPreview = value;
				OnPropertyChanged("QuickstartPreview");
				OnPropertyChanged("SubSheetEnabled");
			}
		}
	
		/// <summary>
		/// The setter only swaps the reference; CancelMachineDetailMode and
		/// DisplayMachineDetailSheet dispose the previous detail before they assign.
		/// </summary>
		public MachineDetailViewModelBase MachineDetail
		{
			get { return _machineDetail; }
			set
			{
				if (value == _machineDetail)
					return;
				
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
                if (value == _protStrengthPreview)
                    return;

                _protStrengthPreview = value;
                OnPropertyChanged("ProtStrengthPreview");
                OnPropertyChanged("SubSheetEnabled");
            }
        }
        public ProtocolStrengthEquipVM ProtStrengthEquip
        {
            get
            {
                if (_protStrengthEquip == null)
                    _protStrengthEquip = new ProtocolStrengthEquipVM(this);
                return _protStrengthEquip;
            }
        }

        public ProtocolCardioPreviewVM ProtCardioPreview
        {
            get { return _protCardioPreview; }
            set
            {
                if (value == _protCardioPreview)
                    return;

                _protCardioPreview = value;
                OnPropertyChanged("ProtCardioPreview");
                OnPropertyChanged("SubSheetEnabled");
            }
        }
        public ProtocolCardioEquipVM ProtCardioEquip
        {
            get
            {
                if (_protCardioEquip == null)
                    _protCardioEquip = new ProtocolCardioEquipVM(this);
                return _protCardioEquip;
            }
        }   
	
		/// <summary>
		/// True while any of the five sheets is open, for example FavPreview set and the other four
		/// null; the two protocol equipment pickers do not count.
		/// </summary>
		public bool SubSheetEnabled
		{
			get { return (FavPreview != null || QuickstartPreview != null || MachineDetail != null ||
                        ProtStrengthPreview != null || ProtCardioPreview != null); }
		}
		
		/// <summary>
		/// Plain auto-properties; nothing in this class sets or reads them.
		/// </summary>
		public bool IsVMOk 
		{
			get; set;
		}
		
		public ErrorCodeApp LastVMError 
		{ 
			get; set; 
		}
		
		// Menu Commands
		public ErrorCodeApp OnTrainingCustomiseOption()
		{
			try
			{
				// Unlike the other menu commands, this one forces creation of the equipment list
				// so that it can be synchronised with the current concept.
				if (_equipment == null)
					_equipment = new TrainingEquipmentViewModel(this);

				// Change Options : Update UI based on the new equipment for the current training concept
				if (_equipment != null && _trainingConcept != null)
					_equipment.SynchroniseWithConceptTraining(_trainingConcept);
				
				// Cancel possible display of any Low-Level
				CancelAllLowLevelSheets();

				// Menu commands report success as NO_ERROR; any exception is logged and turned
				// into ERROR_LEVEL_YELLOW instead of reaching the caller.
				return ErrorCodeApp.NONE;
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
				return ErrorCodeApp.GEN_EXCEPTION;
			}
		}
		
		/// <summary>
		/// Clears the favourites list selection first and then every sheet, so the list is left
		/// with nothing selected and no preview open.
		/// </summary>
		public ErrorCodeApp OnTrainingFavouritesOption()
		{
			try
			{
				// Cancel possible selected items in the Fav list (without deleting child pages- use sparingly!)
				FavTrainingListCancelSelection();
				
				// Cancel possible display of any Low-Level
				CancelAllLowLevelSheets();

				return ErrorCodeApp.NONE;
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
				return ErrorCodeApp.GEN_EXCEPTION;
			}
		}
		
		public ErrorCodeApp OnTrainingQuickstartOption()
		{
			try
			{
				// Cancel possible selected items in the Q/start list (without deleting child pages- use sparingly!)
				QuickstartCancelSelection();
				
				// Cancel possible display of any Low-Level
				CancelAllLowLevelSheets();

				return ErrorCodeApp.NONE;
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
				return ErrorCodeApp.GEN_EXCEPTION;
			}
		}

        public ErrorCodeApp OnTrainingProtStrengthOption()
        {
            try
            {
                // Cancel possible selected items in the strength protocol list
                ProtStrengthCancelSelection();

                // Cancel possible display of any Low-Level
                CancelAllLowLevelSheets();

                return ErrorCodeApp.NONE;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.GEN_EXCEPTION;
            }
        }

        public ErrorCodeApp OnTrainingProtCardioOption()
        {
            try
            {
                // Cancel possible selected items in the cardio protocol list
                ProtCardioCancelSelection();

                // Cancel possible display of any Low-Level
                CancelAllLowLevelSheets();

                return ErrorCodeApp.NONE;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return ErrorCodeApp.GEN_EXCEPTION;
            }
        }

        /// <summary>
        /// Forwards the exercise to the concept; exceptions are logged and swallowed, so the caller
        /// gets no signal of failure.
        /// </summary>
        public void OnTrainingItemAdd(MachineDetailViewModelBase item)
        {
            try
            {
				// Add sent Exercise item to the training concept
				if (_trainingConcept != null)
				{
					_trainingConcept.AddTrainingItemToConcept(item);
				}
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
			}
		}
		
		/// <summary>
		/// Disposes and closes the machine detail sheet and clears the equipment list selection.
		/// </summary>
		public void OnMachineDetailCloseRequest()
		{
			try 
			{
				CancelMachineDetailMode();
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
			}
		}
		
		// Training List Messages
		public void OnFavPreviewEnabled(TrainingViewModelBase training)
		{
			try 
			{			
				// Shows the favourite preview and closes any other sheet; a null training is
				// ignored by DisplayFavPreviewSheet.
				DisplayFavPreviewSheet(training);
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
			}
		}
		
		/// <summary>
		/// Merges the whole previewed training into the concept; the preview sheet stays open
		/// afterwards.
		/// </summary>
		public void OnFavPreviewAdded(TrainingViewModelBase training)
		{
			try 
			{
				// Fav Preview Applied
				if (_trainingConcept != null)
				{
					_trainingConcept.MergeTraining(training);
				}
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
			}
		}
		
		/// <summary>
		/// This guard runs outside the try, so a null concept or training returns silently. The
		/// checkbox state picks the call: IsIncluded true merges the training into the concept, and
		/// false unmerges it.
		/// </summary>
		public void OnFavCheckboxChanged(TrainingViewModelBase training)
		{
			if (_trainingConcept == null || training == null)
				return;
			
            try
            {
    			// If checked, Merge Training, else Unmerge Training
    			if (training.IsIncluded)
    			{
    				_trainingConcept.MergeTraining(training);
    			}
    			else
    			{
    				_trainingConcept.UnmergeTraining(training);
    			}
                
            } 
            catch (Exception e) 
            {
				ErrorLogFile.LogException(e);
            }
		}
		
		public void OnFavPreviewCancelled()
		{
			try 
			{			
				CancelFavPreview();
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
			}
		}

		/// <summary>
		/// Follows list selection only while a favourite preview is already open. A null selection
		/// closes the preview, a training with a different TrainingID gets a new preview, and the
		/// same ID keeps the existing one. Unlike DisplayFavPreviewSheet, the other sheets are left
		/// as they are.
		/// </summary>
		public void OnFavSelectionChanged(TrainingViewModelBase training)
		{
			if (FavPreview == null)
				return;
				
			if (training == null) 
			{
				FavPreview = null;
				return;
			}		
			
			if (FavPreview == null || FavPreview.TrainingID != training.TrainingID)
				FavPreview = new TrainingPreviewViewModel(this, training);
		}
		
		/// <summary>
		/// The deleted training may be the one shown in a sheet, so every sheet is closed.
		/// </summary>
		public void OnTrainingDeleted()
		{
			// Cancel possible display of any Low-Level
			CancelAllLowLevelSheets();
		}


		// Q/Start List Messages
		public void OnQuickstartPreviewEnabled(QuickstartNameViewModel item)
		{
			// The quick-start callbacks have no try/catch, so exceptions from the preview or the
			// concept reach the caller.
			DisplayQuickstartPreviewSheet(item);
		}

		/// <summary>
		/// The item and the stage chosen in the preview are passed together to the concept; the
		/// preview stays open.
		/// </summary>
		public void OnQuickstartPreviewAdded(TrainItemViewModelBase item, TrainStage trainingStage)
		{
			if (_trainingConcept != null)
			{
				_trainingConcept.AddQuickstartItemToConcept(item, trainingStage);
			}
		}

		public void OnQuickstartPreviewCancelled()
		{
			CancelQuickstartPreview();
		}

		public void OnQuickstartSelectionChanged(QuickstartNameViewModel item)
		{
			if (QuickstartPreview == null)
				return;
				
			if (item == null) 
			{
				QuickstartPreview = null;
				return;
			}		
			
			// The preview needs a patient ID: only a PatientTrainingCreationViewModel supplies
			// one, and every other subclass passes 0. DisplayQuickstartPreviewSheet uses the same
			// rule.
			if (QuickstartPreview == null || QuickstartPreview.QuickstartID != item.QuickstartID)
            {
				int patID = 0;
				if (this is PatientTrainingCreationViewModel)

					patID = (this as PatientTrainingCreationViewModel).PatientID;
                if (null != QuickstartPreview)
                    QuickstartPreview.Dispose();
                QuickstartPreview = new QuickstartTrainPreviewVM(this, item.QuickstartID, patID);

            }
				
		}
		
		// Prot Strength Messages
        public void OnProtStrengthPreviewEnabled(ProtStrengthVM item)
        {
            // After the sheet is shown, the protocol list is made to select only this item, so the
            // list matches the sheet. This step is skipped if the list was never created.
            DisplayProtStrengthPreviewSheet(item);
            
            if (_protStrength != null)
            {
                _protStrength.SelectSingleItem(item);
            }
        }

        /// <summary>
        /// Takes the detail and chosen stage from the open preview, which must be set when this
        /// runs. Takes the exercise IDs from the equipment picker, which is created here if it was
        /// never read. Hands all three to the concept, then closes the preview, clears the list
        /// selection and sends a message asking the strength equipment dialog to close.
        /// </summary>
        public void OnProtStrengthPreviewAdded()
        {
            ProtocolStrengthDetailVM protStrengthDetail = ProtStrengthPreview.ProtStrengthDetail;
            TrainStage selectedStage = ProtStrengthPreview.SelectedTrainingStageValue;
            List<int> exerIDs = ProtStrengthEquip.SelectedExerIDs;
            
            if (_trainingConcept != null)
            {
                _trainingConcept.AddProtStrengthToConcept(protStrengthDetail, exerIDs, selectedStage);
            }

            // Close window after adding selection.
            CancelProtStrengthPreview();

            // Cancel the PanningWindow

            Messenger.NotifyColleagues("CLOSE_DIALOG_PROT_STRENGTH_EQUIP");
        }

        public void OnProtStrengthPreviewCancelled()
        {
            CancelProtStrengthPreview();
        }
        
        /// <summary>
        /// Acts only while a preview is open, as with favourites. When the protocol ID differs, a
        /// new preview is built and the list is narrowed to that single item; a null item closes
        /// the preview.
        /// </summary>
        public void OnProtStrengthSelectionChanged(ProtStrengthVM item)
        {
            if (ProtStrengthPreview == null)
                return;

            if (item == null)
            {
                ProtStrengthPreview = null;
                return;
            }

            if (ProtStrengthPreview == null || ProtStrengthPreview.ProtStrengthID != item.ProtStrengthID)
            {
                ProtStrengthPreview = new ProtocolStrengthPreviewVM(this, item);

                if (_protStrength != null)
                {
                    _protStrength.SelectSingleItem(item);
                }
            }

        }

        // Prot Cardio Messages
        public void OnProtCardioPreviewEnabled(ProtCardioVM item)
        {
            // Same sequence as the strength version: show the cardio sheet, close the others, then
            // select only this item in the cardio list if it exists.
            DisplayProtCardioPreviewSheet(item);

            if (_protCardio != null)
            {
                _protCardio.SelectSingleItem(item);
            }
        }

        /// <summary>
        /// Mirrors OnProtStrengthPreviewAdded for cardio: the preview detail, the stage and the
        /// picker's exercise IDs go to the concept. The preview then closes, and the cardio
        /// equipment dialog is asked to close.
        /// </summary>
        public void OnProtCardioPreviewAdded()
        {
            ProtocolCardioDetailVM protCardioDetail = ProtCardioPreview.ProtCardioDetail;
            TrainStage selectedStage = ProtCardioPreview.SelectedTrainingStageValue;
            List<int> exerIDs = ProtCardioEquip.SelectedExerIDs;

            if (_trainingConcept != null)
            {
                _trainingConcept.AddProtCardioToConcept(protCardioDetail, exerIDs, selectedStage);
            }

            // Close window after adding selection.
            CancelProtCardioPreview();

            // Cancel the PanningWindow

            Messenger.NotifyColleagues("CLOSE_DIALOG_PROT_CARDIO_EQUIP");
        }

        public void OnProtCardioPreviewCancelled()
        {
            CancelProtCardioPreview();
        }

        /// <summary>
        /// Same rule as for strength: the ID is compared, and the preview is rebuilt and the list
        /// narrowed only for a different cardio protocol.
        /// </summary>
        public void OnProtCardioSelectionChanged(ProtCardioVM item)
        {
            if (ProtCardioPreview == null)
                return;

            if (item == null)
            {
                ProtCardioPreview = null;
                return;
            }

            if (ProtCardioPreview == null || ProtCardioPreview.ProtCardioID != item.ProtCardioID)
            {
                ProtCardioPreview = new ProtocolCardioPreviewVM(this, item);

                if (_protCardio != null)
                {
                    _protCardio.SelectSingleItem(item);
                }
            }

        }

		// Machine Detail Messages
		public void OnTrainingItemToBeEdited(MachineDetailViewModelBase item)
		{
            // Opens the machine detail sheet for editing. On failure it logs the exception and
            // also shows a status dialog through the messenger; it is the only handler here that
            // reports an error to the user.
            try
			{
				// Action: Switch current display sheet to Machine Detail if needed
				DisplayMachineDetailSheet(item);
			}
			catch (Exception e)
			{
				ErrorLogFile.LogException(e);
				
				GeneralStatusViewModel statusVM = new GeneralStatusViewModel("ERROR ....", 
                                                                             "Error occurred in application. Please see log file for details.");
				
				Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
			}
		}

		#region >> TRAINING CONCEPT MESSAGES
		
		/// <summary>
		/// A reset returns the equipment list to its initial state if it exists, restores the
		/// favourites list and closes all sheets.
		/// </summary>
		public void OnTrainingConceptReset()
		{
			try 
			{
				// Re-Initialise Reference Options
                if (_equipment != null)
                {
                    _equipment.Reset();
                }

				// Restore Fav List to original state
				FavTrainingListReset();
			
				// Cancel possible display of any Low-Level
				CancelAllLowLevelSheets();
			}
			catch (Exception e)
			{
				ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnTrainingConceptReset()");
				ErrorLogFile.LogException(e);
			}
		}
		
		/// <summary>
		/// Deleting a concept item gets exactly the same handling as customising the concept.
		/// </summary>
		public void OnTrainingConceptItemDeleted()
		{
			OnTrainingConceptCustomised();
		}   

		/// <summary>
		/// After a customisation, the equipment list is re-synchronised with the concept, the
		/// favourites list is restored and all sheets close. OnTrainingConceptChanged does the same
		/// except for the favourites reset.
		/// </summary>
		public void OnTrainingConceptCustomised()
		{
			try 
			{	
				// Update UI based on the new equipment for the current training concept
				if (_equipment != null && _trainingConcept != null)
					_equipment.SynchroniseWithConceptTraining(_trainingConcept);

				// Restore Fav List to original state
				FavTrainingListReset();
				
				// Cancel possible display of any Low-Level
				CancelAllLowLevelSheets();
			}
			catch (Exception e)
			{
				ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnTrainingConceptCustomised()");
				ErrorLogFile.LogException(e);
			}
		}
		
		public void OnTrainingConceptChanged()
		{
			try 
			{
				// Update UI based on the new equipment for the current training concept
				if (_equipment != null && _trainingConcept != null)
					_equipment.SynchroniseWithConceptTraining(_trainingConcept);
				
				// Cancel possible display of any Low-Level
				CancelAllLowLevelSheets();
			}
			catch (Exception e)
			{
				ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnTrainingConceptChanged()");
				ErrorLogFile.LogException(e);
			}
		}
		
		#endregion /// >> TRAINING CONCEPT MESSAGES                             
		
		// Favourites Customisation, etc
		protected void FavTrainingListReset()
		{
			if (_favourites != null)
				_favourites.Reset();
		}

		/// <summary>
		/// Clears the list's selection and its selected items; these are two separate calls on the
		/// list.
		/// </summary>
		private void FavTrainingListCancelSelection()
		{
			// Cancel possible selection of all list items in Fav List.
			if (_favourites != null)
			{
				_favourites.CancelSelection();
				_favourites.CancelSelectedItems();
				
			}
		}
		
		private void QuickstartCancelSelection()
		{
			// Cancel possible selection of all list items in Q/start List.
			if (_quickstarts != null)
				_quickstarts.CancelSelection();
		}

		private void MachineDetailCancelSelection()
		{
			// Cancel possible selection of all equipment list items.
			if (_equipment != null)
			{
				_equipment.CancelSelection();
			}
		}

        private void ProtStrengthCancelSelection()
        {
            // Cancel possible selection of all list items.
            if (_protStrength != null)
                _protStrength.CancelSelection();
        }

        private void ProtCardioCancelSelection()
        {
            // Cancel possible selection of all list items.
            if (_protCardio != null)
                _protCardio.CancelSelection();
        }
		
		private void CancelFavPreview()
		{
			FavPreview = null;
			FavTrainingListCancelSelection();
		}
		
		private void CancelQuickstartPreview()
		{
			QuickstartPreview = null;
			QuickstartCancelSelection();
		}

		/// <summary>
		/// Disposes the current detail only when it implements IDisposable. It then clears the
		/// field, which raises SubSheetEnabled, and clears the equipment selection so no item stays
		/// highlighted.
		/// </summary>
		protected void CancelMachineDetailMode()
		{
			if (_machineDetail != null && _machineDetail is IDisposable)
				((IDisposable)_machineDetail).Dispose();
			
			MachineDetail = null;

			MachineDetailCancelSelection();
		}

        private void CancelProtStrengthPreview()
        {
            ProtStrengthPreview = null;
            ProtStrengthCancelSelection();
        }

        private void CancelProtCardioPreview()
        {
            ProtCardioPreview = null;
            ProtCardioCancelSelection();
        }
		
		/// <summary>
		/// Closes all five sheets; each step also clears the selection in its matching list, where
		/// that list exists.
		/// </summary>
		protected void CancelAllLowLevelSheets()
		{
			CancelFavPreview();
			CancelQuickstartPreview();
			CancelMachineDetailMode();
            CancelProtStrengthPreview();
            CancelProtCardioPreview();
		}
		
		/// <summary>
		/// Reuses the open preview when it already shows the same TrainingID and builds a new one
		/// otherwise. It then closes the other four sheets so that only this one remains.
		/// </summary>
		private void DisplayFavPreviewSheet(TrainingViewModelBase training)
		{
			if (training == null)
				return;
			
			if (FavPreview == null || FavPreview.TrainingID != training.TrainingID)
                FavPreview = new TrainingPreviewViewModel(this, training);	
			
			CancelQuickstartPreview();
			CancelMachineDetailMode();
            CancelProtStrengthPreview();
            CancelProtCardioPreview();
		}
		
		private void DisplayQuickstartPreviewSheet(QuickstartNameViewModel quickstart)
		{
			if (quickstart == null)
				return;
			
			// Same patient ID rule as OnQuickstartSelectionChanged; the preview is rebuilt only
			// for a different QuickstartID.
			int patID = 0;
			if (this is PatientTrainingCreationViewModel)
				patID = (this as PatientTrainingCreationViewModel).PatientID;
				
			if (QuickstartPreview == null || QuickstartPreview.QuickstartID != quickstart.QuickstartID)
			{
				if (null != QuickstartPreview)
					QuickstartPreview.Dispose();
				QuickstartPreview = new QuickstartTrainPreviewVM(this, quickstart.QuickstartID, patID);
			}
			
			CancelFavPreview();
			CancelMachineDetailMode();
            CancelProtStrengthPreview();
            CancelProtCardioPreview();
		}
		
		/// <summary>
		/// Unlike the other Display methods, this one has no null check: passing null disposes the
		/// current detail and leaves every sheet closed. The previous detail is always disposed
		/// before the new one is assigned.
		/// </summary>
		protected void DisplayMachineDetailSheet(MachineDetailViewModelBase machineDetail)
		{
			if (_machineDetail != null && _machineDetail is IDisposable)
				((IDisposable)_machineDetail).Dispose();
			
			MachineDetail = machineDetail;
			
			CancelFavPreview();
			CancelQuickstartPreview();
            CancelProtStrengthPreview();
            CancelProtCardioPreview();
		}

        /// <summary>
        /// A new strength preview is built only when the protocol ID differs from the open one. For
        /// example, an open preview of ID 3 is kept when ID 3 is shown again and replaced when ID 5
        /// is shown.
        /// </summary>
        private void DisplayProtStrengthPreviewSheet(ProtStrengthVM protocol)
        {
            if (protocol == null)
                return;

            if (ProtStrengthPreview == null || ProtStrengthPreview.ProtStrengthID != protocol.ProtStrengthID)
                ProtStrengthPreview = new ProtocolStrengthPreviewVM(this, protocol);

            CancelFavPreview();
            CancelMachineDetailMode();
            CancelQuickstartPreview();
            CancelProtCardioPreview();
        }

        private void DisplayProtCardioPreviewSheet(ProtCardioVM protocol)
        {
            if (protocol == null)
                return;

            if (ProtCardioPreview == null || ProtCardioPreview.ProtCardioID != protocol.ProtCardioID)
                ProtCardioPreview = new ProtocolCardioPreviewVM(this, protocol);

            CancelFavPreview();
            CancelMachineDetailMode();
            CancelQuickstartPreview();
            CancelProtStrengthPreview();
        }
        
		#region --- Dispose Logic ---
		/// <summary>
		/// Set only after every child disposal succeeds; if one throws, the exception is logged and
		/// the flag stays false.
		/// </summary>
		private bool disposed = false;
		/// <summary>
		/// Disposes children only when disposing is true, in this order: message unregistration,
		/// then the lists, then the sheets and equipment pickers. base.Dispose runs in finally, so
		/// it is called even when a child throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				try
				{
					if (disposing)
					{
						UnregisterMessages();
						
						if (_trainingConcept != null)
							_trainingConcept.Dispose();
                        if (_options != null)
                            _options.Dispose();
                        if (_favourites != null)
                            _favourites.Dispose();
                        if (_equipment != null)
                            _equipment.Dispose();
                        if (_protStrength != null)
                            _protStrength.Dispose();
                        if (_protCardio != null)
                            _protCardio.Dispose();
						if (_quickstarts != null)
							_quickstarts.Dispose();
						
						if (_favPreview != null)
							_favPreview.Dispose();
						if (_quickstartPreview != null)
							_quickstartPreview.Dispose();
						if (_machineDetail != null)
							_machineDetail.Dispose();
                        if (_protStrengthPreview != null)
                            _protStrengthPreview.Dispose();
                        if (_protStrengthEquip != null)
                            _protStrengthEquip.Dispose();
                        if (_protCardioPreview != null)
                            _protCardioPreview.Dispose();
                        if (_protCardioEquip != null)
                            _protCardioEquip.Dispose();
					}
				
					disposed = true;
				}
				catch (Exception e)
				{
					ErrorLogFile.LogException(e);
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		}
		#endregion /// --- Dispose Logic ---
	}
}
