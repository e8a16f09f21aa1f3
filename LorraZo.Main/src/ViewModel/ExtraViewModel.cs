/*
 * Wraps one ExtraTest record for display and editing in a list owned by ManageExtraTestVM. Name,
 * Unit and IsSelected write straight into the wrapped record. Only when a value actually changes
 * do they tell the parent that a manual save is pending, and then they raise PropertyChanged. Edit
 * mode is toggled by two commands and gates deletion, while the delete command hands this wrapper
 * to the parent's OnExtraDeleteRequest.
 */
using System;
using LorraZo.Common.HelperFunctions;
using System.Windows.Input;
using LorraZo.Model;
using static LorraZo.Controller.Logger;
using LorraZo.Common;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// ExtraTest details
    /// </summary>
    public class ExtraViewModel : ViewModelBase
    {
        /// <summary>
        /// The record is edited in place. It is dereferenced without a null check, so a null record
        /// makes every data property throw.
        /// </summary>
        private ExtraTest _extraTest = null;
        /// <summary>
        /// May be null. Every call through it is guarded, so with no parent, changes and delete
        /// requests are simply not reported.
        /// </summary>
        protected ManageExtraTestVM _parent = null;
        /// <summary>
        /// Starts false. Only EditExtra and ConfirmEditExtra change it, and both go through the
        /// EditMode setter.
        /// </summary>
        private bool _editMode;

        #region Command
        private RelayCommand _editExtraCommand;
        private RelayCommand _confirmEditExtraCommand;
        private RelayCommand _deleteExtraCommand;
        #endregion

        #region Construction
        public ExtraViewModel(ManageExtraTestVM parent, ExtraTest extraTest)
        {
            _parent = parent;
            _extraTest = extraTest;
            _editMode = false;
        }
        #endregion

        #region Command
        /// <summary>
        /// Set Edit extra mode 
        /// </summary>
        public ICommand EditExtraCommand
        {
            get
            {
                if (_editExtraCommand == null)
                    _editExtraCommand = new RelayCommand((param) => EditExtra());

                return _editExtraCommand;
            }
        }
        /// <summary>
        /// Confirm Edit extra mode 
        /// </summary>
        public ICommand ConfirmEditExtraCommand
        {
            get
            {
                if (_confirmEditExtraCommand == null)
                    _confirmEditExtraCommand = new RelayCommand((param) => ConfirmEditExtra());

                return _confirmEditExtraCommand;
            }
        }
        /// <summary>
        /// Delete extra 
        /// </summary>
        public ICommand DeleteExtraCommand
        {
            get
            {
                if (_deleteExtraCommand == null)
                    _deleteExtraCommand = new RelayCommand((param) => DeleteExtra());

                return _deleteExtraCommand;
            }
        }
        #endregion

        private void EditExtra()
        {
            EditMode = true;
        }

        private void ConfirmEditExtra()
        {
            EditMode = false;
        }

        private void DeleteExtra()
        {
            // Without a parent the delete command does nothing.
            if (_parent != null)
                _parent.OnExtraDeleteRequest(this);
        }

        #region Public Properties

        /// <summary>
        /// Return extraTest DB data
        /// </summary>
        public ExtraTest DBExtraTest
        {
            get { return _extraTest; }
        }

        /// <summary>
        /// Edit mode
        /// </summary>
        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                if (value == _editMode)
                    return;

                _editMode = value;
                // CanDeleteTest is computed from _editMode, so its change notice must go out too,
                // or a bound delete control would keep its old state.
                this.OnPropertyChanged("CanDeleteTest");
                this.OnPropertyChanged("EditMode");
            }
        }

        public Boolean IsSelected
        {
	        get 
	        {
                // Any non-zero InGym counts as selected, so both 1 and 2 read as true.
                if (_extraTest.InGym != 0)
                    return true;
                return false;
	        }
	        set 
	        {
                // The setter only ever writes 0 or 1. For example, with InGym at 2, setting true
                // gives newValue 1, which differs from 2. So 1 is stored and a save is flagged
                // even though IsSelected stays true.
                sbyte newValue = (value == false ? (sbyte)0 : (sbyte)1);

                if (newValue == _extraTest.InGym)
                    return;

                _extraTest.InGym = newValue;
                OnManualSavePending();
                OnPropertyChanged("IsSelected");
	        }
        }

        /// <summary>
        /// Get Name
        /// </summary>
        public String Name
        {
            get { return _extraTest.Name; }
            set
            {
                // String == compares by value, so retyping the same text neither flags a save nor
                // raises a notice.
                if (value == _extraTest.Name)
                    return;

                _extraTest.Name = value;
                OnManualSavePending();
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Get unit
        /// </summary>
        public String Unit
        {
            get { return _extraTest.Unit; }
            set
            {
                if (value == _extraTest.Unit)
                    return;

                _extraTest.Unit = value;
                OnManualSavePending();
                OnPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Can deleteExtraTest
        /// </summary>
        public Boolean CanDeleteTest
        {
            get 
            {
                // A record with CanDelete 0 is never deletable. Any other record is deletable only
                // outside edit mode, so CanDelete 1 with EditMode true gives false.
                if(_extraTest.CanDelete == 0)
                    return false;

                return !_editMode; 
            }
        }

        /// <summary>
        /// ExtraTestID
        /// </summary>
        public int ExtraTestID
        {
            get{return _extraTest.ExtraTestID; }
        }
        #endregion

        /// <summary>
        /// Single route for change reporting, shared by all three data setters.
        /// </summary>
        private void OnManualSavePending()
        {
            if (_parent != null)
                _parent.OnManualSavePending();
        }

        #region IDisposable Members

        #region Field

        private bool disposed;

        #endregion

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeat calls do nothing, so base.Dispose runs at most once. The
            // finally block makes it run even if the body throws.
            if (!this.disposed)
            {
                try
                {
                    this.disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    }
}
