/*
 * Caches lookup data for the whole process in static fields. Exercise and cardio test IDs are
 * mapped to series type, machine ID and primary quantity, alongside injuries, physiotherapists and
 * referral clinics. Each public getter checks its group's init flag and, if it is false, loads the
 * data through a short-lived UnitOfWork before answering from the dictionary or list. Invalidate
 * methods only clear a flag, so reloading waits for the next read. Lookups that miss or fail
 * return a default such as Undefined, 0, an empty string or null instead of throwing.
 */
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System;
using System.Collections.Generic;
using static LorraZo.Controller.Logger;
using LorraZo.Common.Extensions;

namespace LorraZo.DataAccess
{
    public sealed class GlobalData
    {
        /// <summary>
        /// Each init flag guards the fields after it and is set only once its load finishes. A load
        /// that throws leaves the flag false, so the next call tries again.
        /// </summary>
        private static bool _isExerTestSeriesInit = false;
        private static Dictionary<int, SeriesType> _exerTest_Series = null;
        private static bool _isExerTestMachineInit = false;
        private static Dictionary<int, int> _exerTest_MachineID = null;
        private static bool _isExerTestQuantityInit = false;
        private static Dictionary<int, MachineQuantity> _exerTest_Quantity = null;

        private static bool _isInjuryInit = false;
        private static Dictionary<int, string> _injuries;
        private static List<Injury> _injuryList;
        private static bool _isPhysioInit = false;
        private static Dictionary<int, string> _physios;
        private static List<Physio> _physioList;
        private static bool _isReferClinicInit = false;
        private static Dictionary<int, ReferClinic> _referClinics;
        private static List<ReferClinic> _referClinicList;

        #region Exercise and Test - Series and Machine

        /// <summary>
        /// Exercise IDs and cardio test IDs share one key space here; an ID in neither map yields
        /// SeriesType.NONE.
        /// </summary>
        public static SeriesType ExerIDTestID_Series(int exerID)
        {
            if (!_isExerTestSeriesInit)
            {
                // Called outside the try, so an exception while loading reaches the caller instead
                // of being logged here.
                InitialiseExerTestSeries();
            }

            try
            {
                SeriesType seriesData = SeriesType.NONE;
                // If loading left the dictionary null, TryGetValue throws, the catch logs it and
                // Undefined is returned.
                if (_exerTest_Series.TryGetValue(exerID, out seriesData))
                {
                    return seriesData; //successfully found in dictionary
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return SeriesType.NONE;
        }

        public static void InvalidateExerTestSeries()
        {
            // Only clears the flag; the old dictionary stays until the next lookup replaces it.
            _isExerTestSeriesInit = false;
        }

        private static void InitialiseExerTestSeries()
        {
            Dictionary<int, SeriesType> cardioMapping;
            // The unit of work is disposed before merging, but the dictionaries it returned are
            // kept and used afterwards.
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                _exerTest_Series = _unitOfWork.Exercises.GetMapping_Exercise_SeriesType(); //ex-test-series mapping
                cardioMapping = _unitOfWork.Tests.GetMapping_CardioTest_SeriesType(); //test-series mapping
            }

            // If either mapping is null no merge happens, yet the flag below is still set, so that
            // state is served until InvalidateExerTestSeries is called.
            if (_exerTest_Series != null && cardioMapping != null)
            {
                foreach (KeyValuePair<int, SeriesType> cardioSeries in cardioMapping)
                {
                    // Entries are merged into the exercise dictionary, which thereby becomes the
                    // combined cache.
                    _exerTest_Series.AddDictElementIfNotExist<SeriesType>(cardioSeries.Key, cardioSeries.Value); //combine into one mapping
                }
            }

            _isExerTestSeriesInit = true;
        }

        public static int ExerIDTestID_MachineID(int exerID)
        {
            if (!_isExerTestMachineInit)
            {
                InitialiseExerTestMachine();
            }

            try
            {
                int machineID = 0;
                // 0 is the not-found result: an ID in neither the exercise nor the cardio machine
                // mapping returns 0.
                if (_exerTest_MachineID.TryGetValue(exerID, out machineID))
                {
                    return machineID; //successfully found in dictionary
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return 0;
        }

        public static void InvalidateExerTestMachine()
        {
            _isExerTestMachineInit = false;
        }

        private static void InitialiseExerTestMachine()
        {
            Dictionary<int, int> cardioMapping;
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                // Same load-then-merge sequence as InitialiseExerTestSeries, with machine IDs as
                // the values.
                _exerTest_MachineID = _unitOfWork.Exercises.GetMapping_ExerciseID_MachineID(); //ex-machine mapping
                cardioMapping = _unitOfWork.Tests.GetMapping_CardioTestID_MachineID(); //cardioID-machineID mapping
            }

            if (_exerTest_MachineID != null && cardioMapping != null)
            {
                foreach (KeyValuePair<int, int> cardioMachine in cardioMapping)
                {
                    _exerTest_MachineID.AddDictElementIfNotExist<int>(cardioMachine.Key, cardioMachine.Value); //combine into one mapping
                }
            }

            _isExerTestMachineInit = true;
        }

        public static MachineQuantity ExerIDTestID_Quantity(int exerID)
        {
            if (!_isExerTestQuantityInit)
            {
                InitialiseExerTestQuantity();
            }

            try
            {
                MachineQuantity quantityData = null;
                // The caller receives the cached MachineQuantity object itself, or null when the
                // ID is unknown.
                if (_exerTest_Quantity.TryGetValue(exerID, out quantityData))
                {
                    return quantityData; //successfully found in dictionary
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return null;
        }

        public static void InvalidateExerTestQuantity()
        {
            _isExerTestQuantityInit = false;
        }

        private static void InitialiseExerTestQuantity()
        {
            Dictionary<int, MachineQuantity> cardioMapping;
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                _exerTest_Quantity = _unitOfWork.Exercises.GetMapping_Exercise_PrimaryQuantity(); //ex-quantity mapping
                cardioMapping = _unitOfWork.Tests.GetMapping_CardioTest_PrimaryQuantity(); //test-quantity mapping
            }

            if (_exerTest_Quantity != null && cardioMapping != null)
            {
                foreach (KeyValuePair<int, MachineQuantity> cardioQuantity in cardioMapping)
                {
                    _exerTest_Quantity.AddDictElementIfNotExist<MachineQuantity>(cardioQuantity.Key, cardioQuantity.Value); //combine into one mapping
                }
            }

            _isExerTestQuantityInit = true;
        }
        #endregion

        #region Injuries
        public static string Injury(int injuryID)
        {
            if (!_isInjuryInit)
            {
                InitialiseInjuries();
            }

            try
            {
                string data = "";
                // An unknown ID returns an empty string, not null.
                if (_injuries.TryGetValue(injuryID, out data))
                {
                    return data; //successfully found in dictionary
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return "";
        }

        public static List<Injury> AllInjuries()
        {
            if (!_isInjuryInit)
            {
                InitialiseInjuries();
            }

            // Returns the cached list instance itself, so every caller shares it and one caller's
            // edits are seen by others until the next reload.
            return _injuryList;
        }

        public static void InvalidateInjuries()
        {
            _isInjuryInit = false;
        }

        private static void InitialiseInjuries()
        {
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                // Neither result code is inspected; the flag is set only when both out fields were
                // filled, so a load that left either null is tried again on the next call.
                ErrorCodeApp result = _unitOfWork.Injuries.GetInjury_ID_Name(out _injuries);
                result = _unitOfWork.Injuries.GetInjuries(out _injuryList);
            }

            if (_injuries != null && _injuryList != null)
            {
                _isInjuryInit = true;
            }
        }
        #endregion

        #region Physios
        public static string Physio(int physioID)
        {
            if (!_isPhysioInit)
            {
                InitialisePhysios();
            }

            try
            {
                string data = "";
                if (_physios.TryGetValue(physioID, out data))
                {
                    return data; //successfully found in dictionary
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return "";
        }

        public static List<Physio> AllPhysios()
        {
            if (!_isPhysioInit)
            {
                InitialisePhysios();
            }

            return _physioList;
        }

        public static void InvalidatePhysios()
        {
            _isPhysioInit = false;
        }

        private static void InitialisePhysios()
        {
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                // Same pattern as InitialiseInjuries: an ID-to-name dictionary for Physio() and a
                // full list for AllPhysios(), both loaded in one unit of work.
                ErrorCodeApp result = _unitOfWork.Physios.GetPhysio_ID_Name(out _physios);
                result = _unitOfWork.Physios.GetPhysios(out _physioList);
            }

            if (_physios != null && _physioList != null)
            {
                _isPhysioInit = true;
            }
        }
        #endregion

        #region ReferClinics
        /// <summary>
        /// Unlike Injury and Physio, this returns the whole ReferClinic object, or null when the ID
        /// is unknown or the cache failed to load.
        /// </summary>
        public static ReferClinic ReferClinic(int referClinicID)
        {
            if (!_isReferClinicInit)
            {
                InitialiseReferClinics();
            }

            try
            {
                ReferClinic data = null;
                if (_referClinics.TryGetValue(referClinicID, out data))
                {
                    return data; //successfully found in dictionary
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return null;
        }

        public static List<ReferClinic> AllReferClinics()
        {
            if (!_isReferClinicInit)
            {
                InitialiseReferClinics();
            }

            return _referClinicList;
        }

        public static void InvalidateReferClinics()
        {
            _isReferClinicInit = false;
        }

        private static void InitialiseReferClinics()
        {
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                // The ID-to-clinic dictionary and the full list are loaded in one unit of work,
                // and the flag is set only when both were filled.
                ErrorCodeApp result = _unitOfWork.ReferClinics.GetReferClinic_ID_Clinic(out _referClinics);
                result = _unitOfWork.ReferClinics.GetReferClinics(out _referClinicList);
            }

            if (_referClinics != null && _referClinicList != null)
            {
                _isReferClinicInit = true;
            }
        }
        #endregion
    }
}
