/*
 * Lets the user choose which patient details go into a training results PDF, where the file is
 * saved and what it is called, then hands everything to the PDF generator. Every choice is written
 * straight onto the ReportTrainingResultsData passed to the constructor, so the caller's object
 * carries the settings and nothing is kept separately here. The constructor switches all Include
 * flags on and loads the registered PDF save folders from the database. When no folder is
 * registered, it falls back to a "pdf" subfolder of the product data folder read from the
 * registry, and it proposes a timestamped file name. GeneratePdf builds the document from that
 * same object through MigraDocReport and then asks through Messenger for the dialog to close;
 * CancelPdf only sends the close message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Report;
using LorraZo.StringResource;
using RegistryHelper = LorraZo.Controller.RegistryHelper;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// ViewModel used to display the training results PDF parameters.
    /// </summary>
    public class TrainingPDFOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared with the caller; every property below reads and writes it directly.
        /// </summary>
        ReportTrainingResultsData _trainingResultsData;
        string _title;

        #region intialisation

        /// <summary>
        /// constructor with training results data
        /// </summary>
        /// <param name="trainingResultsData"></param>
        public TrainingPDFOptionsViewModel(ReportTrainingResultsData trainingResultsData)
        {
            // trainingResultsData must not be null, because the flag assignments that follow
            // dereference it at once.
            _trainingResultsData = trainingResultsData;
            _title = Strings.Label_PDFOptions;
            //initialise the pdf file options
            //: default option includes all data
            _trainingResultsData.IncludeCustomID = true;
            // These assignments overwrite whatever flags the caller had already set on the report
            // data, so every dialog starts with all details selected.
            _trainingResultsData.IncludeAddress = true;
            _trainingResultsData.IncludeEmail = true;
            _trainingResultsData.IncludePhoneNo = true;
            _trainingResultsData.IncludeGender = true;
            _trainingResultsData.IncludeDOB = true;
            _trainingResultsData.IncludeHeight = true;
            _trainingResultsData.IncludeWeight = true;
            _trainingResultsData.IncludeMaxHr = true;
            _trainingResultsData.IncludeIndication = true;
            _trainingResultsData.IncludeIndicationDetails = true;
            _trainingResultsData.IncludePhysiotherapist = true;
            _trainingResultsData.IncludeReferClinic = true;
            _trainingResultsData.IncludeCompanyDetails = true;
            //get the save location for the pdf with training results
            //: get fileLocation type 2 (PDF) 
            using (UnitOfWork uw = new UnitOfWork())
            {
                // The unit of work is disposed at the end of the using block once the list is
                // read. The list is kept for the life of this view model and is never refreshed.
                _listSaveAsLocations = uw.FileLocations.GetFileLocationStringsOfType(2);
            }
            //: if no regsitered locations of this type then get default option
            if (_listSaveAsLocations == null || _listSaveAsLocations.Count == 0)
            {
                // A new list is created because the repository result may be null.
                _listSaveAsLocations = new List<string>();
                //: take data from registry
                string prodDataDir = "";
                // The folder is built from the method's return value; a returned folder X gives a
                // save folder of X\pdf.
                string retDataDir = RegistryHelper.RegistryMgr.GetLorrazoRegistryValue("ProductDataDir", ref prodDataDir);
                string rptPdfDirectory = Path.Combine(retDataDir, "pdf");
                _listSaveAsLocations.Add(rptPdfDirectory);
            }
            // The list always holds at least one entry at this point, so the first entry becomes
            // the default save location.
            this._trainingResultsData.SaveAsLocation = _listSaveAsLocations.FirstOrDefault() as string;
            // The name is an eight-digit date, a space, hours.minutes.seconds, then "
            // TrainingResults.pdf". Dots rather than colons keep the name valid on Windows. Two
            // dialogs opened within the same second get the same name.
            this._trainingResultsData.SaveAsFilename = String.Format("{0:yyyyMMdd HH.mm.ss}", DateTime.Now) + " TrainingResults.pdf";
        }


        #endregion //intialisation


        #region General Properties

        public string PDFOptionsTitle
        {
            get
            {
                return _title;
            }
        }

        /// <summary>
        /// Each Include property passes straight through to the report data. The setter returns
        /// early when the value is unchanged, so no PropertyChanged is raised for a no-op.
        /// </summary>
        public bool IncludeCustomID
        {
            get { return this._trainingResultsData.IncludeCustomID; }
            set
            {
                if (value == this._trainingResultsData.IncludeCustomID)
                    return;
                this._trainingResultsData.IncludeCustomID= value;
                OnPropertyChanged("IncludeCustomID");
            }
        }

        public bool IncludeAddress
        {
            get { return this._trainingResultsData.IncludeAddress; }
            set
            {
                if (value == this._trainingResultsData.IncludeAddress)
                    return;
                this._trainingResultsData.IncludeAddress = value;
                OnPropertyChanged("IncludeAddress");
            }
        }

        public bool IncludeEmail
        {
            get { return this._trainingResultsData.IncludeEmail; }
            set
            {
                if (value == this._trainingResultsData.IncludeEmail)
                    return;
                this._trainingResultsData.IncludeEmail = value;
                OnPropertyChanged("IncludeEmail");
            }
        }

        public bool IncludePhoneNo
        {
            get { return this._trainingResultsData.IncludePhoneNo; }
            set
            {
                if (value == this._trainingResultsData.IncludePhoneNo)
                    return;
                this._trainingResultsData.IncludePhoneNo = value;
                OnPropertyChanged("IncludePhoneNo");
            }
        }
        
        public bool IncludeGender
        {
            get { return this._trainingResultsData.IncludeGender; }
            set
            {
                if (value == this._trainingResultsData.IncludeGender)
                    return;
                this._trainingResultsData.IncludeGender = value;
                OnPropertyChanged("IncludeGender");
            }
        }

        public bool IncludeDOB
        {
            get { return this._trainingResultsData.IncludeDOB; }
            set
            {
                if (value == this._trainingResultsData.IncludeDOB)
                    return;
                this._trainingResultsData.IncludeDOB = value;
                OnPropertyChanged("IncludeDOB");
            }
        }

        public bool IncludeHeight
        {
            get { return this._trainingResultsData.IncludeHeight; }
            set
            {
                if (value == this._trainingResultsData.IncludeHeight)
                    return;
                this._trainingResultsData.IncludeHeight = value;
                OnPropertyChanged("IncludeHeight");
            }
        }

        public bool IncludeWeight
        {
            get { return this._trainingResultsData.IncludeWeight; }
            set
            {
                if (value == this._trainingResultsData.IncludeWeight)
                    return;
                this._trainingResultsData.IncludeWeight = value;
                OnPropertyChanged("IncludeWeight");
            }
        }

        public bool IncludeMaxHr
        {
            get { return this._trainingResultsData.IncludeMaxHr; }
            set
            {
                if (value == this._trainingResultsData.IncludeMaxHr)
                    return;
                this._trainingResultsData.IncludeMaxHr = value;
                OnPropertyChanged("IncludeMaxHr");
            }
        }

        public bool IncludeIndication
        {
            get { return this._trainingResultsData.IncludeIndication; }
            set
            {
                if (value == this._trainingResultsData.IncludeIndication)
                    return;
                this._trainingResultsData.IncludeIndication = value;
                OnPropertyChanged("IncludeIndication");
            }
        }

        /// <summary>
        /// Settable independently of IncludeIndication; nothing here clears or disables it when
        /// IncludeIndication is false.
        /// </summary>
        public bool IncludeIndicationDetails
        {
            get { return this._trainingResultsData.IncludeIndicationDetails; }
            set
            {
                if (value == this._trainingResultsData.IncludeIndicationDetails)
                    return;
                this._trainingResultsData.IncludeIndicationDetails = value;
                OnPropertyChanged("IncludeIndicationDetails");
            }
        }

        public bool IncludePhysiotherapist
        {
            get { return this._trainingResultsData.IncludePhysiotherapist; }
            set
            {
                if (value == this._trainingResultsData.IncludePhysiotherapist)
                    return;
                this._trainingResultsData.IncludePhysiotherapist = value;
                OnPropertyChanged("IncludePhysiotherapist");
            }
        }

        public bool IncludeReferClinic
        {
            get { return this._trainingResultsData.IncludeReferClinic; }
            set
            {
                if (value == this._trainingResultsData.IncludeReferClinic)
                    return;
                this._trainingResultsData.IncludeReferClinic = value;
                OnPropertyChanged("IncludeReferClinic");
            }
        }

        public bool IncludeCompanyDetails
        {
            get { return this._trainingResultsData.IncludeCompanyDetails; }
            set
            {
                if (value == this._trainingResultsData.IncludeCompanyDetails)
                    return;
                this._trainingResultsData.IncludeCompanyDetails = value;
                OnPropertyChanged("IncludeCompanyDetails");
            }
        }

        /// <summary>
        /// Filled only in the constructor, either from the database or from the registry fallback;
        /// the getter returns this same list every time.
        /// </summary>
        List<string> _listSaveAsLocations;
        public List<string> ListSaveAsLocations
        {
            get
            {
                return _listSaveAsLocations;
            }
        }

        /// <summary>
        /// Any value is stored as given, including one that is not in ListSaveAsLocations; no path
        /// check is made here.
        /// </summary>
        public string SelectedSaveAsLocation
        {
            get { return this._trainingResultsData.SaveAsLocation; }
            set
            {
                if (value == this._trainingResultsData.SaveAsLocation)
                    return;
                this._trainingResultsData.SaveAsLocation = value;
                OnPropertyChanged("SelectedSaveAsLocation");
            }
        }

        /// <summary>
        /// The name is stored as typed, with no check for the .pdf extension or for characters that
        /// are invalid in file names.
        /// </summary>
        public string FileName
        {
            get { return this._trainingResultsData.SaveAsFilename; }
            set
            {
                if (value == this._trainingResultsData.SaveAsFilename)
                    return;
                this._trainingResultsData.SaveAsFilename = value;
                OnPropertyChanged("FileName");
            }
        }

        #endregion //Properties


        #region Handle Button Events

        /// <summary>
        /// Both commands are created on first access and then cached.
        /// </summary>
        RelayCommand _generatePdfCommand;
        RelayCommand _cancelPdfCommand;

        /// <summary>
        /// Returns the command to be bound to the GeneratePdf button.
        /// </summary>
        public ICommand GeneratePdfCommand
        {
            get
            {
                return _generatePdfCommand ?? (_generatePdfCommand = new RelayCommand(param => this.GeneratePdf()));
            }
        }

        /// <summary>
        /// Returns the command to be bound to the CancelPdf button.
        /// </summary>
        public ICommand CancelPdfCommand
        {
            get
            {
                return _cancelPdfCommand ?? (_cancelPdfCommand = new RelayCommand(param => this.CancelPdf()));
            }
        }

        /// <summary>
        /// Generation uses the flags, location and name stored on _trainingResultsData. There is no
        /// exception handling here, so if PDF creation throws, the close message is skipped and the
        /// exception reaches the command's caller.
        /// </summary>
        void GeneratePdf()
        {
            //generate pdf
            MigraDocReport.CreateTrainingPDFDocument(_trainingResultsData);
            // Sent only after the generation call returns, so the dialog stays open while the
            // document is being built.
            Messenger.NotifyColleagues("CLOSE_DIALOG_TRAINING_PDF_OPTIONS");
        }

        void CancelPdf()
        {
            // Cancelling leaves on the caller's report data any flags already changed, since every
            // change was written through immediately.
            Messenger.NotifyColleagues("CLOSE_DIALOG_TRAINING_PDF_OPTIONS");
        }

        #endregion
    }
}
