/*
 * Patient indication record that reports validation per property through IDataErrorInfo. The
 * indexer and IsValid both call GetValidationError, which checks only the names listed in
 * ValidatedProperties. InjuryID is the only entry, and it fails while it is zero.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using LorraZo.StringResource;

namespace LorraZo.Model
{
    public class Indication : IDataErrorInfo
    {
        /// <summary>
        /// A name added here also needs a case in GetValidationError, or it always passes.
        /// </summary>
        private static readonly string[] ValidatedProperties = 
		{ 
			"InjuryID",
		};


        #region IDataErrorInfo Members

        /// <summary>
        /// Always null; errors come only from the per-property indexer.
        /// </summary>
        public string Error
        {
            get { return (null); }
        }

        public string this[string columnName]
        {
            get
            {
                return (GetValidationError(columnName));
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// False when any listed property has an error, for example an InjuryID of 0.
        /// </summary>
        public bool IsValid
        {
            get
            {
                foreach (string property in ValidatedProperties)
                {
                    if (GetValidationError(property) != null)
                        return (false);
                }

                return (true);
            }
        }

		/// <summary>
		/// True for null, empty or whitespace-only text.
		/// </summary>
		static bool IsStringMissing(string value) 
		{
            return (String.IsNullOrEmpty(value) || value.Trim() == String.Empty);
        }
		
		/// <summary>
		/// Zero means no injury chosen and returns the localized required message; any other value,
		/// negative included, passes.
		/// </summary>
		string ValidateInjuryID()
		{
			if (this.InjuryID == 0)
			{
				return (Strings.Misc_Required);
			}

			return null;
		}


        string GetValidationError(String propertyName)
        {
            // Unlisted names return null, so a bound field without rules shows no error.
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
                return null;

            string error = null;

            switch (propertyName)
            {
                case "InjuryID":
                    error = ValidateInjuryID();
                    break;
            }
            return error;
        }
        #endregion // Validation

        /// <summary>
        /// The test result set starts empty rather than null.
        /// </summary>
        public Indication()
        {
            this.test_results = new HashSet<TestResult>();
        }

        public int IndicationID { get; set; }
        public int PatientID { get; set; }
        public System.DateTime CreationDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public int InjuryID { get; set; }
        public int PhysioID { get; set; }
        public int ReferClinicID { get; set; }
        public string Remarks { get; set; }
        public virtual Patient patient { get; set; }
        public virtual ICollection<TestResult> test_results { get; set; }
    }
}
