/*
 * Exports patient records from the database to comma-separated text files. One command writes a
 * single patient chosen by the typed ID, and another writes every patient. Each export makes sure
 * the folder of its fixed output file exists, then opens the file in append mode with UTF-8
 * encoding. It writes a header line built from localized labels, followed by one line per patient
 * with the fields in the same order. Commands are created on first access and then reused,
 * navigation goes through the application controller, and disposal unregisters the instance from
 * the messenger.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
    
using LorraZo;
using LorraZo.Main;
using LorraZo.Model;
using LorraZo.Controller;
using LorraZo.Common;
using LorraZo.DataAccess;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class StatisticsViewModel : ViewModelBase, IMainPageViewModel
    {
        #region Fields

        RelayCommand _button1Command = null;
        RelayCommand _button2Command = null;
        RelayCommand _button3Command = null;
        RelayCommand _button4Command = null;
        RelayCommand _button6Command = null;

        RelayCommand _backCommand = null;
        RelayCommand _homeCommand = null;


        /// <summary>
        /// Holds the raw text typed as a patient ID; any string is accepted here because it is
        /// parsed only when the single-patient export runs.
        /// </summary>
        string _patientIDText = null;

        #endregion Fields

        public StatisticsViewModel()
        {
        }

        #region Private Helpers

        private void RegisterForMessages()
        {
        }

        #endregion // Private Helpers

        #region IDisposable members

        /// <summary>
        /// Removes every messenger subscription held for this instance; Dispose calls it when
        /// disposing is true.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion // IDisposable members

        public string PatientIDText
        {
            get { return _patientIDText; }
            set
            {
                // Returning early on an unchanged value keeps bindings from receiving a redundant
                // change notification.
                if (value == _patientIDText)
                {
                    return;
                }
                _patientIDText = value;

                OnPropertyChanged("PatientIDText");
            }
        }

        public override string DisplayName
        {
            get { return Strings.Button_Database; }
        }
        #region PatientButtons

        public ICommand DBButton1Command
        {
            get
            {
                // The command is built once and cached, so every binding shares the same instance;
                // its CanExecute always reports true through CanDBButton1.
                if (_button1Command == null)
                {
                    _button1Command = new RelayCommand(
                        param => this.DBButton1(),
                        param => this.CanDBButton1
                        );
                }
                return _button1Command;
            }
        }
        public ICommand DBButton2Command
        {
            get
            {
                if (_button2Command == null)
                {
                    _button2Command = new RelayCommand(
                        param => this.DBButton2());
                }
                return _button2Command;
            }
        }

        public ICommand DBButton3Command
        {
            get
            {
                if (_button3Command == null)
                {
                    _button3Command = new RelayCommand(
                        param => this.DBButton3());
                }
                return _button3Command;
            }
        }
        public ICommand DBButton4Command
        {
            get
            {
                if (_button4Command == null)
                {
                    _button4Command = new RelayCommand(
                        param => this.DBButton4());
                }
                return _button4Command;
            }
        }

        public ICommand DBButton6Command
        {
            get
            {
                if (_button6Command == null)
                {
                    _button6Command = new RelayCommand(
                        param => this.DBButton6());
                }
                return _button6Command;
            }
        }


        #endregion PatientButtons


        #region NAVIGATION 

        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    _backCommand = new RelayCommand(
                        param => this.GoBack());
                }
                return _backCommand;
            }
        }

        public ICommand HomeCommand
        {
            get
            {
                if (_homeCommand == null)
                {
                    _homeCommand = new RelayCommand(
                        param => this.GoHome());
                }
                return _homeCommand;
            }
        }

        #endregion // NAVIGATION

        #region ButtonDefinitions

        bool CanDBButton1 { get { return true; } }

        /// <summary>
        /// Appends the header and one data line for the patient whose primary key is typed in
        /// PatientIDText. Every failure ends the export without any message to the user: an
        /// unusable folder, a non-numeric ID, an unknown key or a write error.
        /// </summary>
        void DBButton1()
        {
            // one patient
            string statisticsFile = "D:\\Temp\\1pat.txt";

            // get info    
            bool _append = true;
            string _separator = ",";
            // header
            bool _addHeader = true;



            #region check file access

            try
            {
                // CreateDirectory does nothing when the folder already exists; an exception here
                // means the folder cannot be made or reached, so the export stops before the
                // database is touched.
                FileInfo fi = new FileInfo(statisticsFile);
                Directory.CreateDirectory(fi.DirectoryName);
            }
            catch
            {
                // no access to file => exit
                return;
            }
            #endregion

            int value = 0;
            string info;
            // TryParse rejects null, empty or non-numeric text, so an entry of 42 looks up key 42
            // while an entry of 4a2 exports nothing.
            if (int.TryParse(_patientIDText, out value))
            {
                // The unit of work is disposed at the end of this block, after the file has been
                // written.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Patient patient = uow.Patients.GetByPrimaryKey(value);
                    if (patient != null)
                    {
                        // generate info string
                        info = GeneratePatientInfoString(patient, _separator);

                        

                        try
                        {
                            // With append set to true, the file is created if missing and extended
                            // otherwise, so repeated exports stack up; because the header is
                            // written on every call, each run adds its own header line above its
                            // data line.
                            using (StreamWriter sw = new StreamWriter(statisticsFile, _append, Encoding.UTF8))
                            {
                                // add heading to text and add to file
                                if (_addHeader == true)
                                {
                                    string headers = GeneratePatientHeaders(_separator);
                                    sw.WriteLine(headers);
                                }

                                sw.WriteLine(info);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Writes the header once, then appends one line per patient returned by GetAllPatients.
        /// </summary>
        void DBButton2()
        {

            // all paitents
            string statisticsFile = "D:\\Temp\\allpat.txt";

            // get info    
            bool _append = true;
            string _separator = ",";
            // header
            bool _addHeader = true;

            #region check file access

            try
            {
                FileInfo fi = new FileInfo(statisticsFile);
                Directory.CreateDirectory(fi.DirectoryName);
            }
            catch
            {
                // no access to file => exit
                return;
            }
            #endregion

            // The header write sits outside any try block, so an I/O error here propagates to the
            // caller, unlike the per-patient writes below, whose errors are swallowed.
            string headers;
            if (_addHeader == true)
            {
                headers = GeneratePatientHeaders(_separator);
                using (StreamWriter sw = new StreamWriter(statisticsFile, _append, Encoding.UTF8))
                {
                    sw.WriteLine(headers);
                }
            }


            List<Patient> allPatients;
            using (UnitOfWork uow1 = new UnitOfWork())
            {
                // The header is already in the file at this point, so an error code or a null list
                // leaves a header line with no data beneath it.
                ErrorCodeApp errorCode = uow1.Patients.GetAllPatients(out allPatients);
                if (errorCode != ErrorCodeApp.NONE || allPatients == null)
                {
                    // got error o no items => exit
                    return;
                }
           
                

               string info;
                foreach (Patient p in allPatients)
                {      
                     // generate info string
                     info = GeneratePatientInfoString(p, _separator);


                        try
                        {
                            // The file is reopened for each patient, so a write failure for one
                            // patient is caught and skipped while the loop goes on with the next.
                            using (StreamWriter sw = new StreamWriter(statisticsFile, _append, Encoding.UTF8))
                            {
                                 sw.WriteLine(info);
                            }
                        }
                        catch
                        {
                        }
                    
                }
            }
        }



        bool CanDBButton3 { get { return true; } }

        void DBButton3()
        {
        }
        

        bool CanDBButton4 { get { return true; } }

        void DBButton4()
        {
        }

        bool CanDBButton6 { get { return true; } }

        void DBButton6()
        {
        }


        #endregion ButtonDefinitions



        #region HELPER-METHODS

        /// <summary>
        /// Builds the header from localized labels in the same fifteen-column order that
        /// GeneratePatientInfoString uses; the two methods must change together or the columns no
        /// longer line up.
        /// </summary>
        string GeneratePatientHeaders(string _separator)
        {
            string info = Strings.Label_CustomID + _separator;
            info += Strings.Name_FirstName + _separator;
            info += Strings.Name_MiddleName + _separator;
            info += Strings.Name_Surname + _separator;
            info += Strings.Addr_Street + _separator;
            info += Strings.Addr_City + _separator;
            info += Strings.Addr_Postcode + _separator;
            info += Strings.Addr_Country + _separator;
            info += Strings.Addr_Email + _separator;
            info += Strings.Addr_PhoneNo + _separator;


            info += Strings.Label_DOB + _separator;
            info += Strings.Quantity_Height + _separator;
            info += Strings.Quantity_Weight + _separator;
            info += Strings.Label_Gender + _separator;
            // The last column gets no trailing separator, so fifteen labels are joined by fourteen
            // commas.
            info += Strings.Quantity_HrMax;

            return info;
        }


        /// <summary>
        /// Builds one data line in header order from each value's string form; a text field that
        /// holds the separator, a quote or a line break is quoted by CsvField. A null string field
        /// becomes an empty column, because string concatenation treats null as empty.
        /// </summary>
        string GeneratePatientInfoString(Patient patient, string _separator)
        {
            string info = CsvField(patient.CustomID, _separator) + _separator;
            info += CsvField(patient.FirstName, _separator) + _separator;
            info += CsvField(patient.MiddleName, _separator) + _separator;
            info += CsvField(patient.Surname, _separator) + _separator;
            info += CsvField(patient.Street, _separator) + _separator;
            info += CsvField(patient.City, _separator) + _separator;
            info += CsvField(patient.Postcode, _separator) + _separator;
            info += CsvField(patient.Country, _separator) + _separator;
            info += CsvField(patient.Email, _separator) + _separator;
            info += CsvField(patient.PhoneNo, _separator) + _separator;


            // The birth date is formatted by ConvertToDisplay.GetDateFormattedString rather than
            // by the default ToString of the value.
            info += ConvertToDisplay.GetDateFormattedString(patient.DateOfBirth) + _separator;
            info += patient.Height + _separator;
            info += patient.Weight + _separator;
            info += patient.Gender + _separator;
            info += patient.MaxHR;

            return info;
        }

        /// <summary>
        /// A field that holds the separator, a quote or a line break is put in quotes with its
        /// quotes doubled, so it stays one column; for example a,b gives "a,b".
        /// </summary>
        static string CsvField(string field, string _separator)
        {
            if (field == null || (!field.Contains(_separator) && !field.Contains("\"") && !field.Contains("\n") && !field.Contains("\r")))
                return field;
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }


        /// <summary>
        /// Both navigation helpers hand control to the ApplicationController singleton, which
        /// chooses the target page.
        /// </summary>
        void GoBack()
        {
            ApplicationController.Instance.GoToPreviousViewModel();
        }
        void GoHome()
        {
            ApplicationController.Instance.GoToHomeViewModel();
        }
        #endregion // HELPER-METHODS

        #region IDisposable Members

        bool disposed = false;
        /// <summary>
        /// The disposed flag makes the cleanup run once. base.Dispose sits in finally, so the base
        /// cleanup happens even if unregistering throws; in that case disposed stays false and a
        /// later call tries again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    // Release unmanaged Resources
                    if (disposing)
                    {
                        //Remove Messages
                        this.UnregisterMessages();
                    }
                    // Indicate Dispose() call has released resources
                    disposed = true;
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion //IDisposable Members
    }
}
