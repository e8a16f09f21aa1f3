/*
 * Drives a settings page that loads patients from a quoted-field text export and writes them to
 * the database in up to three groups. SelectFile resets all state through Initialise, asks for a
 * file and checks its structure with IsValidOldENTExportData. ExtractPatientsFromFile then reads
 * each matching line, and ExtractPatient sorts it into ExistingPatients, NewPatients or
 * IncompletePatients. Existing patients are loaded and edited through the shared _UoWExisting, so
 * saving that unit of work persists them; new and incomplete patients are inserted through their
 * own short-lived units of work. Import needs a successful extraction and runs at most once per
 * selected file, because ImportDone blocks it until the next SelectFile.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows;
using Microsoft.Win32;
using LorraZo.StringResource;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Common.HelperFunctions;
using LorraZo.Common.Extensions;
using LorraZo.Common.ImportUtils;
using LorraZo.Common;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;

    /// <summary>
    /// Handles the initial import of patients from an ASCII file into an empty LorraZo database.
    /// Presents the required information and handles the user interaction.
    /// </summary>
    public class ManageImportPatientsVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        private SettingsViewModel _parent;
        private bool _savePending;
        /// <summary>
        /// Holds the database patients found by custom ID during extraction; the edits
        /// ExtractPatient makes to them are what SaveExistingPatients saves, so it is replaced
        /// whenever a new file is chosen.
        /// </summary>
        protected UnitOfWork _UoWExisting;       // local UoW
        private string _importFileName;
        private bool _fileValid;                // structure of file is valid
        private bool _extractSuccess;           // successful parsing of the file into local Patient structures
        private bool _importDone;               // data has already been imported
        private bool _importExistingPatients;   // user can select import of existing patients
        private bool _importNewPatients;        // user can select import of valid new patients
        private bool _importIncompletePatients; // user can select import of required fields are missing
        private string _extractResult;          // messages relating to the file and parsing
        private string _importResult;           // messages relating to importing & saving of data
        private readonly ObservableCollection<Patient> _existingPatients;
        private readonly ObservableCollection<Patient> _newPatients;
        private readonly ObservableCollection<Patient> _incompletePatients;
        /// <summary>
        /// Per-group save outcome, set by Import and shown as success or failure in ImportMessage
        /// once ImportDone is true; a group that was not attempted keeps false.
        /// </summary>
        private bool _successExisting;
        private bool _successNew;
        private bool _successIncomplete;
        private RelayCommand _selectFileCommand;
        private RelayCommand _importCommand;
        private bool disposed;


        /// <summary>
        /// Constructor
        /// </summary>
        public ManageImportPatientsVM(SettingsViewModel parent)
        {
            _parent = parent;
            _savePending = false;
            // The collections are created once and never replaced; Initialise and Dispose only
            // clear them, so bindings to them stay valid.
            _existingPatients = new ObservableCollection<Patient>();
            _newPatients = new ObservableCollection<Patient>();
            _incompletePatients = new ObservableCollection<Patient>();

            // Initialise gives every flag, message and the unit of work its starting value.
            Initialise();

            IsVMOk = true;
        }

        /// <summary>
        /// Returns the page to its no-file state; SelectFile calls it before each new file so
        /// counts, ticks and results from an earlier file never mix with the next one.
        /// </summary>
        private void Initialise()
        {
            // Initialise UoW
            if (_UoWExisting != null)
            {
                // Disposing the old unit of work drops any unsaved edits ExtractPatient made to
                // existing patients from a previous file.
                _UoWExisting.Dispose();
            }
            _UoWExisting = new UnitOfWork();

            ImportFileName = "";
            FileValid = false;
            ExtractSuccess = false;
            ImportDone = false;
            ImportExistingPatients = false;
            ImportNewPatients = false;
            ImportIncompletePatients = false;
            ExtractResult = "";
            ImportResult = "";

            _successExisting = false;
            _successNew = false;
            _successIncomplete = false;

            // The collections are cleared in place, which does not notify the count, enable or
            // message properties, so their change notifications are raised by hand below.
            if (ExistingPatients != null) ExistingPatients.Clear();
            if (NewPatients != null) NewPatients.Clear();
            if (IncompletePatients != null) IncompletePatients.Clear();
            OnPropertyChanged("CountExistingPatients");
            OnPropertyChanged("CountNewPatients");
            OnPropertyChanged("CountIncompletePatients");

            OnPropertyChanged("EnableExisting");
            OnPropertyChanged("EnableNew");
            OnPropertyChanged("EnableIncomplete");

            OnPropertyChanged("ImportMessage");
        }

        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Clean up
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        /// <summary>
        /// Needed after a save patient so that other editors do not overwrite the main app VM because of message unregister
        /// </summary>
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }



        public override string DisplayName
        {
            get
            {
                return Strings.Button_InitialImport; 
            }
        }


        public string ImportFileName
        {
            get { return _importFileName; }
            set
            {
                if (value == _importFileName)
                {
                    return;
                }
                _importFileName = value;
                OnPropertyChanged("ImportFileName");
            }
        }


        public string CautionNote
        {
            get
            {
                string note = Strings.Info_Caution_Upper + ":" + Environment.NewLine + 
                              Strings.Info_InitialFillPatients + Environment.NewLine +
                              Strings.Info_RiskDuplicatePatients;
                return note;
            }
        }


        public bool FileValid
        {
            get { return _fileValid; }
            set
            {
                if (value == _fileValid)
                {
                    return;
                }
                _fileValid = value;
                OnPropertyChanged("FileValid");
            }
        }

        public bool ExtractSuccess
        {
            get { return _extractSuccess; }
            set
            {
                if (value == _extractSuccess)
                {
                    return;
                }
                _extractSuccess = value;
                OnPropertyChanged("ExtractSuccess");
            }
        }

        public bool ImportDone
        {
            get { return _importDone; }
            set
            {
                if (value == _importDone)
                {
                    return;
                }
                _importDone = value;
                OnPropertyChanged("ImportDone");
            }
        }

        /// <summary>
        /// Also raises ImportMessage because its total and per-group lines depend on which groups
        /// are ticked; the two properties below do the same.
        /// </summary>
        public bool ImportExistingPatients
        {
            get { return _importExistingPatients; }
            set
            {
                if (value == _importExistingPatients)
                {
                    return;
                }
                _importExistingPatients = value;
                OnPropertyChanged("ImportExistingPatients");
                OnPropertyChanged("ImportMessage");
            }
        }

        public bool ImportNewPatients
        {
            get { return _importNewPatients; }
            set
            {
                if (value == _importNewPatients)
                {
                    return;
                }
                _importNewPatients = value;
                OnPropertyChanged("ImportNewPatients");
                OnPropertyChanged("ImportMessage");
            }
        }

        public bool ImportIncompletePatients
        {
            get { return _importIncompletePatients; }
            set
            {
                if (value == _importIncompletePatients)
                {
                    return;
                }
                _importIncompletePatients = value;
                OnPropertyChanged("ImportIncompletePatients");
                OnPropertyChanged("ImportMessage");
            }
        }


        public string ImportMessage
        {
            get
            {
                // The first line totals only the ticked groups: with 3 existing, 5 new and 2
                // incomplete and only existing and new ticked it shows 8, followed by one indented
                // line per ticked group.
                string msg = Strings.Button_ImportPatients + "  :    " + 
                    ((ImportExistingPatients ? CountExistingPatients : 0) + 
                    (ImportNewPatients ? CountNewPatients : 0) + 
                    (ImportIncompletePatients ? CountIncompletePatients : 0));


                if (ImportExistingPatients)
                {
                    msg += "\r\n    " + Strings.Label_Existing + "  :    " + CountExistingPatients;
                    // After Import each group line also gets a success or failure word taken from
                    // that group's _success flag.
                    if (ImportDone)
                    {
                        msg += "          " + (_successExisting ? Strings.Status_Success_Upper : Strings.Status_Fail_Upper);
                    }
                }
                if (ImportNewPatients)
                {
                    msg += "\r\n    " + Strings.Label_New + "  :    " + CountNewPatients;
                    if (ImportDone)
                    {
                        msg += "          " + (_successNew ? Strings.Status_Success_Upper : Strings.Status_Fail_Upper);
                    }
                }
                if (ImportIncompletePatients)
                {
                    msg += "\r\n    " + Strings.ErrImport_Incomplete + "  :    " + CountIncompletePatients;
                    if (ImportDone)
                    {
                        msg += "          " + (_successIncomplete ? Strings.Status_Success_Upper : Strings.Status_Fail_Upper);
                    }
                }
                return msg;
            }
        }


        public string ExtractResult
        {
            get { return _extractResult; }
            set
            {
                if (value == _extractResult)
                {
                    return;
                }
                _extractResult = value;
                OnPropertyChanged("ExtractResult");
            }
        }

        public string ImportResult
        {
            get { return _importResult; }
            set
            {
                if (value == _importResult)
                {
                    return;
                }
                _importResult = value;
                OnPropertyChanged("ImportResult");
            }
        }

        public string IncompletePatientMsg
        {
            get
            {
                // Fixed text built from resource strings naming five fields; it is not computed
                // from the checks ExtractPatient applies.
                string msg = Strings.ErrImport_ReqdFields + "\r\n" +
                     Strings.Name_FirstName + ", " +
                     Strings.Name_Surname + ", " +
                     Strings.Label_DOB + ", " +
                     Strings.Quantity_Height + ", " +
                     Strings.Quantity_Weight;
                return msg;
            }
        }


        //**************************

        public ObservableCollection<Patient> ExistingPatients
        {
            get { return _existingPatients; }
        }

        public ObservableCollection<Patient> NewPatients
        {
            get { return _newPatients; }
        }

        public ObservableCollection<Patient> IncompletePatients
        {
            get { return _incompletePatients; }
        }

        /// <summary>
        /// The count properties have no setter, so bindings see new values only through the
        /// explicit notifications in Initialise and ExtractPatientsFromFile.
        /// </summary>
        public int CountExistingPatients
        {
            get 
            { 
                if (_existingPatients == null) return 0;
                return _existingPatients.Count; 
            }
        }

        public int CountNewPatients
        {
            get 
            { 
                if (_newPatients == null) return 0;
                return _newPatients.Count; 
            }
        }

        public int CountIncompletePatients
        {
            get 
            { 
                if (_incompletePatients == null) return 0;
                return _incompletePatients.Count; 
            }
        }

        public bool EnableExisting
        {
            // True only when the group has at least one patient; it is notified together with the
            // counts.
            get { return CountExistingPatients > 0; }
        }

        public bool EnableNew
        {
            get { return CountNewPatients > 0; }
        }

        public bool EnableIncomplete
        {
            get { return CountIncompletePatients > 0; }
        }


        //**************************


        public ICommand SelectFileCommand
        {
            get
            {
                // Created on first read and cached so the binding keeps one command instance;
                // CanSelectFile always allows it.
                return this._selectFileCommand ??
                    (this._selectFileCommand = new RelayCommand(param => this.SelectFile(), param => this.CanSelectFile));
            }
        }

        public ICommand ImportCommand
        {
            get
            {
                // Its CanExecute is CanImport, which repeats the guard Import itself applies.
                return this._importCommand ??
                    (this._importCommand = new RelayCommand(param => this.Import(), param => this.CanImport));
            }
        }


        private bool CanSelectFile
        {
            get { return true; }    // Nothing to check
        }

        private void SelectFile()
        {
            string fileName = SelectFileName();
            // An empty name means the dialog was cancelled or failed; the current file and results
            // are then left untouched.
            if (fileName.IsStringEmpty()) return;

            // Reset before validation so a rejected file leaves no data from the previous one.
            Initialise();
            ImportFileName = fileName;

            // Validate file first
            string separator;       // determined & returned by IsValidOldENTExportData()
            // The separator found here is passed on to extraction.
            FileValid = IsValidOldENTExportData(ImportFileName, out separator);
            if (!FileValid)
            {
                // On failure the reason is logged with the file name, appended to ExtractResult
                // and shown in a status dialog, and nothing is extracted.
                Logger.ErrorLogFile.LogRaw(Strings.ErrImport_FileIncorrect + " " +
                    Strings.ErrImport_FileCannotImport + " " +
                    Strings.ErrImport_FileFormat +
                    "\r\n   " + ImportFileName + ".\r\n   IsValidOldENTExportData() - False");
                ExtractResult += Strings.ErrImport_FileIncorrect;
                GeneralStatusViewModel statusm = new GeneralStatusViewModel(
                    Strings.ErrImport_FileIncorrect,
                    Strings.ErrImport_FileCannotImport + " " +
                    Strings.ErrImport_FileFormat + "\r\n\r\n   " + ImportFileName + ".");
                Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusm);
                return;
            }

            // File seems OK - extract details
            ExtractSuccess = ExtractPatientsFromFile(ImportFileName, separator);
            if (!ExtractSuccess)
            {
                Logger.ErrorLogFile.LogRaw(Strings.ErrImport_FileIncorrect + " " +
                    Strings.ErrImport_FileCannotImport + " " +
                    Strings.ErrImport_FileFormat +
                    "\r\n   " + ImportFileName + ".\r\n   ExtractPatientsFromFile() - False");
                ExtractResult += Strings.ErrImport_FileIncorrect;
                GeneralStatusViewModel statusm = new GeneralStatusViewModel(
                    Strings.ErrImport_FileIncorrect,
                    Strings.ErrImport_FileCannotImport + " " +
                    Strings.ErrImport_FileFormat + "\r\n\r\n   " + ImportFileName + ".");
                Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusm);
                return;
            }
            // Groups that received patients are pre-selected for import; empty groups stay
            // unticked, which keeps CanImport false when the file yielded nobody.
            if (CountExistingPatients > 0) ImportExistingPatients = true;
            if (CountNewPatients > 0) ImportNewPatients = true;
            if (CountIncompletePatients > 0) ImportIncompletePatients = true;
        }


        private bool CanImport
        {
            get
            {
                // Requires a successful extraction, no earlier import of this file and at least
                // one ticked group.
                return (ExtractSuccess && !ImportDone &&
                       (ImportExistingPatients || ImportNewPatients || ImportIncompletePatients));
            }
        }

        private void Import()
        {
            ErrorCodeApp err = ErrorCodeApp.NONE;

            if (ExtractSuccess && !ImportDone)
            {
                if (ImportExistingPatients || ImportNewPatients || ImportIncompletePatients)
                {
                    // Groups are saved in the fixed order existing, new, incomplete, and each step
                    // runs only while err is still Success. If new patients fail, incomplete ones
                    // are skipped and keep a false flag, while existing ones stay saved.
                    if (err == ErrorCodeApp.NONE && ImportExistingPatients)
                    {
                        err = SaveExistingPatients();
                        _successExisting = (err == ErrorCodeApp.NONE);
                    }
                    if (err == ErrorCodeApp.NONE && ImportNewPatients)
                    {
                        err = SaveNewPatients();
                        _successNew = (err == ErrorCodeApp.NONE);
                    }
                    if (err == ErrorCodeApp.NONE && ImportIncompletePatients)
                    {
                        err = SaveIncompletePatients();
                        _successIncomplete = (err == ErrorCodeApp.NONE);
                    }

                    // Set even on failure, which blocks a second attempt until SelectFile resets
                    // the page; ImportMessage is then redrawn to show the per-group outcomes.
                    ImportDone = true;
                    OnPropertyChanged("ImportMessage");

                    if (err == ErrorCodeApp.NONE)
                    {
                        ImportResult = Strings.Status_ImportSuccessful;
                    }
                    else
                    {
                        // The error code of the failing group is turned into text for both
                        // ImportResult and a status dialog.
                        ImportResult = StringLibrary.GetErrorCodeAppString(err);
                        GeneralStatusViewModel statusm = new GeneralStatusViewModel(
                            Strings.TitleStatus_ImportFile,
                            StringLibrary.GetErrorCodeAppString(err));
                        Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusm);
                    }
                }
            }
        }



        /// <summary>
        /// Select the import file
        /// </summary>
        private string SelectFileName()
        {
            // Returns the chosen path, or an empty string if the dialog is cancelled or throws;
            // exceptions are logged and reported in a status dialog.
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.FileName = "import file";
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text Files (*.txt)|*.txt|All files (*.*)|*.*";
                // CheckFileExists makes the dialog refuse names of files that do not exist.
                dlg.CheckFileExists = true;
                dlg.InitialDirectory = "C:";
                dlg.Title = Strings.TitleStatus_ImportFile;

                // Display OpenFileDialog by calling ShowDialog method 
                Nullable<bool> result = dlg.ShowDialog();   // Show open file dialog box

                // Get the selected file name 
                if (result == true && result != null) // Test result
                {
                    return dlg.FileName;
                }
            }
            catch (Exception e)
            {
                Logger.ErrorLogFile.LogException(e);
                GeneralStatusViewModel statusm = new GeneralStatusViewModel(
                        Strings.ErrENT_Error,
                        Strings.ErrENT_ErrApp + " " + Strings.ErrENT_SeeLog);
                Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusm);
            }
            return "";
        }



        //--------------


        /// <summary>
        /// First "quick & dirty" check to see if the file structure is as expected
        /// </summary>
        private bool IsValidOldENTExportData(string fileName, out string separator)
        {
            // part_text matches a field body containing no quote, and part_separator matches any
            // run of non-quote characters between fields.
            string part_text = @"[^""]*";
            string part_separator = @"[^""]+";

            string fieldPattern = "\"" + part_text + "\"";

            int count;
            // GetFirstFieldSeparator reports a separator string and a count; an empty separator
            // rejects the file at once.
            separator = PatientFileImport.GetFirstFieldSeparator(fileName, fieldPattern, part_separator, out count);
            if (separator.IsStringEmpty()) return false;

            // A count below 15 also rejects the file.
            if (count < 15) return false;

            count = 15;   // just to be safe. Made certain by exact [" " ];[" " ];[" "] ... count
            // With separator ";" the pattern is ^("[^"]*";){15}, so a line must start with 15
            // quoted fields, each followed by the separator; it is handed to IsFileValid with
            // validateAll set.
            string match = "^" + "(" + fieldPattern + Regex.Escape(separator) + "){" + count + "}";

            bool fileValid = PatientFileImport.IsFileValid(fileName, match, validateAll:true, concat:false);
            return fileValid;
        }



        /// <summary>
        /// Extract the patient data from the file 
        /// </summary>
        private bool ExtractPatientsFromFile(string fileName, string separator)
        {
            try
            {
                // A file removed since validation gives false rather than an exception.
                if (!System.IO.File.Exists(fileName)) return false;

                string part_text = @"[^""]*";                // " ... "
                string part_separator = @"[^""]+";           // " ... "," ... "

                // Sixteen quoted fields in fixed order, each captured into a named group, with any
                // run of non-quote characters accepted between them; a quote inside a field makes
                // the line fail to match.
                string linePattern = "^" + "\"(?<_CustomID>" + part_text + ")\"" +
                                    part_separator + "\"(?<_Surname>" + part_text + ")\"" +
                                    part_separator + "\"(?<_MiddleName>" + part_text + ")\"" +
                                    part_separator + "\"(?<_FirstName>" + part_text + ")\"" +
                                    part_separator + "\"(?<_Street>" + part_text + ")\"" +
                                    part_separator + "\"(?<_StreetNr>" + part_text + ")\"" +
                                    part_separator + "\"(?<_Postcode>" + part_text + ")\"" +
                                    part_separator + "\"(?<_City>" + part_text + ")\"" +
                                    part_separator + "\"(?<_PhoneNo>" + part_text + ")\"" +
                                    part_separator + "\"(?<_PhoneNo2>" + part_text + ")\"" +
                                    part_separator + "\"(?<_DateOfBirth>" + part_text + ")\"" +
                                    part_separator + "\"(?<_xxx1>" + part_text + ")\"" +
                                    part_separator + "\"(?<_xxx2>" + part_text + ")\"" +
                                    part_separator + "\"(?<_Height>" + part_text + ")\"" +
                                    part_separator + "\"(?<_Weight>" + part_text + ")\"" +
                                    part_separator + "\"(?<_Gender>" + part_text + ")\"";

                Regex pattern = new Regex(linePattern);
                // Open a stream that can be used to read the contents of the file:
                using(System.IO.StreamReader streamReader = new System.IO.StreamReader(fileName, System.Text.Encoding.Default))
                {
                    string input;
                    Match match;

                    // Blank lines and lines that do not match are skipped without any message;
                    // each matching line adds exactly one patient to one of the three collections.
                    while(streamReader.Peek() >= 0)
                    {
                        input = streamReader.ReadLine();
                        if(input.IsStringEmpty()) continue;

                        match = pattern.Match(input);
                        if (match.Success)
                        {
                            ExtractPatient(match);
                        }
                    }
                }

                // Adding to the collections does not notify the count, enable or message
                // properties, so they are raised once after the whole file is read.
                OnPropertyChanged("CountExistingPatients");
                OnPropertyChanged("CountNewPatients");
                OnPropertyChanged("CountIncompletePatients");

                OnPropertyChanged("EnableExisting");
                OnPropertyChanged("EnableNew");
                OnPropertyChanged("EnableIncomplete");

                OnPropertyChanged("ImportMessage");

            }
            catch (Exception e)
            {
                // Any read or parse exception is logged and reported as a failed extraction;
                // patients added before the exception stay in the collections.
                Logger.ErrorLogFile.LogException(e);
                return false;
            }
            return true;
        }



        /// <summary>
        /// Takes an exported patient and validates and then finds whether existing/new/incomplete
        /// </summary>
        private void ExtractPatient(Match patternMatch)
        {
            // An empty quoted field gives an empty string for its group.
            string customID    = patternMatch.Groups["_CustomID"].Value;
            string surname     = patternMatch.Groups["_Surname"].Value;
            string middleName  = patternMatch.Groups["_MiddleName"].Value;
            string firstName   = patternMatch.Groups["_FirstName"].Value;
            string street_nr   = patternMatch.Groups["_StreetNr"].Value;               // all street address components
            // Street and number are joined with one space, so "Main St" and "12" give "Main St
            // 12"; an empty number leaves the street unchanged.
            string street      = patternMatch.Groups["_Street"].Value + 
                                 (street_nr != string.Empty ? " " + street_nr : "");   // in 1 field as now in LorraZo
            string postcode    = patternMatch.Groups["_Postcode"].Value;
            string city        = patternMatch.Groups["_City"].Value;
            string phoneNo     = patternMatch.Groups["_PhoneNo"].Value;
            // The second phone number is used only when the first is empty.
            if (phoneNo == string.Empty)
                phoneNo        = patternMatch.Groups["_PhoneNo2"].Value;
            string dateOfBirth = patternMatch.Groups["_DateOfBirth"].Value;
            // dob is null when the text cannot be read as a date in the expected order; a null dob
            // later marks a new patient as incomplete.
            DateTime? dob      = PatientFileImport.GetDateFromStringYYYYMMDD(dateOfBirth);
            string heightasstring = patternMatch.Groups["_Height"].Value;
            // An unparsable height or weight becomes 0, which below stands for no value supplied.
            int height; if (!int.TryParse(heightasstring, out height)) height = 0;
            string weightasstring = patternMatch.Groups["_Weight"].Value;
            int weight; if (!int.TryParse(weightasstring, out weight)) weight = 0;
            string genderasstring = patternMatch.Groups["_Gender"].Value;

            // Existing patients
            Patient pExisting = _UoWExisting.Patients.GetPatientWithCustomID(customID);
            if (pExisting != null)
            {
                // Only non-empty file values overwrite stored ones, so blank fields, a zero height
                // or weight and an unreadable date keep what the database holds.
                if (!surname.IsStringEmpty()) pExisting.Surname = surname;
                if (!middleName.IsStringEmpty()) pExisting.MiddleName = middleName;
                if (!firstName.IsStringEmpty()) pExisting.FirstName = firstName;
                if (!street.IsStringEmpty()) pExisting.Street = street;
                if (!postcode.IsStringEmpty()) pExisting.Postcode = postcode;
                if (!city.IsStringEmpty()) pExisting.City = city;
                if (!phoneNo.IsStringEmpty()) pExisting.PhoneNo = phoneNo;
                if (dob != null) pExisting.DateOfBirth = dob ?? TrainingFormula.DEFAULT_DOB();
                if (height != 0) pExisting.Height = (short)height;
                if (weight != 0) pExisting.Weight = (short)weight;
                // Gender text "0" gives Male, and any other non-empty text gives Female.
                if (!genderasstring.IsStringEmpty()) pExisting.GenderEnum = (genderasstring == "0") ? Gender.MALE : Gender.FEMALE;
                pExisting.UpdateDate = DateTime.Today;

                // A patient still invalid after the merge is patched by MakePatientSaveable and
                // stays in the existing group.
                if (!pExisting.IsModelValid) pExisting.MakePatientSaveable();     // Is all of useful to user data present

                ExistingPatients.Add(pExisting);
                return;
            }

            // New patients
            var pNew = new Patient
                {
                    CustomID = customID,
                    Surname = surname,
                    MiddleName = middleName,
                    FirstName = firstName,
                    Street = street,
                    Postcode = postcode,
                    City = city,
                    PhoneNo = phoneNo,
                    DateOfBirth = dob ?? TrainingFormula.DEFAULT_DOB(),
                    Height = (short)height,
                    Weight = (short)weight,
                    GenderEnum = (genderasstring == "0") ? Gender.MALE : Gender.FEMALE,
                    CreationDate = DateTime.Today,
                    UpdateDate = DateTime.Today,
                    Country = "",
                    Email = "",
                    MaxHR = 0,
                    RestHR = 0,
                    Extra1 = "",
                    Extra2 = ""
                };

            // A new patient is complete only if the birth date was read and IsModelValid holds, so
            // the default date alone still makes it incomplete.
            bool newOk = (dob != null && pNew.IsModelValid);
            if (newOk)
            {
                NewPatients.Add(pNew);
                return;
            }
            else
            {   // add missing manditory fields etc so all required fields are present
                // Incomplete patients are patched by MakePatientSaveable so they can be inserted,
                // and are kept apart so the user chooses whether to save them.
                pNew.MakePatientSaveable();
                IncompletePatients.Add(pNew);
            }
        }

        
        //---------------

        private ErrorCodeApp SaveExistingPatients()
        {
            // Saves whatever _UoWExisting tracks, which is the existing patients edited during
            // extraction.
            return ApplicationController.Instance.SaveUow(_UoWExisting);
        }

        private ErrorCodeApp SaveNewPatients()
        {
            if (NewPatients == null) return ErrorCodeApp.NONE;

            // Each group is inserted through its own unit of work, so one group's save does not
            // depend on another's; an exception while inserting or saving is logged and returned
            // as SaveData_UnknownRetryElseAssistance.
            using (UnitOfWork UoW = new UnitOfWork())
            {
                try
                {
                    foreach (Patient pat in NewPatients)
                    {
                        UoW.Patients.Insert(pat);
                    }
                    return ApplicationController.Instance.SaveUow(UoW);
                }
                catch (Exception e)
                {
                    Logger.ErrorLogFile.LogException(e);
                    return ErrorCodeApp.DB_PROVIDER_FAIL;
                }
            }
        }

        private ErrorCodeApp SaveIncompletePatients()
        {
            if (IncompletePatients == null) return ErrorCodeApp.NONE;

            // Same pattern as SaveNewPatients, applied to the incomplete group.
            using (UnitOfWork UoW = new UnitOfWork())
            {
                try
                {
                    foreach (Patient pat in IncompletePatients)
                    {
                        UoW.Patients.Insert(pat);
                    }
                    return ApplicationController.Instance.SaveUow(UoW);
                }
                catch (Exception e)
                {
                    Logger.ErrorLogFile.LogException(e);
                    return ErrorCodeApp.DB_PROVIDER_FAIL;
                }
            }
        }




        #region ISettingsWorkspaceVM implementations


        /// <summary>
        /// Does this VM need action (User prompt etc) before it can close or navigate out
        /// </summary>
        public bool SavePending
        {
            // _savePending is only ever set to false in this class, so this always reports nothing
            // pending.
            get { return _savePending; }
        }



        /// <summary>
        /// Saving / Closing the sheet.
        /// </summary>
        public void SaveSettingsSheet()
        {
        }

        #endregion


        #region ViewModelBase Members


        public bool IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }


        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated calls harmless. On the managed path the method unregisters
            // from the messenger, disposes the unit of work and clears the collections. disposed
            // is set only if that cleanup succeeds, and base.Dispose runs in finally either way.
            if (disposed == false)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();   // Messenger

                        // Dispose local objects
                        if (_UoWExisting != null)
                        {
                            _UoWExisting.Dispose();
                            _UoWExisting = null;
                        }
                        if (_existingPatients != null) _existingPatients.Clear();
                        if (_newPatients != null) _newPatients.Clear();
                        if (_incompletePatients != null) _incompletePatients.Clear();
                    }
                    disposed = true;
                }
                catch (Exception e)
                {
                    Logger.ErrorLogFile.LogException(e);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    } // ManageImportPatientsVM

}
