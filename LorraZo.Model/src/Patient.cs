/*
 * Holds a patient record and validates it for the UI through IDataErrorInfo. The indexer takes one
 * of the keys in ValidatedProperties, runs the matching Validate method and returns a localized
 * message or null. IsModelValid runs every key and is false at the first message.
 * MakePatientSaveable walks the same keys and, for each one that fails, replaces null text with an
 * empty string and cuts over-long text to the field's maximum length. Length limits come from a
 * lookup by PatientField, where a missing entry means no limit.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace LorraZo.Model
{
    public class Patient : IDataErrorInfo
    {
        /// <summary>
        /// These are validation keys, not property names: BodyHeight checks Height, BodyWeight
        /// checks Weight, DateOfEntry and DateOfUpdate check CreationDate and UpdateDate, and
        /// Extra1Value and Extra2Value check Extra1 and Extra2. A key missing from this list is
        /// never validated, even if GetValidationError has a case for it.
        /// </summary>
        private static readonly string[] ValidatedProperties = { "FirstName",
            "MiddleName",
            "Surname",
            "Email",
			"BodyHeight",
			"BodyWeight",
			"MaxHR",
			"RestHR",
            "CustomID",
            "DateOfBirth",
            "DateOfEntry",
            "DateOfUpdate",
			"Street",
			"Postcode",
			"City",
			"Country",
            "PhoneNo",
            "Extra1Value",
            "Extra2Value"
        };

        /// <summary>
        /// The navigation sets start empty so a new patient can take trainings, test entries and
        /// indications with Add.
        /// </summary>
        public Patient()
        {
            this.concept_trainings = new HashSet<ConceptTraining>();
            this.concepttest_exercises = new HashSet<ConceptTestExercise>();
            this.concepttest_extras = new HashSet<ConceptTestExtra>();
            this.indications = new HashSet<Indication>();
        }
        #region Basic Attributes
        public int PatientID { get; set; }
        public string CustomID { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
        public sbyte Gender { get; set; }
        public System.DateTime DateOfBirth { get; set; }
        /// <summary>
        /// Computed from DateOfBirth on every read; it has no setter, so it is not stored
        /// separately.
        /// </summary>
        public int Age { get { return LorraZo.Common.Extensions.DateTimeExtensions.CalculateAge(this.DateOfBirth); } }
        public short MaxHR { get; set; }
        public short RestHR { get; set; }
        public short Height { get; set; }
        public short Weight { get; set; }
        public string Street { get; set; }
        public string Postcode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public System.DateTime UpdateDate { get; set; }
        public System.DateTime CreationDate { get; set; }
        public string Extra1 { get; set; }
        public string Extra2 { get; set; }
        public sbyte Archive { get; set; }
        #endregion

        #region Navigation Properties
        /// <summary>
        /// These collections are set in the constructor; replacing one with null makes later Add
        /// calls on it throw.
        /// </summary>
        public virtual ICollection<ConceptTraining> concept_trainings { get; set; }
        public virtual ICollection<ConceptTestExercise> concepttest_exercises { get; set; }
        public virtual ICollection<ConceptTestExtra> concepttest_extras { get; set; }
        public virtual ICollection<Indication> indications { get; set; }
        #endregion

        #region Useful Methods
        /// <summary>
        /// Maps 0 to MALE and 1 to FEMALE; any other stored value, such as 2, reads as MALE, and
        /// writing an unknown enum value stores 0.
        /// </summary>
        public LorraZo.Model.Enums.Gender GenderEnum
        {
            get
            {
                switch (this.Gender)
                {
                    case 0:
                        return LorraZo.Model.Enums.Gender.MALE;
                    case 1:
                        return LorraZo.Model.Enums.Gender.FEMALE;
                    default:
                        return LorraZo.Model.Enums.Gender.MALE;
                }
            }
            set
            {
                switch (value)
                {
                    case LorraZo.Model.Enums.Gender.MALE:
                        this.Gender = 0;
                        break;
                    case LorraZo.Model.Enums.Gender.FEMALE:
                        this.Gender = 1;
                        break;
                    default:
                        this.Gender = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Always null, so only per-property messages from the indexer are reported.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// A name not in ValidatedProperties, such as Height, gives null, so a binding must use the
        /// key spelling to see height errors.
        /// </summary>
        public string this[string columnName]
        {
            get { return this.GetValidationError(columnName); }
        }

        /// <summary>
        /// Stops at the first failing key, so the result does not tell which field failed; use the
        /// indexer for that.
        /// </summary>
        public bool IsModelValid
        {
            get {
                if (ValidatedProperties != null)
                {
                    foreach (string p in ValidatedProperties)
                    {
                        if (this.GetValidationError(p) != null)
                            return false;
                    }
                }
                
                return true;
            }
        }

        /// <summary>
        /// Returns null both for unknown keys and for values that pass; a non-null string is the
        /// message to show.
        /// </summary>
        private string GetValidationError(string propertyName)
        {
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
            {
                // property not validated, don't show an error.
                return null;
            }

            string error = null;

            // The case strings must match ValidatedProperties exactly; a listed key without a case
            // here falls to default and returns null.
            switch (propertyName)
            {
                case "FirstName":
                    error = this.ValidateFirstName();
                    break;
                case "MiddleName":
                    error = this.ValidateMiddleName();
                    break;
                case "Surname":
                    error = this.ValidateSurname();
                    break;
                case "Email":
                    error = this.ValidateEmail();
                    break;
                case "BodyHeight":
                    error = this.ValidateHeight();
                    break;
                case "BodyWeight":
                    error = this.ValidateWeight();
                    break;
                case "MaxHR":
                    error = this.ValidateMaxHR();
                    break;
                case "RestHR":
                    error = this.ValidateRestHR();
                    break;
                case "CustomID":
                    error = this.ValidateCustomID();
                    break;
                case "DateOfBirth":
                    error = this.ValidateDateOfBirth();
                    break;
                case "DateOfEntry":
                    error = this.ValidateCreationDate();
                    break;
                case "DateOfUpdate":
                    error = this.ValidateUpdateDate();
                    break;
                case "Street":
                    error = this.ValidateStreet();
                    break;
                case "Postcode":
                    error = this.ValidatePostcode();
                    break;
                case "City":
                    error = this.ValidateCity();
                    break;
                case "Country":
                    error = this.ValidateCountry();
                    break;
                case "PhoneNo":
                    error = this.ValidatePhoneNo();
                    break;
                case "Extra1Value":
                    error = this.ValidateExtra1();
                    break;
                case "Extra2Value":
                    error = this.ValidateExtra2();
                    break;
                default:
                    break;
            }

            return error;
        }

        #region Validations

        /// <summary>
        /// Null, empty or whitespace-only names are required errors; the length check runs only
        /// after that.
        /// </summary>
        private string ValidateFirstName()
        {
            if (IsStringMissing(this.FirstName)) {
                return LorraZo.StringResource.Strings.Misc_Required;
            }

            string thisError;
            if (IsTooLong(this.FirstName, GetPatientFieldMaxLen(Enums.PatientField.FIRST_NAME), out thisError)){
                return thisError;
            }
            return null;
        }

        /// <summary>
        /// Unlike FirstName, an empty MiddleName passes and only null is invalid;
        /// MakePatientSaveable turns null into an empty string, which then passes.
        /// </summary>
        private string ValidateMiddleName()
        {
			if (this.MiddleName == null){
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }

            string thisError;
            if (IsTooLong(this.MiddleName, GetPatientFieldMaxLen(Enums.PatientField.MIDDLE_NAME), out thisError)){
                return thisError;
            }
            return null;
        }

        /// <summary>
        /// Same rules as FirstName: blank is a required error, then the length limit applies.
        /// </summary>
        private string ValidateSurname()
        {

			if (IsStringMissing(this.Surname)) {
                return LorraZo.StringResource.Strings.Misc_Required;
            }

            string thisError;
            if (IsTooLong(this.Surname, GetPatientFieldMaxLen(Enums.PatientField.SURNAME), out thisError)){
                return thisError;
            }
            return null;
        }

        /// <summary>
        /// Null is invalid, but an empty address passes because IsValidEmailAddress treats a
        /// missing value as valid; non-empty text must fit the length limit and then match the
        /// pattern.
        /// </summary>
        private string ValidateEmail()
        {
			if (this.Email == null){
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }
            string thisError;
            if (IsTooLong(this.Email, GetPatientFieldMaxLen(Enums.PatientField.EMAIL), out thisError)){
                return thisError;
            }
            if (!IsValidEmailAddress(this.Email))
            {
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }

            return null;
        }

        /// <summary>
        /// Accepts 1 to 999; 0, negative values and 1000 are invalid.
        /// </summary>
        public string ValidateHeight()
        {
			if (this.Height <= 0)
			{
                return LorraZo.StringResource.Strings.Misc_Invalid;
			}
			if (this.Height > 999)
			{
                return LorraZo.StringResource.Strings.Misc_Invalid;
			}

            return null;
        }

        /// <summary>
        /// Same range as height: 1 to 999.
        /// </summary>
        public string ValidateWeight()
        {
			if (this.Weight <= 0)
			{
                return LorraZo.StringResource.Strings.Misc_Invalid;
			}
			if (this.Weight > 999)
			{
                return LorraZo.StringResource.Strings.Misc_Invalid;
			}
            return null;
        }

        /// <summary>
        /// 0 means not entered and passes; otherwise 40 to 220 inclusive passes, so 39 or 221 gives
        /// the range message with the bounds appended.
        /// </summary>
        private string ValidateMaxHR()
		{
            if (this.MaxHR == 0){
                return null;
            }
			if (this.MaxHR < 40 || this.MaxHR > 220) {
                // The message is the localized range text followed by fixed bounds, so changing
                // the range means updating both the comparison and this text.
                return LorraZo.StringResource.Strings.Info_RangeIs + " 40 .. 220";
            }
            return null;
        }

        /// <summary>
        /// Uses the same 0 exemption and 40 to 220 range as MaxHR; the two values are not compared
        /// with each other.
        /// </summary>
        private string ValidateRestHR()
        {
            if (this.RestHR == 0){
                return null;
            }

            if (this.RestHR < 40 || this.RestHR > 220) {
                return LorraZo.StringResource.Strings.Info_RangeIs + " 40 .. 220";
            }
            return null;
        }

        /// <summary>
        /// Null is invalid, an empty CustomID passes, and any text must fit the length limit.
        /// </summary>
        private string ValidateCustomID()
        {
            if (this.CustomID == null){
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }

            string thisError;
            if (IsTooLong(this.CustomID, GetPatientFieldMaxLen(Enums.PatientField.CUSTOM_ID), out thisError)){
                return thisError;
            }
            return null;
        }

        private string ValidateDateOfBirth()
        {
            return null;
        }

        private string ValidateCreationDate()
        {
            return null;
        }

        private string ValidateUpdateDate()
        {
            return null;
        }

        /// <summary>
        /// Street, Postcode, City, Country and PhoneNo all follow this pattern: null is invalid,
        /// empty passes, and the text must fit its length limit.
        /// </summary>
        private string ValidateStreet()
        {
            if (this.Street == null){
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }

            string thisError;
            if (IsTooLong(this.Street, GetPatientFieldMaxLen(Enums.PatientField.STREET), out thisError)){
                return thisError;
            }
            return null;
        }

        private string ValidatePostcode()
        {
            if (this.Postcode == null){
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }

            string thisError;
            if (IsTooLong(this.Postcode, GetPatientFieldMaxLen(Enums.PatientField.POSTCODE), out thisError)){
                return thisError;
            }
            return null;
        }

        private string ValidateCity()
        {
            if (this.City == null){
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }

            string thisError;
            if (IsTooLong(this.City, GetPatientFieldMaxLen(Enums.PatientField.CITY), out thisError)){
                return thisError;
            }
            return null;
        }

        private string ValidateCountry()
        {
            if (this.Country == null){
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }

            string thisError;
            if (IsTooLong(this.Country, GetPatientFieldMaxLen(Enums.PatientField.COUNTRY), out thisError)){
                return thisError;
            }
            return null;
        }

        private string ValidatePhoneNo()
        {
            if (this.PhoneNo == null){
                return LorraZo.StringResource.Strings.Misc_Invalid;
            }
            string thisError;
            if (IsTooLong(this.PhoneNo, GetPatientFieldMaxLen(Enums.PatientField.PHONE_NO), out thisError)){
                return thisError;
            }
            return null;
        }


        /// <summary>
        /// Extra1 has no null check: IsTooLong skips null, so a null Extra1 passes.
        /// </summary>
        private string ValidateExtra1()
        {
            string thisError;
            if (IsTooLong(this.Extra1, GetPatientFieldMaxLen(Enums.PatientField.EXTRA1), out thisError)){
                return thisError;
            }
            return null;
        }

        /// <summary>
        /// Same as Extra1: null passes and only length is checked.
        /// </summary>
        private string ValidateExtra2()
        {
            string thisError;
            if (IsTooLong(this.Extra2, GetPatientFieldMaxLen(Enums.PatientField.EXTRA2), out thisError)){
                return thisError;
            }
            return null;
        }

        /// <summary>
        /// True for null, empty and whitespace-only text; Trim is reached only for non-null values
        /// because IsNullOrEmpty short-circuits first.
        /// </summary>
        private static bool IsStringMissing(string value)
        {
            return string.IsNullOrEmpty(value) || value.Trim() == string.Empty;
        }

        /// <summary>
        /// A limit of 0 or less, as returned for an unlisted field, disables the check, and null
        /// never counts as too long. Example: 60 characters against a limit of 50 returns true,
        /// with the error set to the max-length text, a space and 50. Otherwise the error is an
        /// empty string.
        /// </summary>
        private static bool IsTooLong(string value, int length, out string error)
        {
            if (length > 0 && value != null && value.Length > length)
            {
                error = System.String.Format("{0} {1}", LorraZo.StringResource.Strings.Info_MaxLengthIs, length);
                return true;
            }
            error = "";
            return false;
        }

        private static bool IsValidEmailAddress(string email)
        {
            if (IsStringMissing(email))
            {
                // Let another validation rule handle missing values.
                return true;
            }

            // The local part is either a quoted string or unquoted characters where a dot may not
            // start it, end it or follow another dot. The domain must begin and end its leading
            // part with a letter or digit, and must end in a dot followed by at least two letters,
            // which may include further dots.
            string pattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
            + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
            + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

            // IgnoreCase lets uppercase letters match the lowercase classes.
            return Regex.IsMatch(email, pattern, RegexOptions.IgnoreCase);
        }
        #endregion

        #region Fixes
        /// <summary>
        /// Each key is checked first and fixed only when it fails, so valid fields are never
        /// touched. Only text fields change: null becomes an empty string and long text is cut to
        /// the limit. A blank FirstName or Surname, or a malformed but short Email, therefore still
        /// fails afterwards.
        /// </summary>
        public void MakePatientSaveable()
        {
            if (ValidatedProperties != null)
            {
                // Iterates the same keys as IsModelValid, so a field outside ValidatedProperties
                // is never fixed.
                foreach (string column in ValidatedProperties)
                {
                    // try to fix what we can
                    string error = this.GetValidationError(column);
                    if (error != null)
                    {
                        switch (column)
                        {
                            case "FirstName":
                                FixFirstName();
                                break;
                            case "MiddleName":
                                FixMiddleName();
                                break;
                            case "Surname":
                                FixSurname();
                                break;
                            case "Email":
                                FixEmail();
                                break;
                            case "BodyHeight":
                                FixHeight();
                                break;
                            case "BodyWeight":
                                FixWeight();
                                break;
                            case "MaxHR":
                                FixMaxHR();
                                break;
                            case "RestHR":
                                FixRestHR();
                                break;
                            case "CustomID":
                                FixCustomID();
                                break;
                            case "DateOfBirth":
                                FixDateOfBirth();
                                break;
                            case "DateOfEntry":
                                FixCreationDate();
                                break;
                            case "DateOfUpdate":
                                FixUpdateDate();
                                break;
                            case "Street":
                                FixStreet();
                                break;
                            case "Postcode":
                                FixPostcode();
                                break;
                            case "City":
                                FixCity();
                                break;
                            case "Country":
                                FixCountry();
                                break;
                            case "PhoneNo":
                                FixPhoneNo();
                                break;
                            case "Extra1Value":
                                FixExtra1();
                                break;
                            case "Extra2Value":
                                FixExtra2();
                                break;
                            default:
                                break;

                        }
                    }

                }

            }
        }

        /// <summary>
        /// Each text fix passes the same PatientField as the matching Validate method, so
        /// validation and truncation use one limit.
        /// </summary>
        private void FixFirstName()
        {
            FirstName = FixFieldLength(FirstName, GetPatientFieldMaxLen(Enums.PatientField.FIRST_NAME));
        }

        private void FixMiddleName()
        {
            MiddleName = FixFieldLength(MiddleName, GetPatientFieldMaxLen(Enums.PatientField.MIDDLE_NAME));
        }

        private void FixSurname()
        {
            Surname = FixFieldLength(Surname, GetPatientFieldMaxLen(Enums.PatientField.SURNAME));
        }

        private void FixEmail()
        {
            Email = FixFieldLength(Email, GetPatientFieldMaxLen(Enums.PatientField.EMAIL));
        }

        private void FixCustomID()
        {
            CustomID = FixFieldLength(CustomID, GetPatientFieldMaxLen(Enums.PatientField.CUSTOM_ID));
        }

        private void FixStreet()
        {
            Street = FixFieldLength(Street, GetPatientFieldMaxLen(Enums.PatientField.STREET));
        }

        private void FixPostcode()
        {
            Postcode = FixFieldLength(Postcode, GetPatientFieldMaxLen(Enums.PatientField.POSTCODE));
        }

        private void FixCity()
        {
            City = FixFieldLength(City, GetPatientFieldMaxLen(Enums.PatientField.CITY));
        }

        private void FixCountry()
        {
            Country = FixFieldLength(Country, GetPatientFieldMaxLen(Enums.PatientField.COUNTRY));
        }

        private void FixPhoneNo()
        {
            PhoneNo = FixFieldLength(PhoneNo, GetPatientFieldMaxLen(Enums.PatientField.PHONE_NO));
        }

        private void FixExtra1()
        {
            Extra1 = FixFieldLength(Extra1, GetPatientFieldMaxLen(Enums.PatientField.EXTRA1));
        }

        private void FixExtra2()
        {
            Extra2 = FixFieldLength(Extra2, GetPatientFieldMaxLen(Enums.PatientField.EXTRA2));
        }

        private void FixHeight()
        {
        }

        private void FixWeight()
        {
        }

        private void FixMaxHR()
        {
        }

        private void FixRestHR()
        {
        }

        private void FixDateOfBirth()
        {
        }

        private void FixCreationDate()
        {
        }

        private void FixUpdateDate()
        {
        }

        /// <summary>
        /// Null becomes an empty string, and a limit of 0 or less leaves the text alone. Example: a
        /// 60-character street with a limit of 50 keeps its first 50 characters.
        /// </summary>
        private string FixFieldLength(string field, int maxLen)
        {

            if (field == null)
            {
                return "";
            }

            if (maxLen <= 0)
            {
                return field;
            }

            if (field.Length > maxLen)
            {
                return field.Substring(0, maxLen);
            }

            return field;
        }

        /// <summary>
        /// Reads the limit from DBLibrary.TablePatientFieldMaxLen; a field with no entry gets 0,
        /// which IsTooLong and FixFieldLength both treat as no limit.
        /// </summary>
        private static int GetPatientFieldMaxLen(LorraZo.Model.Enums.PatientField fieldname){
            int maxLen;

            if (DBLibrary.TablePatientFieldMaxLen.TryGetValue(fieldname, out maxLen))
            {
                return maxLen;
            }
            else
            {
                // Didn't find the given key...
                return 0;
            }
        }

        #endregion
        #endregion
    }
}
