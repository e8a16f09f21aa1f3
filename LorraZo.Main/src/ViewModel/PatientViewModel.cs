/*
 * Backs a screen for editing one person's record. It wraps a single Patient entity, either loaded
 * or created through a UnitOfWork that lives as long as the view model, and each bindable property
 * writes straight into that entity. Every edit raises change notification and flags a pending
 * save. When the parent is a PatientDetailsViewModel, it is told about that flag, about name
 * changes, and about save and cancel requests. The birth date is edited as three string pickers,
 * and the day list is rebuilt whenever the year or month changes; numeric fields are kept as typed
 * text and parsed into the entity. Validation combines this class's checks on four fields with the
 * entity's IDataErrorInfo, and SaveSheet stamps the update date, commits the unit of work and
 * broadcasts a message.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using LorraZo.Model;
using LorraZo.Business;
using LorraZo.DataAccess.Repositories;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Interfaces;
using LorraZo.StringResource;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    //-------------------------------------------------------------------------------------
    // PatientViewModel is the ViewModel for a Patient (in the database)
    //   Note: it extends ViewModelBase.
    //
    // IDataErrorInfo provides functionality for offering validation error information to a client. 
    // This interface supports the MVVM pattern by exposing validation error information on objects
    // that have might have plugged value converters and validation rules.
    //-------------------------------------------------------------------------------------
    public class PatientViewModel : ViewModelBase, IDataErrorInfo, IPatientWorkspaceViewModel
    {
        #region Data

        /// <summary>
        /// DefaultNumRows adds one row to this base count for each visible extra field.
        /// </summary>
        const int DEFAULT_NUM_PATIENT_ROWS = 9;     // The data with mandatory entries (e.g. firstname, surname etc ....)

        // Date of Birth
        const int MAX_NUM_YEARS = 100;
        const int MAX_NUM_MONTHS = 12;
        const int MAX_NUM_DAYS = 31;
        /// <summary>
        /// FIRST_DAY is the start value of both the day list and the month list, so both pickers
        /// begin at 01.
        /// </summary>
        const int FIRST_DAY = 1;

        // Error properties  (we MUST limit the properties we concern ourselves with here:  Some refers only to the database workspace !!
        static readonly string[] ValidatedProperties =
		{
			"BodyHeight", "BodyWeight", "MaxHR", "RestHR"
		};

        /// <summary>
        /// The entity that every property reads and writes; once the constructor's try block
        /// completes it is never null, because a missing record is replaced by a blank Patient.
        /// </summary>
        Patient _dbPatient;
        bool _patientSavePending;

        /// <summary>
        /// Picker sources: each list starts with a placeholder entry ("yyyy", "mm", "dd") followed
        /// by zero-padded numbers.
        /// </summary>
        List<string> _years;
        List<string> _months;
        List<string> _days;
        /// <summary>
        /// Current picker selections as strings; a placeholder value means that part is not chosen,
        /// and ValidateDateOfBirth then reports a required-field error.
        /// </summary>
        string _selectedYear;
        string _selectedMonth;
        string _selectedDay;
        /// <summary>
        /// Last birth-date message; null when the three selections form a real date.
        /// </summary>
        string _dobErrorMsg;

        /// <summary>
        /// Labels and visibility of the two optional fields, read once from user settings in the
        /// constructor.
        /// </summary>
        ExtraPatientFields _extraFields;

        /// <summary>
        /// Numeric fields are held as the text the user typed, so invalid input can stay on screen
        /// and be reported; the entity receives the parsed number or 0.
        /// </summary>
        string _bodyHeight;
        string _bodyWeight;
        string _maxHR;
        string _restHR;

        /// <summary>
        /// Owner of this view model; it receives name changes, pending-save changes and save or
        /// cancel requests only when it is a PatientDetailsViewModel.
        /// </summary>
        IContainerPatient _parent;
        /// <summary>
        /// Unit of work that loaded the entity and is committed by SaveSheet; it lives until
        /// Dispose.
        /// </summary>
        UnitOfWork _patientUoW;

        /// <summary>
        /// Built lazily by CreateGenderOptions on the first read of GenderOptions or
        /// SelectedGender.
        /// </summary>
        List<OptionGender> _genderOptions;
        OptionGender _selectedGender;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Chains with ID 0, which always yields a new blank record.
        /// </summary>
        public PatientViewModel(IContainerPatient parent) : this(parent, 0) { }

        public PatientViewModel(IContainerPatient parent, int patientID)
        {
            try
            {
                _parent = parent;
                _patientUoW = new UnitOfWork();

                // Only positive IDs are looked up; 0 or a negative value skips the database read.
                if (patientID > 0)
                    _dbPatient = _patientUoW.Patients.GetByPrimaryKey(patientID);
                
                // Covers both a new record and an ID with no matching row, so a lookup that finds
                // nothing also yields a blank record. DEFAULT_DOB marks the birth date as unset,
                // and InitialiseDOBFields turns that marker into placeholders.
                if (patientID == 0 || _dbPatient == null)
                {
                    // Initialise member _dbPatient to avoid errors
                    _dbPatient = new Patient()
                    {
                        CreationDate = DateTime.Today,
                        UpdateDate = DateTime.Today,
                        FirstName = "",
                        MiddleName = "",
                        Surname = "",
                        CustomID = "",
                        Street = "",
                        Postcode = "",
                        City = "",
                        Country = "",
                        Email = "",
                        PhoneNo = "",
                        DateOfBirth = TrainingFormula.DEFAULT_DOB(),
                        GenderEnum = Enums.Gender.MALE,
                        Height = 0,
                        Weight = 0,
                        MaxHR = 0,
                        RestHR = 0,
                        Extra1 = "",
                        Extra2 = ""
                    };
                }

                if (_dbPatient == null)
                {
                    ErrorLogFile.LogDate("PatientViewModel constructor: _dbPatient == null");
                    IsVMOk = false;
                    LastVMError = ErrorCodeApp.EF_CONNECT_FAIL;
                    return;
                }

                // Fills the picker lists and selections and sets the initial birth-date message,
                // all before the screen binds to them.
                InitialiseDOBFields(_dbPatient.DateOfBirth);

                // Zero means "not entered" and is shown as an empty box. A new record therefore
                // shows blank height and weight, which ValidateHeight and ValidateWeight then flag
                // as required.
                _bodyHeight = (_dbPatient.Height == 0) ? "" : _dbPatient.Height.ToString();
                _bodyWeight = (_dbPatient.Weight == 0) ? "" : _dbPatient.Weight.ToString();
                _maxHR      = (_dbPatient.MaxHR  == 0) ? "" : _dbPatient.MaxHR.ToString();
                _restHR     = (_dbPatient.RestHR == 0) ? "" : _dbPatient.RestHR.ToString();

                // Settings and the heart-rate unit come from a separate short-lived unit of work,
                // so _patientUoW holds only the patient.
                _extraFields = null;
                using (var uow = new UnitOfWork())
                {
                    _extraFields = uow.UserSettings.GetExtraPatientFields();
                    HR_UNIT = uow.Quantities.GetUnit(Enums.QuantityID.HR_BPM);
                }

                // The values above were read through fields, not setters, so no pending save was
                // flagged; this line makes the starting state explicit.
                _patientSavePending = false;
                IsVMOk = true;
            }
            catch (Exception ex)
            {
                // Any failure leaves IsVMOk false for the caller to check; fields assigned before
                // the exception keep their values.
                ErrorLogFile.LogException(ex);
                IsVMOk = false;
                LastVMError = ErrorCodeApp.GEN_ERROR;
            }
        }

        #endregion

        #region Private Methods

        // -------------------------------------------------------------------------------------------
        // Initialise the Date of Birth fields
        // -------------------------------------------------------------------------------------------
        private void InitialiseDOBFields(DateTime dob)
        {
            int daysInMonth;

            // The default birth date is the unset marker: it selects the three placeholders and
            // offers 31 days, since no month is known.
            if (dob.CompareTo(TrainingFormula.DEFAULT_DOB()) == 0)
            {
                _selectedYear = "yyyy";
                _selectedMonth = "mm";
                _selectedDay = "dd";
                daysInMonth = MAX_NUM_DAYS;
            }
            else
            {
                // Otherwise the selections are the zero-padded parts of the stored date, which
                // match the list entries exactly so the pickers can select them. The day list is
                // sized to the real month, for example 30 entries for April.
                _selectedYear = String.Format("{0:0000}", dob.Year);    // The format is "4 decimal" numbers: 0043 0123 1234
                _selectedMonth = String.Format("{0:00}", dob.Month);    // The format is "2 decimal" numbers: 01 02 12
                _selectedDay = String.Format("{0:00}", dob.Day);      // The format is "2 decimal" numbers: 01 02 12
                daysInMonth = DateTime.DaysInMonth(dob.Year, dob.Month);
            }

            // Create the Year list
            _years = new List<string>();
            // The year list covers the last MAX_NUM_YEARS years ending with the current one. If
            // the current year is Y, it holds Y-99 through Y: 100 entries after the placeholder. A
            // stored birth year outside this range still becomes the selection but has no matching
            // entry.
            _years.Add("yyyy");
            for (int n = DateTime.Today.Year - MAX_NUM_YEARS + 1; n <= DateTime.Today.Year; ++n)
                _years.Add(String.Format("{0:0000}", n));    // The format is "4 decimal" numbers: 0043 0123 1234

            //Create the Month list
            _months = new List<string>();
            _months.Add("mm");
            for (int n = FIRST_DAY; n <= MAX_NUM_MONTHS; ++n) 
                _months.Add(String.Format("{0:00}", n));  // The format is "2 decimal" numbers: 01 02 12

            //Create the Day list
            _days = new List<string>();
            _days.Add("dd");
            for (int n = FIRST_DAY; n <= daysInMonth; ++n)
                _days.Add(String.Format("{0:00}", n));  // The format is "2 decimal" numbers: 01 02 12

            // Cleared and then recomputed so DOBErrorMsg starts in the correct state; for a new
            // record this sets the required-field message.
            _dobErrorMsg = null;
            ValidateDateOfBirth();
        }

        // --------------------------------------------------------------------------------------------------------------
        // Recalculate the number of days according to the year and the month 
        // Modify the number of days in the month of the birth (in case of changes in the month or the year)
        // --------------------------------------------------------------------------------------------------------------
        private void RecalculateDays()
        {
            int iMonthMax;

            // 1) Calculate the number of days in the month
            int iMonth;
            // A placeholder or unparsable month allows 31 days.
            if (!int.TryParse(_selectedMonth, out iMonth))
                iMonthMax = MAX_NUM_DAYS;
            else
            {
                int iYear;
                // When only the month is chosen, the current year decides the length of February:
                // 28 or 29 entries, depending on whether this year is a leap year.
                if (!int.TryParse(_selectedYear, out iYear))
                    iYear = DateTime.Today.Year;

                // DateTime.DaysInMonth throws for a month outside 1 to 12, which cannot come from
                // the Months list; the exception is not caught here.
                iMonthMax = DateTime.DaysInMonth(iYear, iMonth);
            }

            // 2) Recalculate the day in accordance with the selected day
            int iDay;
            // Keeps the day valid after a shorter month is picked: day 31 with month 04 gives
            // iMonthMax 30, so the day resets to 01. The reset goes through the SelectedDay
            // setter, which revalidates and stores the birth date before the day list is replaced.
            if (int.TryParse(_selectedDay, out iDay) && iDay > iMonthMax)
                SelectedDay = String.Format("{0:00}", FIRST_DAY);

            // 3) Recalculate the days
            List<string> daysRecalculated;
            // A new list is built each time, so the Days setter's reference check always passes
            // and the picker is told to refresh.
            daysRecalculated = new List<string>();
            daysRecalculated.Add("dd");
            for (int i = FIRST_DAY; i <= iMonthMax; ++i)
                daysRecalculated.Add(String.Format("{0:00}", i));  // The format is "2 decimal" numbers: 01 02 12

            Days = daysRecalculated;
        }

        // ---------------------------------------------------------------------------------------
        // Validate and set the Date of Birth value
        // ---------------------------------------------------------------------------------------
        private void ValidateAndSetDateOfBirth()
        {
            // An incomplete or impossible date stores the DEFAULT_DOB marker, so the entity never
            // keeps a date that no longer matches the pickers. In either case the DateOfBirth
            // setter flags a save only if the value actually changes.
            Nullable<DateTime> dob = ValidateDateOfBirth();
            if (dob != null)
            {
                DateOfBirth = (DateTime)dob;
            }
            else
                DateOfBirth = TrainingFormula.DEFAULT_DOB();
        }

        // ---------------------------------------------------------------------------------------
        // Validate the Date of Birth and set the error msg
        // Return the Date of Birth (in case of success, null in case of failure)
        // ---------------------------------------------------------------------------------------
        private Nullable<DateTime> ValidateDateOfBirth()
        {
            DateTime dob;
            int year, month, day;

            // Checks run in order and the first failure wins: any placeholder gives the required
            // message before the year, month and day are parsed. Because this method also writes
            // DOBErrorMsg, every caller, including property getters, refreshes the message.
            if (_selectedYear == "yyyy" || _selectedMonth == "mm" || _selectedDay == "dd")
            {
                DOBErrorMsg = Strings.Misc_Required; 
                return null;
            }

            if (!int.TryParse(_selectedYear, out year))
            {
                DOBErrorMsg = Strings.Label_InvalidYear; 
                return null;
            }

            if (!int.TryParse(_selectedMonth, out month))
            {
                DOBErrorMsg = Strings.Label_InvalidMonth; 
                return null;
            }

            if (!int.TryParse(_selectedDay, out day))
            {
                DOBErrorMsg = Strings.Label_InvalidDay; 
                return null;
            }

            // A day past the month's end, such as 31 set directly on SelectedDay while the month
            // is 04, makes the constructor throw. The exception is logged and reported as an
            // invalid format.
            dob = new DateTime();
            try
            {
                dob = new DateTime(year, month, day);
                DOBErrorMsg = null;
                return dob;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                DOBErrorMsg = Strings.Label_InvalidFormat; 
                return null;
            }
        }

        #endregion

        #region Custom ID
        /// <summary>  
        /// Get the Patient's database ID
        /// </summary>
        public int PatientID { get { return _dbPatient.PatientID; } }             // Important: read only !!

        /// <summary>  
        /// Get/Set the Patient's custom ID
        /// </summary>
        public string CustomID
        {
            get 
            {
                return _dbPatient.CustomID; 
            }

            set
            {
                // Equal input returns early, so rebinding the same text neither flags a pending
                // save nor raises a change; every setter below follows this pattern.
                if (value == _dbPatient.CustomID)
                    return;

                _dbPatient.CustomID = value;
                PatientSavePending = true;
                this.OnPropertyChanged("CustomID");
            }
        }

        #endregion // CustomID

        #region First Name Property

        /// <summary>  
        /// Get/Set the Patient's FirstName
        /// </summary>
        public string FirstName
        {
            get 
            { 
                return _dbPatient.FirstName; 
            }
            set
            {
                if (value == _dbPatient.FirstName)
                    return;

                _dbPatient.FirstName = value;
                PatientSavePending = true;
                this.OnPropertyChanged("FirstName");

                // The parent is given both current name parts whichever one changed; the Surname
                // setter does the same.
                if (_parent is PatientDetailsViewModel)
                    (_parent as PatientDetailsViewModel).OnPatientNameChanged(FirstName, Surname);
            }
        }
        #endregion // FirstName Property

        #region Middle Name Property

        /// <summary>  
        /// Get/Set the Patient's MiddleName
        /// </summary>
        public string MiddleName
        {
            get 
            { 
                return _dbPatient.MiddleName; 
            }
            set
            {
                if (value == _dbPatient.MiddleName)
                    return;

                _dbPatient.MiddleName = value;
                PatientSavePending = true;
                this.OnPropertyChanged("MiddleName");
            }
        }
        #endregion // MiddleName Property

        #region LastName Property

        /// <summary>  
        /// Get/Set the Patient's LastName
        /// </summary>
        public string Surname
        {
            get 
            { 
                return _dbPatient.Surname; 
            }
            set
            {
                if (value == _dbPatient.Surname)
                    return;

                _dbPatient.Surname = value;
                PatientSavePending = true;

                this.OnPropertyChanged("Surname");

                if (_parent is PatientDetailsViewModel)
                    (_parent as PatientDetailsViewModel).OnPatientNameChanged(FirstName, Surname);
            }
        }
        #endregion // LastName Property

        #region Address Property

        /// <summary>  
        /// Get/Set the Patient's Street
        /// </summary>
        public string Street
        {
            get 
            { 
                return _dbPatient.Street; 
            }
            set
            {
                if (value == _dbPatient.Street)
                    return;

                _dbPatient.Street = value;
                PatientSavePending = true;
                this.OnPropertyChanged("Street");
            }
        }
        #endregion // Address Property

        #region PostCode Property

        /// <summary>  
        /// Get/Set the Patient's Post code
        /// </summary>
        public string Postcode
        {
            get 
            { 
                return _dbPatient.Postcode; 
            }
            set
            {
                if (value == _dbPatient.Postcode)
                    return;

                _dbPatient.Postcode = value;
                PatientSavePending = true;
                this.OnPropertyChanged("Postcode");
            }
        }
        #endregion // PostCode Property

        #region City Property

        /// <summary>  
        /// Get/Set the Patient's City
        /// </summary>
        public string City
        {
            get 
            { 
                return _dbPatient.City; 
            }
            set
            {
                if (value == _dbPatient.City)
                    return;

                _dbPatient.City = value;
                PatientSavePending = true;
                this.OnPropertyChanged("City");
            }
        }
        #endregion // City Property

        #region Country Property

        /// <summary>  
        /// Get/Set the Patient's Country
        /// </summary>
        public string Country
        {
            get 
            { 
                return _dbPatient.Country; 
            }
            set
            {
                if (value == _dbPatient.Country)
                    return;

                _dbPatient.Country = value;
                PatientSavePending = true;
                this.OnPropertyChanged("Country");
            }
        }
        #endregion // Country Property
        #region Email Property

        /// <summary>  
        /// Get/Set the Patient's Email
        /// </summary>
        public string Email
        {
            get 
            { 
                return _dbPatient.Email; 
            }
            set
            {
                if (value == _dbPatient.Email)
                    return;

                _dbPatient.Email = value;
                PatientSavePending = true;
                this.OnPropertyChanged("Email");
            }
        }
        #endregion // Email Property

        #region Phone number Property

        /// <summary>  
        /// Get/Set the Patient's Phone number
        /// </summary>
        public string PhoneNo
        {
            get 
            { 
                return _dbPatient.PhoneNo; 
            }
            set
            {
                if (value == _dbPatient.PhoneNo)
                    return;

                _dbPatient.PhoneNo = value;
                PatientSavePending = true;
                this.OnPropertyChanged("PhoneNo");
            }
        }
        #endregion // Phone number Property

        #region Date of birth

        /// <summary>  
        /// Get/Set the Patient's DateOfBirth
        /// </summary>
        public DateTime DateOfBirth
        {
            get 
            { 
                return _dbPatient.DateOfBirth; 
            }
            set
            {
                if (value == _dbPatient.DateOfBirth)
                    return;

                // Writes the entity directly and leaves the picker strings untouched, so setting
                // this property from code does not change the year, month or day selections.
                _dbPatient.DateOfBirth = value;
                PatientSavePending = true;
                this.OnPropertyChanged("DateOfBirth");
                // Age, AgeString and MaxHRDefault are derived from the birth date, so their
                // bindings are refreshed as well.
                this.OnPropertyChanged("Age");
                this.OnPropertyChanged("AgeString");
                this.OnPropertyChanged("MaxHRDefault");
            }
        }

        public List<string> Years 
        { 
            get 
            { 
                return _years; 
            } 
        }

        public List<string> Months 
        { 
            get 
            { 
                return _months; 
            } 
        }

        public List<string> Days 
        { 
            get 
            { 
                return _days; 
            } 
            set
            {
                // Compared by reference, so only a different list instance raises a change.
                if (value == _days)
                    return;

                _days = value;
                this.OnPropertyChanged("Days");
            }
        }

        public string SelectedYear
        {
            get 
            { 
                return _selectedYear; 
            }
            set
            {
                if (value == _selectedYear)
                    return;

                _selectedYear = value;
                // The field is stored first because RecalculateDays and ValidateAndSetDateOfBirth
                // read it. The day list is resized before validating, so an out-of-range day is
                // reset first.
                RecalculateDays();
                ValidateAndSetDateOfBirth();
                this.OnPropertyChanged("SelectedYear");
            }
        }

        public string SelectedMonth
        {
            get
            {
                return _selectedMonth;
            }
            set
            {
                if (value == _selectedMonth)
                    return;

                _selectedMonth = value;
                RecalculateDays();
                ValidateAndSetDateOfBirth();
                this.OnPropertyChanged("SelectedMonth");
            }
        }

        public string SelectedDay
        {
            get 
            { 
                return _selectedDay; 
            }
            set
            {
                if (value == _selectedDay)
                    return;

                _selectedDay = value;
                // A day change needs no list rebuild, since the day list depends only on the year
                // and month.
                ValidateAndSetDateOfBirth();
                this.OnPropertyChanged("SelectedDay");
            }
        }

        public string DOBErrorMsg
        {
            get 
            { 
                return _dobErrorMsg; 
            }
            set
            {
                // Raises a change only when the message differs. This matters because getters such
                // as AgeString and MaxHRDefault call ValidateDateOfBirth, which writes this
                // property each time they are read.
                if (value == _dobErrorMsg)
                    return;

                _dobErrorMsg = value;
                this.OnPropertyChanged("DOBErrorMsg");
            }
        }

        #endregion // Date of birth

        #region Age Property

        public int Age { get { return _dbPatient.Age; } }          // IMPORTANT: Don't set this value: this readonly property is synchronized with DateOfBirth

        public string AgeString 
        { 
            get 
            { 
                // Blank until all three picker parts form a valid date; after that it shows the
                // age label, a colon and the entity's age. Reading it also refreshes DOBErrorMsg.
                if (ValidateDateOfBirth() == null)
                    return "";

                return LorraZo.StringResource.Strings.Misc_Age + ": " + _dbPatient.Age; 
            } 
        }
        #endregion

        #region Gender

        /// <summary>  
        /// Get/Set the Patient's Gender
        /// </summary>

        public List<OptionGender> GenderOptions
        {
            get
            {
                // Either getter builds the list on first use, which also picks the option matching
                // the entity's gender.
                if (_genderOptions == null)
                    CreateGenderOptions();

                return _genderOptions;
            }
        }

        public OptionGender SelectedGender 
        {
            get
            {
                if (_selectedGender == null)
                    CreateGenderOptions();

                return _selectedGender;
            }

            set
            {
                // Null is ignored, so clearing the picker cannot wipe the stored gender; the
                // comparison is by reference to the instances in _genderOptions.
                if (value == null || value == _selectedGender)
                    return;

                _selectedGender = value;

                _dbPatient.GenderEnum = _selectedGender.Value;
                PatientSavePending = true;
                this.OnPropertyChanged("SelectedGender");
            }
        }

        private OptionGender GetSelectedGender(List<OptionGender> options, Enums.Gender val)
        {
            // Returns the first option whose Value equals the stored enum, or null when none
            // matches, in which case SelectedGender is null.
            if (options != null)
                return options.Where(o => o.Value == val).FirstOrDefault();

            return null;
        }

        private void CreateGenderOptions()
        {
            // Both options are labelled through StringLibrary, and rebuilding replaces both the
            // list and the selection.
            _genderOptions = new List<OptionGender>();
            _genderOptions.Add(new OptionGender(StringLibrary.GetGenderString(Enums.Gender.MALE), Enums.Gender.MALE));
            _genderOptions.Add(new OptionGender(StringLibrary.GetGenderString(Enums.Gender.FEMALE), Enums.Gender.FEMALE));
            
            _selectedGender = GetSelectedGender(_genderOptions, _dbPatient.GenderEnum);
        }

        #endregion //Gender Property
      
        #region Body Height

        /// <summary>  
        /// Get/Set the Patient's BodyHeight
        /// </summary>
        public string BodyHeight
        {
            get 
            { 
                return _bodyHeight; 
            }

            set
            {
                if (value == _bodyHeight)
                    return;

                // The typed text is kept even when it does not parse, and the entity then gets 0.
                // For example, "175" stores 175, while "17a" stores 0 and ValidateHeight reports
                // it as invalid.
                _bodyHeight = value;

                int height;
                if (Int32.TryParse(_bodyHeight, out height))
                    _dbPatient.Height = (short)height;
                else
                    _dbPatient.Height = 0;

                // Flagged even for unparsable text, since the entity value may have changed to 0.
                this.PatientSavePending = true;
                this.OnPropertyChanged("BodyHeight");
                // BMIDefault depends on both height and weight, so it is refreshed whenever either
                // changes.
                this.OnPropertyChanged("BMIDefault");
            }
        }

        #endregion // Body Height

        #region Body Weight

        /// <summary>  
        /// Get/Set the Patient's BodyWeight
        /// </summary>
        public string BodyWeight
        {
            get 
            { 
                return _bodyWeight; 
            }

            set
            {
                if (value == _bodyWeight)
                    return;

                _bodyWeight = value;

                int weight;
                // Uses the same parse rule as BodyHeight: "70.5" stores 0, because Int32.TryParse
                // rejects a decimal point.
                if (Int32.TryParse(_bodyWeight, out weight))
                    _dbPatient.Weight = (short)weight;
                else
                    _dbPatient.Weight = 0;

                this.PatientSavePending = true;
                this.OnPropertyChanged("BodyWeight");
                this.OnPropertyChanged("BMIDefault");
            }
        }

        #endregion // Body Weight

        #region BMI (Body Mass Index) Default

        public string BMIDefault
        {
            get 
            {
                // Shows "-" whenever the entity's own ValidateWeight or ValidateHeight returns a
                // message, so GetBMI only receives values those checks accept.
                if (_dbPatient.ValidateWeight() != null || _dbPatient.ValidateHeight() != null)
                    return "-";

                double BMIval = TrainingFormula.GetBMI(_dbPatient.Weight, _dbPatient.Height);
                // Rounded to two decimals with a space before the unit; for example, a BMI of
                // 22.857 displays as "22.86 kg/m2".
                return (String.Format("{0:0.00} ", BMIval)) + "kg/m2";
            }
        }

        public string BMIDefaultTitle { get { return "BMI"; } }

        #endregion // BMI (Body Mass Index) Default

        #region Rest HR

        /// <summary>  
        /// Get/Set the Patient's Resting HR
        /// </summary>
        public string RestHR
        {
            get 
            { 
                return _restHR; 
            }

            set
            {
                if (value == _restHR)
                    return;

                _restHR = value;

                int restHR;
                // Blank or unparsable text stores 0, the same value the constructor shows as an
                // empty box.
                if (Int32.TryParse(_restHR, out restHR))
                    _dbPatient.RestHR = (short)restHR;
                else
                    _dbPatient.RestHR = 0;

                this.PatientSavePending = true;
                this.OnPropertyChanged("RestHR");
            }
        }
        #endregion // Rest HR

        #region Max HR

        /// <summary>  
        /// Get/Set the Patient's Max HR
        /// </summary>
        public string MaxHR
        {
            get 
            { 
                return _maxHR; 
            }

            set
            {
                if (value == _maxHR)
                    return;

                _maxHR = value;

                int maxHR;
                // As with RestHR, blank input stores 0, which appears as an empty box the next
                // time the record is loaded.
                if (Int32.TryParse(_maxHR, out maxHR))
                    _dbPatient.MaxHR = (short)maxHR;
                else
                    _dbPatient.MaxHR = 0;

                this.PatientSavePending = true;
                this.OnPropertyChanged("MaxHR");
            }
        }
        #endregion // Max HR   

        #region Max HR Default

        public string MaxHRDefault 
        {
            get 
            {
                // Needs a complete, valid birth date; otherwise it shows "-".
                if (ValidateDateOfBirth() == null)
                    return "-";

                // Shows the formula with its numbers: age 40 gives "220 - 40 = 180" followed by
                // HR_UNIT.
                int maxHr = 220 - _dbPatient.Age;
                return "220 - " + _dbPatient.Age + " = " + maxHr + " " + HR_UNIT;
            }
        }

        public string MaxHRDefaultTitle { get { return Strings.Misc_Default; } }
        #endregion

        #region DateOfEntry

        /// <summary>  
        /// Get/Set the Patient's DateOfEntry
        /// </summary>
        public DateTime DateOfEntry
        {
            get 
            { 
                return _dbPatient.CreationDate; 
            }

            set
            {
                if (value == _dbPatient.CreationDate)
                    return;

                // Maps to the entity's CreationDate; a new record starts with today's date.
                _dbPatient.CreationDate = value;
                PatientSavePending = true;
                this.OnPropertyChanged("DateOfEntry");
            }
        }
        #endregion // DateOfEntry

        #region DateOfUpdate

        /// <summary>  
        /// Get/Set the Patient's DateOfUpdate
        /// </summary>
        public DateTime DateOfUpdate
        {
            get 
            { 
                return _dbPatient.UpdateDate; 
            }

            set
            {
                if (value == _dbPatient.UpdateDate)
                    return;

                // SaveSheet writes this through the setter, so the act of saving first flags a
                // pending save.
                _dbPatient.UpdateDate = value;
                PatientSavePending = true;
                this.OnPropertyChanged("DateOfUpdate");
            }
        }
        #endregion DateOfUpdate

        #region Extra1

        /// <summary>  
        /// Get whether to display the first extra field
        /// </summary>
        public bool Extra1Visible { get { return _extraFields.Extra1Enable; } }

        /// <summary>  
        /// Get the name of the first extra field
        /// </summary>
        public string Extra1Name { get { return _extraFields.Extra1Name; } }

        /// <summary>  
        /// Get/Set the value of the first extra field
        /// </summary>
        public string Extra1Value
        {
            get
            {
                return _dbPatient.Extra1;
            }

            set
            {
                if (value == _dbPatient.Extra1)
                    return;

                // Stored whether or not the field is visible; visibility affects only display and
                // DefaultNumRows.
                _dbPatient.Extra1 = value;
                PatientSavePending = true;
                this.OnPropertyChanged("Extra1Value");
            }
        }
        #endregion // Extra1

        #region Extra2

        /// <summary>  
        /// Get whether to display the second extra field
        /// </summary>
        public bool Extra2Visible { get { return _extraFields.Extra2Enable; } }

        /// <summary>  
        /// Get the name of the second extra field
        /// </summary>
        public string Extra2Name { get { return _extraFields.Extra2Name; } }

        /// <summary>  
        /// Get/Set the value of the second extra field
        /// </summary>
        public string Extra2Value
        {
            get
            {
                return _dbPatient.Extra2;
            }

            set
            {
                if (value == _dbPatient.Extra2)
                    return;

                _dbPatient.Extra2 = value;
                PatientSavePending = true;
                this.OnPropertyChanged("Extra2Value");
            }
        }
        #endregion // Extra2

        #region Public Properties

        public bool IsVMOk { get; set; }    // Is everything OK with this ViewModel ?
        public ErrorCodeApp LastVMError { get; set; }      // Last ViewModel error (requiring to abort the sheet)
        /// <summary>
        /// Set once in the constructor from the heart-rate quantity's unit, and appended to
        /// MaxHRDefault.
        /// </summary>
        public string HR_UNIT { get; private set; }             // Heart rate units

        /// <summary>
        /// With both extra fields enabled this is 9 + 1 + 1 = 11; with neither, it is 9.
        /// </summary>
        public int DefaultNumRows { get { return DEFAULT_NUM_PATIENT_ROWS + (Extra1Visible ? 1 : 0) + (Extra2Visible ? 1 : 0); } }     // The summary display is initialised to "DefaultNumRows"
        
        public Patient DBPatient { get { return _dbPatient; } }  // Important: read only !!

        // Display Name
        public override string DisplayName { get { return "NEVER USED (PatientVM)"; } }

        #endregion // Public Properties

        #region IDataErrorInfo Members

        /// <summary>
        /// The whole-object error comes from the entity alone; this class adds checks only per
        /// property.
        /// </summary>
        public string Error { get { return (_dbPatient as IDataErrorInfo).Error; } }
        
        public string this[string columnName]
        {
            get 
            {
                // 1) Validate this model
                string error = null;
                // This class's checks run first and apply only to the four ValidatedProperties.
                // Any other name, or one of those four that passes, falls through to the entity's
                // own rule for that name. The requery call afterwards makes WPF evaluate the save
                // command's CanExecute again after each validation query.
                error = GetValidationError(columnName);
                if (error == null)
                {
                    // 2) Verify the database validation
                    error = (_dbPatient as IDataErrorInfo)[columnName];
                }

                // Force the Commands to reevaluate
                CommandManager.InvalidateRequerySuggested();

                return error;
            }
        }

        // Check the validity of the property (fields) concerning the Sheet
        public bool IsVMValid
        {
            get
            {
                // Covers only this class's checks on the four properties; IsValid adds the birth
                // date and the entity rules separately.
                foreach (string property in ValidatedProperties)
                {
                    if (GetValidationError(property) != null)
                        return false;
                }
                return true;
            }
        }

        string GetValidationError(string propertyName)
        {
            // Unlisted names return null here, so the switch default is reached only if a name is
            // added to ValidatedProperties without a matching case.
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
                return null;

            string error = null;

            switch (propertyName)
            {
                case "BodyHeight": error = ValidateHeight(); break;
                case "BodyWeight": error = ValidateWeight(); break;
                case "MaxHR":      error = ValidateMaxHR(); break;
                case "RestHR":     error = ValidateRestHR(); break;

                default:
                    Debug.Fail("Unexpected property being validated on Patient Sheet: " + propertyName);
                    break;
            }

            return error;
        }

        string ValidateHeight()
        {
            // Height is mandatory: blank or whitespace-only text is reported as required, and
            // anything Int32.TryParse rejects, such as "abc", is reported as invalid. No range is
            // checked here.
            if (IsStringMissing(_bodyHeight))
                return Strings.Misc_Required;

            int height;
            if (!Int32.TryParse(_bodyHeight, out height))
                return Strings.Misc_Invalid;

            return null;
        }

        string ValidateWeight()
        {
            // Weight follows the same rules as height: it is mandatory and must be a whole number.
            if (IsStringMissing(_bodyWeight))
                return Strings.Misc_Required;

            int weight;
            if (!Int32.TryParse(_bodyWeight, out weight))
                return Strings.Misc_Invalid;

            return null;
        }

        string ValidateMaxHR()
        {
            // THIS IS OPTIONAL FIELD
            if (IsStringMissing(_maxHR))
                return null;

            // A blank max HR is accepted and stored as 0; only non-blank text that is not a whole
            // number is invalid.
            int maxHr;
            if (!Int32.TryParse(_maxHR, out maxHr))
                return Strings.Misc_Invalid;

            return null;
        }

        string ValidateRestHR()
        {
            // THIS IS OPTIONAL FIELD
            if (IsStringMissing(_restHR))
                return null;
    
            // Rest HR is optional in the same way as max HR.
            int restHr;
            if (!Int32.TryParse(_restHR, out restHr))
                return Strings.Misc_Invalid;

            return null;
        }

        static bool IsStringMissing(string value)
        {
            // Null, "" and whitespace such as "   " all count as missing.
            return String.IsNullOrEmpty(value) || value.Trim() == String.Empty;
        }

        #endregion // IDataErrorInfo Members

        #region Public Commands

        public ICommand SavePersonalDataCommand
        {
            get
            {
                // Created once and cached; the CanExecute lambda reads CanSavePersonalData on
                // every requery.
                if (_savePersonalDataCommand == null)
                    _savePersonalDataCommand = new RelayCommand(param => SavePersonalData(), param => CanSavePersonalData);

                return _savePersonalDataCommand;
            }
        }
        RelayCommand _savePersonalDataCommand = null;

        public ICommand CancelPersonalDataCommand
        {
            get
            {
                // Cancel has no CanExecute predicate, so it is always enabled.
                if (_cancelPersonalDataCommand == null)
                    _cancelPersonalDataCommand = new RelayCommand(param => CancelPersonalData());

                return _cancelPersonalDataCommand;
            }
        }
        RelayCommand _cancelPersonalDataCommand = null;

        bool CanSavePersonalData 
        { 
            get
            {
                // Enabled only when the parent is a PatientDetailsViewModel reporting a pending
                // save; with any other parent, saving from here is never enabled.
                return (_parent is PatientDetailsViewModel) && (_parent as PatientDetailsViewModel).PatientDetailsSavePending;
            }
        }

        void SavePersonalData()
        {
            // This class does not save itself here; the request is handed to the parent.
            if (_parent is PatientDetailsViewModel)
                (_parent as PatientDetailsViewModel).OnSaveRequest();
        }

        void CancelPersonalData()
        {
            if (_parent is PatientDetailsViewModel)
                (_parent as PatientDetailsViewModel).OnCancelRequest();
        }

        #endregion Public Commands

        #region Workspace overrides

        public bool PatientSavePending { get { return _patientSavePending; } 
            set
            {
                // The parent is told only on an actual change, so repeated edits while a save is
                // already pending make no call.
                if (value == _patientSavePending)
                    return;

                _patientSavePending = value;
                if (_parent is PatientDetailsViewModel)
                    (_parent as PatientDetailsViewModel).OnSavePendingChanged();
            }
        }

        public bool IsValid
        {
            get 
            {
                // All three checks must pass: a complete, real birth date, this class's four field
                // checks, and the entity's IsModelValid. The birth-date check also refreshes
                // DOBErrorMsg.
                return ValidateDateOfBirth() != null && IsVMValid && _dbPatient.IsModelValid;
            }
        }

        public void SaveSheet()
        {
            // Stamped before committing so the new update date is part of the save; the setter
            // also flags a pending save.
            DateOfUpdate = DateTime.Now;

            // If the save fails, no message is sent and the pending flag stays set.
            if (!ApplicationController.Instance.SaveUowAndInformUser(_patientUoW))
                return;
            
            Messenger.NotifyColleagues("MSG_PATIENT_DATA_UPDATED");
            // Cleared through the field rather than the property, so OnSavePendingChanged is not
            // called here.
            _patientSavePending = false;
        }
        
        public void OnMovingToSheet()
        {
            ;
        }

        #endregion // Workspace overrides

        #region Disposing

        /// <summary>
        /// Guards against disposing twice; it is set only after the cleanup in the try block
        /// completes.
        /// </summary>
        bool disposed = false;
		protected override void Dispose(bool disposing)
		{
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Free any other NONE-MANAGED objects here.
                        // Get rid of managed resources
                        Messenger.Unregister(this);
                        // The unit of work is disposed and nulled, so SaveSheet must not be called
                        // after Dispose.
                        if (_patientUoW != null)
                        {
                            _patientUoW.Dispose();
                            _patientUoW = null;
                        }

                        // => Any sub WokspaceVMs should be disposed of here	(HERE Sub NumericUpDowns are FW objects)
                    }

                    // Free your own state (unmanaged objects).
                    disposed = true;
                }
                catch (Exception ex)
                {
                    // A failure is logged and disposed stays false, so a later call attempts the
                    // cleanup again; base.Dispose in the finally block runs either way.
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // pass the dispose along the class hierarchy
                    base.Dispose(disposing);
                }
            }// if (!disposed)
		}
		
        #endregion // Disposing
    }
}
