/*
 * Lets the user choose the energy unit from two options on a settings sheet. The constructor opens
 * its own UnitOfWork, builds a kJ option and a kcal option from the stored unit strings, and
 * selects the option that matches the stored user setting. Changing the selection writes the new
 * unit into the UnitOfWork as pending work and enables the save command. Saving commits the
 * UnitOfWork through the application controller and returns to the parent sheet, and cancelling
 * only returns. This view model owns the UnitOfWork and disposes it together with itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using LorraZo.StringResource;
using LorraZo.Business;
using LorraZo.Common;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Common.HelperFunctions;
using LorraZo.DBHelper;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Interfaces;
using LorraZo.DataAccess.Repositories;
using LorraZo.Report;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageUnitsVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region constructor

        /// <summary>
        /// SelectedUnitEnergyValue reports this fallback whenever no option is selected, for
        /// example when the stored unit matches neither option.
        /// </summary>
        private const QuantityID DEFAULT_UNIT_ENERGY = QuantityID.ENERGY_KJ;

        public ManageUnitsVM(SettingsViewModel parent)
        {
            // don't call local "CreateUnitOfWork", since super class is NOT fully created yet
            _parent = parent;
            // Pending changes collect in this instance until SaveUnits commits them; it belongs to
            // this view model and is released in Dispose.
            _UoW = new UnitOfWork();

            _savePending = false;
            _unitEnergyOptions = InitialiseUnitEnergyOptions();

            QuantityID storedUnitEnergy = _UoW.UserSettings.GetUnitEnergy();
            // FirstOrDefault yields null when the stored unit is neither of the two option values;
            // the sheet then starts with no selection and SelectedUnitEnergyValue falls back to
            // kJ.
            _selectedUnitEnergy = GetSelectedUnitEnergy(_unitEnergyOptions, storedUnitEnergy);
            EnergyName = _UoW.Quantities.GetName(QuantityID.ENERGY_KJ) + " / " + _UoW.Quantities.GetName(QuantityID.ENERGY_KCAL);
            IsVMOk = true;
        }

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            // RegisterForMessages registers nothing, so this call is what clears any registrations
            // of this instance; Dispose relies on it.
            Messenger.Unregister(this);
        }

        // in the settings menu, register only when the sheet is actually accessed
        //
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion constructor

        #region Units management

        /// <summary>
        /// Always returns exactly two options, kJ first and kcal second, labelled with the unit
        /// strings of those quantities; the temporary UnitOfWork is disposed before returning, so
        /// only the strings outlive it.
        /// </summary>
        private List<OptionUnitEnergy> InitialiseUnitEnergyOptions()
        {
            // use temp instance of UoW; NEVER use main STATIC instance!
            //
            String unit_kJ;
            String unit_kcal;
            using (UnitOfWork temp_UoW = new UnitOfWork())
            {
                unit_kJ       = temp_UoW.Quantities.GetUnit(QuantityID.ENERGY_KJ);
                unit_kcal     = temp_UoW.Quantities.GetUnit(QuantityID.ENERGY_KCAL);
            }

            return new List<OptionUnitEnergy>()
            {
                new OptionUnitEnergy(unit_kJ,      QuantityID.ENERGY_KJ),
                new OptionUnitEnergy(unit_kcal,    QuantityID.ENERGY_KCAL),
            };
        }

        public List<OptionUnitEnergy> UnitEnergyOptions
        {
            get
            {
                // Rebuilds the list only if it was cleared; the constructor normally fills it
                // already.
                if (null == _unitEnergyOptions)
                {
                    _unitEnergyOptions = InitialiseUnitEnergyOptions();
                }
                return _unitEnergyOptions;
            }
        }

        public OptionUnitEnergy SelectedUnitEnergy
        {
            get { return _selectedUnitEnergy; }
            set
            {
                // Null and a re-selection of the current option are ignored, so neither writes to
                // the UnitOfWork nor marks a save pending.
                if (null == value || value == _selectedUnitEnergy) { return; }
                _selectedUnitEnergy = value;

                // work with value only
                //
                _UoW.UserSettings.SetUnitEnergyWork(SelectedUnitEnergyValue);

                // The new unit lives only in the UnitOfWork until SaveUnits commits it; this flag
                // is what enables the save command.
                _savePending = true;

                OnPropertyChanged("SelectedUnitEnergy");
            }
        }

        public QuantityID SelectedUnitEnergyValue
        {
            get { return (null == SelectedUnitEnergy) ? DEFAULT_UNIT_ENERGY : SelectedUnitEnergy.Value; }
        }

        private OptionUnitEnergy GetSelectedUnitEnergy(List<OptionUnitEnergy> options, QuantityID val)
        {
            if (null != options)
            {
                return options.Where(o => o.Value == val).FirstOrDefault();
            }
            return null;
        }

        public String EnergyName { get; set; }

        #endregion Units management

        #region DisplayName

        public override string DisplayName
        {
            get { return Strings.Button_Units; }
        }

        #endregion

        #region Save command

        ICommand _saveUnitsCommand;
        public ICommand SaveUnitsCommand
        {
            get
            {
                if (_saveUnitsCommand == null)
                    _saveUnitsCommand = new RelayCommand(param => this.SaveUnits(), param => this.CanSaveUnits);
                return _saveUnitsCommand;
            }
        }

        // enable only if something changed to save
        //
        bool CanSaveUnits { get { return _savePending; } }

        #endregion Save command

        #region methods for Command

        void SaveUnits()
        {
            // saving as work in UoW is done already

            try
            {
                // If the commit fails, the method returns with _savePending still true, so the
                // sheet stays open and Save remains enabled for another attempt.
                if (!ApplicationController.Instance.SaveUowAndInformUser(_UoW))
                {
                    return;
                }
                _savePending = false;
                // On success the sheet closes through the same parent callback that cancel uses.
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception x)
            {
                ErrorLogFile.LogException(x);
            }
        }

        #endregion

        #region cancel command

        ICommand _cancelUnitsCommand;
        public ICommand CancelUnitsCommand
        {
            get
            {
                if (_cancelUnitsCommand == null)
                    _cancelUnitsCommand = new RelayCommand(param => this.CancelUnits());
                return _cancelUnitsCommand;
            }
        }

        #endregion cancel command

        #region methods for Command

        private void CancelUnits()
        {
            // Nothing is committed here; any unit set in the UnitOfWork stays uncommitted.
            _parent.OnLevel3SheetCancelled();
        }

        #endregion

        public bool SavePending { get { return _savePending; } }

        private SettingsViewModel _parent;
        protected UnitOfWork _UoW;
        private bool _savePending;
        // --- units ---
        private List<OptionUnitEnergy> _unitEnergyOptions;
        private OptionUnitEnergy _selectedUnitEnergy;

        #region ISettingsWorkspaceVM

        // ISettingsWorkspaceVM
        public void SaveSettingsSheet()   // as 'back' buttons in previous, multi-sheet version
        {
            SaveUnits();
        }

        public bool IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }

        #endregion ISettingsWorkspaceVM

        #region IDisposable interface

        private bool disposed;

        /// <summary>
        /// The disposal runs at most once. Because disposed is set inside the try, an exception
        /// while unregistering or disposing leaves it false and is only logged, and base.Dispose
        /// runs in every case.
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

                        // we are using UoW just locally --> dispose locally
                        //
                        if (null != _UoW)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }
                    disposed = true;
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

        // no finalizer necessary currently ...

        #endregion IDisposable interface
    }
}
