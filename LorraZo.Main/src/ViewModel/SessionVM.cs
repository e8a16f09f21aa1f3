/*
 * Wraps one Session as an entry in the list of sessions, and derives display text for its state,
 * creation date and exercise counts, plus whether it may be deleted. When the session is null, the
 * IDs read -1, the texts are empty and the state reads Initial. Description queries the database
 * through a new unit of work on every read. UpdateActiveTraining reloads the session by ID and
 * raises notifications for every derived property. The delete and show commands pass the request
 * on to the parent TrainingProgramViewModel.
 */
using LorraZo.Business;
using static LorraZo.Model.Enums;
using System;
using System.Linq;
using LorraZo.Model;
using ActivityState = LorraZo.Model.Enums.ActivityState;
using RelayCommand = LorraZo.Common.HelperFunctions.RelayCommand;

namespace LorraZo.Main.ViewModel
{
	/*===========================================================================
	 * CLASS SessionVM --> VIEWMODEL
	 * description: - one single session entry of PAST session view
	 *=========================================================================*/
	public class SessionVM : ViewModelBase
	{
		#region global variables
		private Session _session;
		private bool _isSessionSelected;	// selection of PastSession(all installed machines)
		private TrainingProgramViewModel _parent;
		private RelayCommand _deleteSessionCommand;
		private RelayCommand _showSessionCommand;
		#endregion global variables

		/*=======================================================================
		 * CONSTRUCTOR
		 *=====================================================================*/	
		public SessionVM(TrainingProgramViewModel parent, Session session)		
		{
			_parent = parent;
			_session = session;
		}


		public int SessionID
		{
			get
			{
				// Returns -1 when there is no session, so callers can tell "no session" apart from
				// any real ID.
				if (_session == null)
					return -1;

				return _session.SessionID;
			}
		}


		public int SeqNr
		{
			get
			{
				if (_session == null)
					return -1;

				return _session.SeqNr;
			}
		}

		public string TrainingState
		{
			get
			{
				if (_session == null)
					return "";

				// The stored state ID is converted to the enum, and the enum is then turned into
				// localized display text.
				ActivityState ta = Model.ActivityState.Convert(_session.ActivityStateID);			
				return Business.StringLibrary.GetTrainingActivityState(ta);
			}
		}

		public ActivityState TrainingStateEnum
		{
			get
			{
				if (_session == null)
					return ActivityState.Initial;

				return Model.ActivityState.Convert(_session.ActivityStateID);
			}
		}

		public string TrainingCreationDate
		{
			get
			{
				// Because TrainingStateEnum reads Initial for a null session, _session is only
				// used here when it exists. Sessions in any state other than Active or Finished
				// show no date.
				if (TrainingStateEnum == ActivityState.Started || TrainingStateEnum == ActivityState.Done)
				{
					return ConvertToDisplay.GetDateFormattedString(_session.CreationDate);
				}
				return "";
			}
		}

		public string Description
		{
			get
			{
				// Each read of this property opens a unit of work and queries the database.
				using (var uow = new DataAccess.Repositories.UnitOfWork())
				{
					int cntPre;
					int cnt;
					int cntPost;
					if (_session == null)
						return "";
					// Returns the exercise counts for the warm-up, main and cool-down stages. When
					// the query fails, the description is empty.
					bool ok = uow.Trainings.GetExerciseCountPerStage(_session.SessionID, out cntPre, out cnt, out cntPost);

					if (!ok)
						return "";

					string trainingDescription = "";

					// Example: with cnt 5, cntPre 2 and cntPost 0, the text reads 5, the localized
					// Exercises label, then " + " and the warm-up label.
					trainingDescription += cnt + " " + StringResource.Strings.Button_Exercises;

					trainingDescription += cntPre > 0 ? " + " + StringResource.Strings.TrainStage_Warmup : "";
					trainingDescription += cntPost > 0 ? " + " + StringResource.Strings.TrainStage_CoolDown : "";

					return trainingDescription;
				}
			}
		}

		public bool IsItemDeletable
		{
			get
			{
				// An entry can be deleted only while it is Initial or Written, and only in the
				// active training program.
				return (TrainingStateEnum == ActivityState.Initial || TrainingStateEnum == ActivityState.Written) &&
					_parent.IsThisActiveTrainingProgram;
			}
		}

		public bool IsSessionSelected
		{
			get
			{
				return _isSessionSelected;
			}
			set
			{
				if (value == _isSessionSelected)
					return;

				_isSessionSelected = value;
				base.OnPropertyChanged("IsSessionSelected");
			}
		}


		public void UpdateActiveTraining(int sessionID)
		{
			// get updated data from DB
			Session session;

			using (var uow = new DataAccess.Repositories.UnitOfWork())
			{
				session = uow.Trainings.GetSessionByID(sessionID);
			}

			// When the ID is not found, the old session is kept and no notifications are raised.
			if (session == null)
				return;

			_session = session;

			base.OnPropertyChanged("SeqNr");
			base.OnPropertyChanged("TrainingState");
			base.OnPropertyChanged("TrainingStateEnum");
			base.OnPropertyChanged("TrainingCreationDate");
			base.OnPropertyChanged("Description");
			base.OnPropertyChanged("IsItemDeletable");
			// Raised even though the selection itself is unchanged, so bindings on it are read
			// again as well.
			base.OnPropertyChanged("IsSessionSelected");
		}

		#region BUTTON COMMANDS
		public System.Windows.Input.ICommand DeleteSessionCommand
		{
			get
			{
				// The command is created the first time it is read and then reused.
				if (_deleteSessionCommand == null)
					_deleteSessionCommand = new RelayCommand(param => this.DeleteSession());

				return _deleteSessionCommand;
			}
		}

		public System.Windows.Input.ICommand ShowSessionCommand
		{
			get
			{
				if (_showSessionCommand == null)
					_showSessionCommand = new RelayCommand(param => this.ShowSession());

				return _showSessionCommand;
			}
		}
		#endregion BUTTON COMMANDS

		#region PRIVATE FUNCTIONS
		private void DeleteSession()
		{
			// Passes only the session ID; the parent handles the deletion itself.
			_parent.OnSessionDeleteRequest(_session.SessionID);
		}

		private void ShowSession()
		{
			// Passes this entry itself, so the parent receives the whole view model and not just
			// an ID.
			_parent.OnSessionShowRequest(this);
		}
		#endregion PRIVATE FUNCTIONS
	}
}
