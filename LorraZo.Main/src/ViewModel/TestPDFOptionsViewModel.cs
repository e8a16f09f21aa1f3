/*
 * Collects the user's choices for a test-results PDF report and then starts its creation. Every
 * choice is written straight into the ReportTestResultsData object passed to the constructor, so
 * that one object is both the dialog's bound state and the input later given to
 * MigraDocReport.CreateTestPDFDocument. The constructor must run first: it switches every include
 * flag on, fills the save-folder list from the database or a registry-based fallback, preselects
 * the first folder, and proposes a file name made of the current date and time (year, month and
 * day, a space, hours.minutes.seconds) followed by " TestResults.pdf". Both commands end by
 * sending the close message for the options dialog.
 */
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;
using LorraZo.Controller;
using LorraZo.Controller.RegistryHelper;
using LorraZo.Report;
using LorraZo.DataAccess.Repositories;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class TestPDFOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared with the caller: the constructor overwrites its include flags and save settings,
        /// and every setter below writes through to it, so the caller's object holds the final
        /// choices once the dialog closes.
        /// </summary>
        ReportTestResultsData _testResultsData = null;

        string _title;
        /// <summary>
        /// Filled once in the constructor and not null after it; when the database holds no PDF
        /// locations, it contains exactly one fallback entry.
        /// </summary>
        List<string> _listSaveAsLocations;

        RelayCommand _generatePdfCommand;
        RelayCommand _cancelPdfCommand;

        public TestPDFOptionsViewModel(ReportTestResultsData testResultsData)
        {
            _testResultsData = testResultsData;

            _title = Strings.Label_PDFOptions;
                        
            //initialise booleans
            _testResultsData.IncludeCustomID = true;
            // Together with the unnumbered line above, this makes every section start switched on,
            // whatever the passed object held before, including IncludeStrengthOverview when no
            // strength graph exists (see ContainsStrengthOverview).
            _testResultsData.IncludeAddress = true;
            _testResultsData.IncludeEmail = true;
            _testResultsData.IncludePhoneNo = true;
            _testResultsData.IncludeGender = true;
            _testResultsData.IncludeDOB = true;
            _testResultsData.IncludeHeight = true;
            _testResultsData.IncludeWeight = true;
            _testResultsData.IncludeMaxHr = true;
            _testResultsData.IncludeIndication = true;
            _testResultsData.IncludeIndicationDetails = true;
            _testResultsData.IncludePhysiotherapist = true;
            _testResultsData.IncludeReferClinic = true;
            _testResultsData.IncludeStrengthOverview = true;
            _testResultsData.IncludeCompanyDetails = true;

            //populate save paths
            using (UnitOfWork _uow = new UnitOfWork())
            {
                // The unit of work is disposed as soon as the PDF-type locations are read, and
                // only the returned list of strings is kept.
                _listSaveAsLocations = _uow.FileLocations.GetFileLocationStringsOfType((int)Enums.FileLocationType.TEST_REPORT);
            }
            //ensure a default is present
            if (_listSaveAsLocations == null || _listSaveAsLocations.Count == 0)
            {
                // A null result and an empty list both lead here, so the list is replaced by a
                // fresh one that holds a single path under the product data directory read from
                // the registry.
                _listSaveAsLocations = new List<string>();
                string installPath = "";
                string val = RegistryMgr.GetLorrazoRegistryValue("ProductDataDir", ref installPath);

                // The registry method's return value is the base folder and a "\pdf" subfolder is
                // appended, so a base folder X gives X\pdf; a null return would give just "\pdf",
                // because C# concatenation treats null as empty.
                string defaultPath = val + "\\pdf";
                // After this block the list is never empty, so the FirstOrDefault selection below
                // always picks a real entry, and when the database has several PDF locations its
                // first one wins.
                _listSaveAsLocations.Add(defaultPath);
            }
            //default selection
            _testResultsData.SaveAsLocation = _listSaveAsLocations.FirstOrDefault();

            //add a sensible default filename
            _testResultsData.SaveAsFilename = string.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now) + " TestResults.pdf";
        }

        public string PDFOptionsTitle
        {
            get
            {
                return _title;
            }
        }

        /// <summary>
        /// Each Include property follows this pattern: the getter reads the shared report data, and
        /// the setter writes to it and raises a change notification only when the value really
        /// changes, so binding the same value again sends no notification.
        /// </summary>
        public bool IncludeCustomID
        {
            get
            {
                return _testResultsData.IncludeCustomID;

            }
            set
            {
                if (value != _testResultsData.IncludeCustomID)
                {
                    _testResultsData.IncludeCustomID = value;
                    OnPropertyChanged("IncludeCustomID");
                }
            }
        }

        public bool IncludeAddress
        {
            get
            {
                return _testResultsData.IncludeAddress;
            }
            set
            {
                if (value != _testResultsData.IncludeAddress)
                {
                    _testResultsData.IncludeAddress = value;
                    OnPropertyChanged("IncludeAddress");
                }
            }
        }

        public bool IncludeEmail
        {
            get
            {
                return _testResultsData.IncludeEmail;
            }
            set
            {
                if (value != _testResultsData.IncludeEmail)
                {
                    _testResultsData.IncludeEmail = value;
                    OnPropertyChanged("IncludeEmail");
                }
            }
        }

        public bool IncludePhoneNo
        {
            get
            {
                return _testResultsData.IncludePhoneNo;
            }
            set
            {
                if (value != _testResultsData.IncludePhoneNo)
                {
                    _testResultsData.IncludePhoneNo = value;
                    OnPropertyChanged("IncludePhoneNo");
                }
            }
        }

        public bool IncludeGender
        {
            get
            {
                return _testResultsData.IncludeGender;
            }
            set
            {
                if (value != _testResultsData.IncludeGender)
                {
                    _testResultsData.IncludeGender = value;
                    OnPropertyChanged("IncludeGender");
                }
            }
        }

        public bool IncludeDOB
        {
            get
            {
                return _testResultsData.IncludeDOB;
            }
            set
            {
                if (value != _testResultsData.IncludeDOB)
                {
                    _testResultsData.IncludeDOB = value;
                    OnPropertyChanged("IncludeDOB");
                }
            }
        }

        public bool IncludeHeight
        {
            get
            {
                return _testResultsData.IncludeHeight;
            }
            set
            {
                if (value != _testResultsData.IncludeHeight)
                {
                    _testResultsData.IncludeHeight = value;
                    OnPropertyChanged("IncludeHeight");
                }
            }
        }

        public bool IncludeWeight
        {
            get
            {
                return _testResultsData.IncludeWeight;
            }
            set
            {
                if (value != _testResultsData.IncludeWeight)
                {
                    _testResultsData.IncludeWeight = value;
                    OnPropertyChanged("IncludeWeight");
                }
            }
        }

        public bool IncludeMaxHr
        {
            get
            {
                return _testResultsData.IncludeMaxHr;
            }
            set
            {
                if (value != _testResultsData.IncludeMaxHr)
                {
                    _testResultsData.IncludeMaxHr = value;
                    OnPropertyChanged("IncludeMaxHr");
                }
            }
        }

        public bool IncludeIndication
        {
            get
            {
                return _testResultsData.IncludeIndication;
            }
            set
            {
                if (value != _testResultsData.IncludeIndication)
                {
                    _testResultsData.IncludeIndication = value;
                    OnPropertyChanged("IncludeIndication");
                }
            }
        }

        public bool IncludeIndicationDetails
        {
            get
            {
                return _testResultsData.IncludeIndicationDetails;
            }
            set
            {
                if (value != _testResultsData.IncludeIndicationDetails)
                {
                    _testResultsData.IncludeIndicationDetails = value;
                    OnPropertyChanged("IncludeIndicationDetails");
                }
            }
        }

        public bool IncludePhysiotherapist
        {
            get
            {
                return _testResultsData.IncludePhysiotherapist;
            }
            set
            {
                if (value != _testResultsData.IncludePhysiotherapist)
                {
                    _testResultsData.IncludePhysiotherapist = value;
                    OnPropertyChanged("IncludePhysiotherapist");
                }
            }
        }

        public bool IncludeReferClinic
        {
            get
            {
                return _testResultsData.IncludeReferClinic;
            }
            set
            {
                if (value != _testResultsData.IncludeReferClinic)
                {
                    _testResultsData.IncludeReferClinic = value;
                    OnPropertyChanged("IncludeReferClinic");
                }
            }
        }

        /// <summary>
        /// Read-only and never announced through OnPropertyChanged, so it reflects whether a
        /// strength graph was present when the binding read it; this class never changes the graph.
        /// </summary>
        public bool ContainsStrengthOverview
        {
            get
            {
                return (null != _testResultsData.StrengthOverviewGraph);
            }
        }

        public bool IncludeStrengthOverview
        {
            get
            {
                return _testResultsData.IncludeStrengthOverview;
            }
            set
            {
                if (value != _testResultsData.IncludeStrengthOverview)
                {
                    _testResultsData.IncludeStrengthOverview = value;
                    OnPropertyChanged("IncludeStrengthOverview");
                }
            }
        }

        public bool IncludeCompanyDetails
        {
            get
            {
                return _testResultsData.IncludeCompanyDetails;
            }
            set
            {
                if (value != _testResultsData.IncludeCompanyDetails)
                {
                    _testResultsData.IncludeCompanyDetails = value;
                    OnPropertyChanged("IncludeCompanyDetails");
                }
            }
        }

        /// <summary>
        /// Returns the list itself rather than a copy and raises no change notification, so the
        /// choices shown are the ones loaded in the constructor.
        /// </summary>
        public List<string> ListSaveAsLocations
        {
            get
            {
                return _listSaveAsLocations;
            }
        }

        /// <summary>
        /// The bound selection is written straight to SaveAsLocation and is not checked against
        /// ListSaveAsLocations, so whatever the binding supplies is stored.
        /// </summary>
        public string SelectedSaveAsLocation
        {
            get
            {
                return _testResultsData.SaveAsLocation;
            }
            set
            {
                if (value != _testResultsData.SaveAsLocation)
                {
                    _testResultsData.SaveAsLocation = value;
                    OnPropertyChanged("SelectedSaveAsLocation");
                }
            }
        }

        /// <summary>
        /// The name is stored exactly as entered; this class applies no extension or character
        /// check to it.
        /// </summary>
        public string FileName
        {
            get
            {
                return _testResultsData.SaveAsFilename;

            }
            set
            {
                if (value != _testResultsData.SaveAsFilename)
                {
                    _testResultsData.SaveAsFilename = value;
                    OnPropertyChanged("FileName");
                }
            }
        }

        #region PDF COMMAND

        /// <summary>
        /// Both commands are created on first access and then reused, and neither passes a
        /// can-execute delegate to RelayCommand.
        /// </summary>
        public ICommand GeneratePdfCommand
        {
            get
            {
                if (_generatePdfCommand == null)
                {
                    _generatePdfCommand = new RelayCommand(param => GeneratePdf());
                }

                return _generatePdfCommand;
            }
        }

        public ICommand CancelPdfCommand
        {
            get
            {
                if (_cancelPdfCommand == null)
                {
                    _cancelPdfCommand = new RelayCommand(param => CancelPdf());
                }

                return _cancelPdfCommand;
            }
        }

        /// <summary>
        /// All choices are already on the shared data because the setters wrote them there. The
        /// close message is sent only after report creation returns, so an exception from it skips
        /// the close message.
        /// </summary>
        void GeneratePdf()
        {
            //generate
            MigraDocReport.CreateTestPDFDocument(_testResultsData);

            Messenger.NotifyColleagues("CLOSE_DIALOG_TEST_PDF_OPTIONS");
        }

        /// <summary>
        /// Sends the same close message without touching the report data, so the choices made stay
        /// on the passed object even though no report is built.
        /// </summary>
        void CancelPdf()
        {
            //cancel
            Messenger.NotifyColleagues("CLOSE_DIALOG_TEST_PDF_OPTIONS");
        }
        #endregion
    }
}
