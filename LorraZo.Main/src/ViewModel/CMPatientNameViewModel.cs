/*
 * Holds two small view models. One wraps a patient name with a running number for a list; the
 * other turns a status enum and message into flags for display. Both keep the values passed to
 * their constructor, and all of them are read-only except PatientNum.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.Main.UserControls;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class CMPatientNameViewModel : ViewModelBase
    {
        #region Constructor
        public CMPatientNameViewModel(PatientName patientName, int patientNum)
        {
            _patientName = patientName;
            PatientNum = patientNum;
        }
        #endregion // Constructor

        #region Data members
        PatientName _patientName;
        #endregion // Data members

        public int PatientNum { get; set; }

        /// <summary>
        /// Read through the wrapped PatientName on every access, so a null patientName makes these
        /// getters throw.
        /// </summary>
        public String FirstName { get { return _patientName.FirstName; } }
        public String Surname { get { return _patientName.Surname; } }

        public PatientName Patient { get { return _patientName; } }
    }



    public class CCStatusViewModel : ViewModelBase
    {
        CCStatusEnum _statusEnum;
        string _statusText;

        public CCStatusViewModel(CCStatusEnum statusEnum, string statusText)
        {
            // Logs the hash of the constructing thread each time an instance is created.
            ErrorLogFile.LogRaw("CCStatusViewModel() constructor ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode().ToString());
            _statusEnum = statusEnum;
            _statusText = statusText;
        }

        /// <summary>
        /// At most one of the three flags is true; an enum value other than these three leaves all
        /// of them false.
        /// </summary>
        public bool StatusSuccess { get { return _statusEnum == CCStatusEnum.SUCCESS; } }
        public bool StatusPartDone { get { return _statusEnum == CCStatusEnum.PARTDONE; } }
        public bool StatusFail { get { return _statusEnum == CCStatusEnum.FAIL; } }
        public string StatusText { get { return _statusText; } }
    }
}
