/*
 * Lets the user pick one of three date display formats and save it. The constructor builds the
 * option list and selects the option matching the format stored in the unit of work's user
 * settings. Choosing another option writes it to the unit of work at once and marks a save
 * pending. Saving commits the unit of work, applies the format to the global settings and closes
 * the sheet through the parent; cancelling closes it without committing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Input;

using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using LorraZo.Controller;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageDateTimeVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Fields

        SettingsViewModel _parent;

        /// <summary>
        /// Owned by this sheet; it holds the uncommitted format change and is disposed in Dispose.
        /// </summary>
        protected UnitOfWork _UoW;
        /// <summary>
        /// True once the user changes the selection; it enables the save command and is cleared
        /// after a successful save.
        /// </summary>
        private bool _savePending;

        List<OptionDTFormat> _dtFormatOptions;
        OptionDTFormat      _selectedDtFormat;

        private bool disposed = false;

        #endregion // Fields

        #region Constructor

        public ManageDateTimeVM(SettingsViewModel parent)
        {
            _parent = parent;

            _UoW = new UnitOfWork();
            _savePending = false;

            _dtFormatOptions = InitialiseDTFormatOptions();
            Model.Enums.DateAndTimeFormat dtFormat = _UoW.UserSettings.GetDTFormat();
            // Assigns the field, not the property, so loading the stored format neither writes it
            // back nor marks a save pending; the result is null if no option has the stored value.
            _selectedDtFormat = GetSelectedDtFormat(_dtFormatOptions, dtFormat);
            
            // We achieved to initialise everything satisfactorily.
            IsVMOk = true;
        }

        #endregion

        #region Register for messaging
        private void RegisterForMessages()
        {
            
        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
  
        #endregion

        #region DateTime castor options

        /// <summary>
        /// Builds the three options in display order USA, Australia, Universal, each labelled with
        /// the date string that StringLibrary formats for it.
        /// </summary>
        private List<OptionDTFormat> InitialiseDTFormatOptions()
        {
            List<OptionDTFormat> opts = new List<OptionDTFormat>();

            Model.Enums.DateAndTimeFormat val = Model.Enums.DateAndTimeFormat.MDY;
            string str = StringLibrary.GetFormattedDateString(val);
            opts.Add(new OptionDTFormat(str, val));

            val = Model.Enums.DateAndTimeFormat.DMY;
            str = StringLibrary.GetFormattedDateString(val);
            opts.Add(new OptionDTFormat(str, val));

            val = Model.Enums.DateAndTimeFormat.YMD;
            str = StringLibrary.GetFormattedDateString(val);
            opts.Add(new OptionDTFormat(str, val));

            return opts;
        }

        public List<OptionDTFormat> DTFormatOptions
        {
            get
            {
                // Rebuilds the list if it is ever null; the constructor already fills it.
                if (_dtFormatOptions == null)
                {
                    _dtFormatOptions = InitialiseDTFormatOptions();
                }
                return _dtFormatOptions;
            }
        }

        public OptionDTFormat SelectedDtFormat
        {
            set
            {
                // Ignoring null keeps a cleared list selection from erasing the choice, and
                // ignoring the current option avoids marking a save when nothing changed.
                if (value == null || value == _selectedDtFormat)
                    return;
                _selectedDtFormat = value;

                // Runs after the field is assigned, so SelectedDtFormatValue already returns the
                // new format; the change stays in the unit of work until SaveDateTime commits it.
                _UoW.UserSettings.SetDTFormat(SelectedDtFormatValue);

                _savePending = true;

                OnPropertyChanged("SelectedDtFormat");
            }
            get
            {
                return _selectedDtFormat;
            }
        }

        public Model.Enums.DateAndTimeFormat SelectedDtFormatValue
        {
            get
            {
                // With nothing selected, USA is used as the format.
                if (SelectedDtFormat == null)
                    return Model.Enums.DateAndTimeFormat.MDY;
                
                return SelectedDtFormat.Value;
            }
        }

        private OptionDTFormat GetSelectedDtFormat(List<OptionDTFormat> options, Model.Enums.DateAndTimeFormat val)
        {
            // FirstOrDefault gives null when no option has that value.
            if (options != null)
                return options.Where(o => o.Value == val).FirstOrDefault();
            return null;
        }
        #endregion

        #region Property overrides

        public override string DisplayName
        {
            get
            {
                return Strings.Button_DateAndTime;
            }
        }

        #endregion // Property overrides

        #region Commands


        public ICommand SaveDateTimeCommand
        {
            get
            {
                if (this._saveDateTimeCommand == null)
                    _saveDateTimeCommand = new RelayCommand((param) => this.SaveDateTime(), (param) => this.CanSaveDateTime);
                return this._saveDateTimeCommand;
            }
        }
        RelayCommand _saveDateTimeCommand;

        public ICommand CancelDateTimeCommand
        {
            get
            {
                if (this._cancelDateTimeCommand == null)
                    _cancelDateTimeCommand = new RelayCommand((param) => this.CancelDateTime());
                return this._cancelDateTimeCommand;
            }
        }
        RelayCommand _cancelDateTimeCommand;

        #endregion // Commands

        #region Event handlers

        #region SaveDateTime Command Event Handlers

        bool CanSaveDateTime
        {
            get { return _savePending; }
        }
        /// <summary>
        /// Commits the unit of work first. Only if that succeeds is the format applied to the
        /// global settings, the pending flag cleared and the sheet closed. A failed commit or an
        /// exception, which is logged, leaves the sheet open with the change pending.
        /// </summary>
        void SaveDateTime()
        {
            try
            {
                //Save UoW to DB      
                if (ApplicationController.Instance.SaveUowAndInformUser(_UoW) == false)
                {
                    return;
                }

                LorraZo.Controller.GlobalSettings.InitDTFormat(SelectedDtFormatValue);
            
                _savePending = false;

                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
                LorraZo.Controller.Logger.ErrorLogFile.LogException(ex);
            }
        }

        #endregion

        #region CancelDateTimeCommand Event Handlers

        void CancelDateTime()
        {
            // Closes without committing, so the new format is neither saved nor applied globally.
            _parent.OnLevel3SheetCancelled();
        }

        #endregion

        #endregion // Event handlers

        #region ISettingsLevel3VM Members

        public bool SavePending
        {
            get { return _savePending; }
        }

        public void SaveSettingsSheet()
        {
            SaveDateTime();
        }

        #endregion

        #region OpenedDocSettingsVM Members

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

        #endregion

        #region IDispose 

        /// <summary>
        /// Cleanup runs once via the disposed flag, and managed parts only when disposing is true.
        /// If cleanup throws, the exception is logged and the flag stays false; base.Dispose always
        /// runs from the finally block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        this.UnregisterMessages();

                        //dispose managed resources
                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }

                    disposed = true;
                }
                catch (Exception ex)
                {
                    Logger.ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // Call base class implementation.
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    }
}
