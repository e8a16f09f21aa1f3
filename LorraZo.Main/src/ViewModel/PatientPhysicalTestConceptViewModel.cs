/*
 * Builds a patient's test plan from exercise IDs and extra test IDs, sorting each exercise into
 * the strength or cardio dictionary by the type of machine its test maps to. InitConcept loads a
 * plan from IDs and marks it as not pending save. FillConcept copies another concept in through
 * the base merge methods and marks it pending save. Both methods clear all three collections first
 * and rebuild the display items last. The command passes test card creation to the parent screen.
 */
using LorraZo.DataAccess;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using System.Collections.Generic;
using LorraZo.Common.Extensions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public class PatientPhysicalTestConceptViewModel : PTConceptViewModelBase
    {
        private RelayCommand _createTestCardPatientCommand;

        public PatientPhysicalTestConceptViewModel(PTCreationViewModelBase parent) : base(parent)
        { }

        public void InitConcept(List<int> exers, List<int> extras)
        {
            //initilaize with the parameter based VM
            _strengthTest.Clear();
            _cardioTest.Clear();
            _extraTest.Clear();

            if (exers != null)
            {
                foreach (int exerID in exers)
                {
                    // A machine ID of 0 means the exercise maps to no test machine, so it is skipped.
                    // Each remaining exercise costs one machine type query in its own UnitOfWork.
                    int machineID = GlobalData.ExerIDTestID_MachineID(exerID);
                    if (machineID != 0)
                    {
                        TypeDevice deviceType;
                        using (UnitOfWork uow = new UnitOfWork())
                        {
                            deviceType = uow.Machines.GetMachineType(machineID);
                        }

                        // Device types other than strength and cardio are dropped without notice.
                        if (deviceType == TypeDevice.STRENGTH)
                        {
                            _strengthTest.AddDictElement(machineID, new List<int> { exerID });
                        }
                        else if (deviceType == TypeDevice.CARDIO)
                        {
                            _cardioTest.AddDictElement(machineID, new List<int> { exerID });
                        }
                    }
                }
            }

            if (extras != null)
            {
                foreach (int extraID in extras)
                {
                    ExtraTestDeletableViewModel eTest =
                        new ExtraTestDeletableViewModel(this, extraID);
                    if (eTest != null)
                    {
                        _extraTest.Add(eTest);
                    }
                }
            }

            // CreateDisplayItems runs last so that the displayed items reflect the rebuilt
            // collections and the new save flag.
            ConceptSavePending = false;
            CreateDisplayItems();
        }

        public void FillConcept(PTConceptViewModelBase newConcept)
        {
            if (newConcept == null)
            {
                // A null concept leaves the current collections and the save flag untouched.
                return;
            }

            //initilaize with the parameter based VM
            _strengthTest.Clear();
            _cardioTest.Clear();
            _extraTest.Clear();

            if (newConcept.StrengthTest != null)
            {
                foreach (KeyValuePair<int, List<int>> kvp in newConcept.StrengthTest)
                {
                    MergeStrength(kvp.Key, kvp.Value);
                }
            }
            if (newConcept.CardioTest != null)
            {
                foreach (KeyValuePair<int, List<int>> kvp in newConcept.CardioTest)
                {
                    MergeCardio(kvp.Key, kvp.Value);
                }
            }

            if (newConcept.ExtraTests != null)
            {
                foreach (ExtraTestDeletableViewModel vm in newConcept.ExtraTests)
                {
                    MergeExtra(vm);
                }
            }

            ConceptSavePending = true;
            CreateDisplayItems();
        }

        #region Commands
        public ICommand CreateTestCardPatientCommand
        {
            get
            {
                if (_createTestCardPatientCommand == null)
                {
                    _createTestCardPatientCommand = new RelayCommand(param => CreateTestCardPatient(),
                                                              param => CanCreateTestCardPatient);
                }
                return _createTestCardPatientCommand;
            }
        }

        private bool CanCreateTestCardPatient
        {
            // The command is disabled while the parent's sub sheet is enabled or while the concept
            // holds no tests.
            get { return !(_parent.SubSheetEnabled) && !IsEmpty; }
        }

        private void CreateTestCardPatient()
        {
            // Only a PatientPhysicalTestCreationViewModel parent can create the card. With any
            // other parent type, the command does nothing.
            if (_parent is PatientPhysicalTestCreationViewModel)
            {
                (_parent as PatientPhysicalTestCreationViewModel).CreateTestCardPatient();
            }
        }
        #endregion
    }
}
