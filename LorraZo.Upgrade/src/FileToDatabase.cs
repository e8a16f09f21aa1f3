/**
 * @file FileToDatabase.cs
 * @brief Class FileToDatabase for filling the database with Machines and Exercises
 * 
 * Class FileToDatabase collects the information of the machines (i.e. *.DEV files) and exercises (i.e. *.EXR files),
 * and fills the DataBase (underlying the TorveBex platform) with these machines and exercises.
 */

using LorraZo.Common;
using LorraZo.Common.Extensions;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LorraZo.Upgrade
{
    /**
     * @struct FileParameters FileToDatabase.cs
     * @brief Structure to contain all the parameters, in read from machines and machine exercises from files
     */
    public struct FileParameters
    {
        /// <summary>
        /// The parameters parsed from one .DEV file; CreateMachine reads its device ID, name,
        /// series type and description from this list.
        /// </summary>
        internal List<Parameter<MachineParam>> machine;
        /// <summary>
        /// One inner list per .EXR file found in the subfolder named after the .DEV file; the outer
        /// order follows the order FileAccessor.FindFileNames returned the files in.
        /// </summary>
        internal List<List<Parameter<ExerciseParam>>> exercises;
    };

    /**
     * @enum MachineParam in FileToDatabase.cs
     * @brief Each line entry in a machine file is parsed to a parameter of the type MachineParam.
     * 
     * The MachineParam contains the supported parameters for defining a machine.
     */
    public enum MachineParam
    {
        /// <summary>
        /// Of these, CreateMachine uses only DEVICEID, DEVICENAME, SERIETAB and DESCRIPTION; any
        /// other machine parameter is parsed into the list but has no effect on the stored Machine.
        /// </summary>
        NONE = 0,
        DEVICEID = 1,
        DEVICENAME = 2,
        SERIETAB = 3,
        DEVICEBMP = 4,
        DESCRIPTION = 5,
        /// <summary>
        /// These three members have the same values as DEFAULTEXID, RANGE and PRECISION in
        /// ExerciseParam.
        /// </summary>
        DEFAULTEXID = 0x79,
        RANGE = 0x69,
        PRECISION = 0x6e
    };

    /**
     * @enum ExerciseParam in FileToDatabase.cs
     * @brief Each line entry in a machine exercise file is parsed to a parameter of the type ExerciseParam.
     * 
     * The ExerciseParam contains the supported parameters for defining a machine exercise.
     */
    public enum ExerciseParam
    {
        /// <summary>
        /// CreateExercise acts on EXRID, TRAINTYPE, EXRNAME, EXRDESCR, DISCRETEVALUE, RANGE,
        /// DEFAULT, DEFAULT1RM, DEFAULTREPS, DEFAULTTIME, REPS_TIME, QUANT and PRECISION; the other
        /// members reach it but fall through the switch with no effect.
        /// </summary>
        NONE = 0,
        DEVICEID = 1,
        EXRID = 0x65,
        TRAINTYPE = 0x66,
        EXRDESCR = 0x67,
        EXRNAME = 0x68,
        RANGE = 0x69,
        DEFAULT = 0x6a,
        DEFAULT1RM = 0x6b,
        DIM = 0x6c,
        QUANT = 0x6d,
        PRECISION = 0x6e,
        EXERIMAGE = 0x6f,
        LARGEBMP = 0x70,
        PROGTYPE = 0x71,
        DEFAULTREPS = 0x72,
        DEFAULTTIME = 0x73,
        REPS_TIME = 0x74,
        BLANK = 0x75,
        DISCRETEVALUE = 0x76,
        ENFREE_1RM = 0x77,
        HIDE = 120,
        DEFAULTEXID = 0x79
    };

    /**
     * @class FileToDatabase FileToDatabase.cs
     * @brief Class for converting machine and machine exercise files (*.DEV and *.EXR) to database entries.
     */
    public class FileToDatabase
    {
        // defining non-primary machines
        private enum JALRORO_DEV_FIETSGROUP
        {
            DEVICE_CARDIO_BIKETEST = 100,
            DEVICE_CARDIO_CROSSWALKER = 0x65,
            DEVICE_CARDIO_CRUISER = 0x66,
            DEVICE_CARDIO_BIKETESTV2 = 0x67
        };

        // defining non-primary machines (set types 130 and 131 are newer machines)
        private enum JALRORO_DEV_STAPGROUP
        {
            /// <summary>
            /// CreateExercise compares MachineID with the literals 130 and 131, which equal these
            /// two members' values, to pick the Level quantity for step and stair machines.
            /// </summary>
            DEVICE_CARDIO_STEP = 130,
            DEVICE_CARDIO_STAIR = 0x83,
        };

        // defining the training types, from which the primary non-discrete quantity type is derived
        private const int TRAIN_TYPE_MILL_V = 34;
        /// <summary>
        /// MILL_V, MOTION_V, CARDIO_Lev and CARDIO_P all equal 34, and V_D, CARDIO_Lev_D and
        /// CARDIO_P_D all equal 50, so a comparison with any one of a group matches the same
        /// training type; CreateExercise tests MILL_V, V_D, V_W, TEST_V, CARDIO_T and the two HR
        /// values.
        /// </summary>
        private const int TRAIN_TYPE_MOTION_V = 34;
        private const int TRAIN_TYPE_V_D = 50;
        private const int TRAIN_TYPE_V_W = 82;
        private const int TRAIN_TYPE_TEST_V = 40;
        private const int TRAIN_TYPE_CARDIO_Lev = 34;
        private const int TRAIN_TYPE_CARDIO_Lev_D = 50;
        private const int TRAIN_TYPE_CARDIO_P = 34;
        private const int TRAIN_TYPE_CARDIO_P_D = 50;
        private const int TRAIN_TYPE_CARDIO_T = 66;
        /// <summary>
        /// An exercise with training type 18 or 24 gets heart rate as primary quantity, whatever
        /// the machine's series type, as long as the machine is not in the Amplitude category.
        /// </summary>
        public const int TRAIN_TYPE_CARDIO_HR = 18;
        public const int TRAIN_TYPE_CARDIO_HR_TEST = 24;

        /** 
        * @brief Start creating machine database from a directory containing all files
        *
        * This method extracts all information from the directory.
        *
        * @param path Path to directory containing all files
        * @param machineListTitle The title of the machine list (if present)
        */
        public static void CreateMachineDatabaseFromFile(string path, string machineListTitle)
        {
            // A null result, caused by any null file lookup during extraction, reaches
            // SaveMachineParametersToDatabase, which then inserts nothing.
            List<FileParameters> fileParams = ExtractMachineParametersFromFile(path);

            // Extraction reads every file before anything is written, so a lookup failure stops
            // the import before any machine row exists.
            SaveMachineParametersToDatabase(fileParams);
        }

        /** 
         * @brief Extract parameters from machine and machine exercise files in directory
         *
         * FileAccessor-object of the library LorraZo.DataAccess parses all lines and returns a list of Parameters
         * for each machine and machine exercise file. This method combines the list of parameters of all machines and machine exercises to a List of FileParameters.
         *
         * @param path Path to directory containing all files
         */
        private static List<FileParameters> ExtractMachineParametersFromFile(string path)
        {
            // Holds one FileParameters per .DEV file, pairing the machine's parameters with the
            // parameters of every exercise file in its folder.
            List<FileParameters> lstFileParams = new List<FileParameters>();

            // Only .DEV files directly in the given folder are read; subfolders are searched only
            // for exercise files, one per machine.
            List<string> deviceFileNames = FileAccessor.FindFileNames(path, "*.DEV", SearchOption.TopDirectoryOnly);
            if (deviceFileNames == null) return null;

            foreach (string deviceFileName in deviceFileNames)
            {
                FileParameters deviceParameters = new FileParameters();
                deviceParameters.machine = FileAccessor.ExtractParametersFromFile<MachineParam>(path, deviceFileName);
                deviceParameters.exercises = new List<List<Parameter<ExerciseParam>>>();

                // The exercise folder is derived from the device file name: for ABC.DEV under
                // folder root the exercises are read from root\ABC\, so each machine's .EXR files
                // must sit in a subfolder with the same base name.
                string mst = Path.GetFileNameWithoutExtension(deviceFileName);
                string mstPath = path + "\\" + mst + "\\";

                List<string> machineExerciseFilesForMachine = FileAccessor.FindFileNames(mstPath, "*.EXR", SearchOption.TopDirectoryOnly);
                // If the lookup for any single machine's exercise folder gives null, the whole
                // result becomes null and no machine from this folder gets saved, including those
                // already parsed.
                if (machineExerciseFilesForMachine == null) return null;

                foreach (string machineExerciseFile in machineExerciseFilesForMachine)
                {
                    // Each .EXR file becomes one parameter list; a null list is passed on as is,
                    // and CreateExercise then builds an exercise with all default values.
                    List<Parameter<ExerciseParam>> exerciseParameters = FileAccessor.ExtractParametersFromFile<ExerciseParam>(mstPath, machineExerciseFile);
                    deviceParameters.exercises.Add(exerciseParameters);
                }
                lstFileParams.Add(deviceParameters);
            }

            return lstFileParams;
        }

        /** 
         * @brief Save the parameters of all machine files to the machine database
         *
         * @param fileParams Parsed information of all machine files, included all machine exercises
         */
        private static void SaveMachineParametersToDatabase(List<FileParameters> fileParams)
        {
            // A null list comes from a failed file lookup during extraction; returning here leaves
            // the database untouched.
            if (fileParams == null) return;

            foreach (var fileParam in fileParams)
            {
                // Each machine is written through its own units of work, so a machine whose insert
                // fails does not roll back machines inserted before it.
                InsertMachineWithExercises(fileParam);
            }
        }

        /** 
         * @brief Create Machine object from parsed file paramaters
         *
         * @param fileParams File parameters of one machine file and machine exercise files for one machine
         * @param _seriesType Machine type (device, amplitude or motion machine)
         */
        static Machine CreateMachine(FileParameters fileParams, out SeriesType _seriesType)
        {
            // Parameters are applied in file order, so when a parameter appears more than once the
            // last line wins.
            Machine mach = new Machine();
            int machineID = 0;
            string machineShortName = "";
            // Without a SERIETAB line the machine counts as SERIES_STRENGTH and so lands in the Amplitude
            // category below.
            _seriesType = SeriesType.SERIES_STRENGTH;
            string machineLongName = "";

            if (fileParams.machine != null)
            {
                foreach (Parameter<MachineParam> machineParam in fileParams.machine)
                {
                    switch (machineParam.ParamID)
                    {
                        case MachineParam.DEVICEID:
                            // int.Parse throws on a non-numeric value; the caller invokes
                            // CreateMachine outside its try block, so such an exception leaves the
                            // whole import.
                            machineID = int.Parse(machineParam.ParamString);
                            break;
                        case MachineParam.DEVICENAME:
                            machineShortName = machineParam.ParamString;
                            break;
                        case MachineParam.SERIETAB:
                            // Casting an int to the enum never fails, even for a number with no
                            // named member; any value other than SERIES_STRENGTH then puts the machine in
                            // the Motion category.
                            _seriesType = (SeriesType)(int.Parse(machineParam.ParamString));
                            break;
                        case MachineParam.DESCRIPTION:
                            machineLongName = machineParam.ParamString;
                            break;
                    }
                }
            }

            // new machines (with stepsize) are not added to the database 
            // until the backend Excel interface is adjusted, to 
            // prevent situations of non-matching cardioParam filenames
            if (machineID >= MachineConstants.DEVICE_ENFREE_DEF) return null;

            // Reached only for IDs below 16000; for 16000 and up the null return makes the caller
            // skip the machine and all its exercises, while _seriesType is still set.
            mach.MachineID = machineID;
            mach.ShortName = machineShortName;
            mach.Name = machineLongName;
            mach.Icon = "";              // no icon, as the GUI writes it

            // The category is what CreateExercise checks to choose the Force branch: SERIES_STRENGTH maps
            // to Amplitude and every other series type, cardio ones included, maps to Motion.
            if (_seriesType == SeriesType.SERIES_STRENGTH)
            {
                mach.CategoryID = (int)CategoryID.Amplitude;
            } 
            else
            {
                mach.CategoryID = (int)CategoryID.Motion;
            }

            return mach;
        }

        /** 
         * @brief Create Exercise object from parsed file paramaters
         *
         * @param exerciseParams File parameters of one machine exercise files for one machine
         * @param m_machine Machine object containing information related to machine type
         * @param _seriesType Machine type (device, amplitude or motion machine)
         * @param m_machineQuantity Machine quantity (primary machine quantity object, default is force)
         */
        private static Exercise CreateExercise(List<Parameter<ExerciseParam>> exerciseParams, Machine m_machine, SeriesType _seriesType, out MachineQuantity m_machineQuantity)
        {
            // Stays null unless this machine has no stored quantity yet for the exercise's primary
            // quantity, in which case the caller inserts the built MachineQuantity.
            m_machineQuantity = null;

            int exerciseID = 0;

            byte m_trainingType = 0;
            string exerciseShortName = String.Empty;
            string exerciseDescription = String.Empty;

            TValues m_exerciseDiscreteValues = new TValues();

            // All three stay 0 when the file has no RANGE line or its value does not match the
            // pattern below, and those zeros are then stored as the machine quantity's limits.
            int rangeMin = 0;
            int rangeMax = 0;
            int rangeStep = 0;
            int exercisePrecision = 0;

            int m_defaultPrimary = 0;
            int m_defaultForce = 0;
            int m_defaultReps = 0;
            int m_defaultTime = 0;
            int repsBeforeTime = 0;

            if (exerciseParams != null)
            {
                foreach (Parameter<ExerciseParam> exerciseParam in exerciseParams)
                {
                    switch (exerciseParam.ParamID)
                    {
                        case ExerciseParam.EXRID:
                            exerciseID = int.Parse(exerciseParam.ParamString);
                            break;
                        case ExerciseParam.TRAINTYPE:
                            // The cast to byte wraps values above 255 without an error, for
                            // example 300 becomes 44 (300 - 256), which then matches none of the
                            // training type constants.
                            m_trainingType = (byte)(int.Parse(exerciseParam.ParamString));
                            break;
                        case ExerciseParam.EXRNAME:
                            // A name of exactly four spaces counts as a blank name and is stored
                            // as an empty string; any other whitespace string is kept unchanged.
                            if (exerciseParam.ParamString != "    ")
                            {
                                exerciseShortName = exerciseParam.ParamString;
                            }
                            else
                            {
                                exerciseShortName = String.Empty;
                            }
                            break;
                        case ExerciseParam.EXRDESCR:
                            exerciseDescription = exerciseParam.ParamString;
                            break;
                        case ExerciseParam.DISCRETEVALUE:
                            if (m_exerciseDiscreteValues == null)
                            {
                                m_exerciseDiscreteValues = new TValues();
                            }
                            m_exerciseDiscreteValues.Add(int.Parse(exerciseParam.ParamString));
                            break;
                        case ExerciseParam.RANGE:
                            // Matches three whitespace-separated unsigned integers, for example
                            // "10 200 5" gives min 10, max 200 and step 5; the pattern is not
                            // anchored, so extra trailing text is ignored and a leading minus sign
                            // is skipped, "-5 10 1" giving min 5.
                            string rangePattern = @"(?<min>\d+)\s+(?<max>\d+)\s+(?<step>\d+)";
                            Regex rangeRegex = new Regex(rangePattern);
                            Match rangeMatch = rangeRegex.Match(exerciseParam.ParamString);
                            if (rangeMatch.Success)
                            {
                                rangeMin = int.Parse(rangeMatch.Groups["min"].Value);
                                rangeMax = int.Parse(rangeMatch.Groups["max"].Value);
                                rangeStep = int.Parse(rangeMatch.Groups["step"].Value);
                            }
                            break;
                        case ExerciseParam.DEFAULT:
                            m_defaultPrimary = int.Parse(exerciseParam.ParamString);
                            break;
                        // The default one-repetition maximum becomes the exercise's default test
                        // result, independent of the machine category.
                        case ExerciseParam.DEFAULT1RM:
                            m_defaultForce = int.Parse(exerciseParam.ParamString);
                            break;
                        case ExerciseParam.DEFAULTREPS:
                            m_defaultReps = int.Parse(exerciseParam.ParamString);
                            break;
                        case ExerciseParam.DEFAULTTIME:
                            m_defaultTime = int.Parse(exerciseParam.ParamString);
                            break;
                        // Selects the secondary quantity and its default: a zero keeps
                        // repetitions, while any other value switches to time, with the exact test
                        // differing per category below.
                        case ExerciseParam.REPS_TIME:
                            repsBeforeTime = int.Parse(exerciseParam.ParamString);
                            break;
                        case ExerciseParam.QUANT:
                            string quantities = exerciseParam.ParamString;
                            break;
                        case ExerciseParam.PRECISION:
                            // Becomes Prec of the machine quantity, together with this exercise's
                            // range, only if this exercise is the one that creates it.
                            exercisePrecision = int.Parse(exerciseParam.ParamString);
                            break;
                    }
                }
            }

            Exercise exer = new Exercise();

            exer.ExerciseID = exerciseID;
            exer.ShortName = exerciseShortName;
            exer.Name = exerciseDescription;
            exer.Icon = "";              // no icon, as the GUI writes it
            exer.DefaultTestResult = m_defaultForce;
            // Links the exercise to the machine already saved by the caller, so the machine row
            // exists before the exercise is inserted.
            exer.MachineID = m_machine.MachineID;

            // Time is the secondary quantity for every case below that does not set one; the
            // primary quantity is left at the Exercise default when no case matches.
            exer.QuantitySecondaryEnum = QuantityID.TIME_S;

            // Amplitude machines always measure force; with REPS_TIME 0 the secondary quantity is
            // repetitions with DEFAULTREPS, otherwise time with DEFAULTTIME.
            if (m_machine.CategoryID == (int)CategoryID.Amplitude)
            {
                exer.QuantityPrimaryEnum = QuantityID.F_KG;
                exer.DefQuanPrimary = m_defaultPrimary;
                if (repsBeforeTime == 0)
                {
                    exer.QuantitySecondaryEnum = QuantityID.REPS;
                    exer.DefQuanSecondary = m_defaultReps;
                }
                else
                {
                    exer.QuantitySecondaryEnum = QuantityID.TIME_S;
                    exer.DefQuanSecondary = m_defaultTime;
                }
            }
            else
            {
                // The heart rate check comes before the series type switch, so training type 18 or
                // 24 wins on every non-Amplitude machine.
                if ((m_trainingType == TRAIN_TYPE_CARDIO_HR) ||
                    (m_trainingType == TRAIN_TYPE_CARDIO_HR_TEST))
                {
                    exer.QuantityPrimaryEnum = QuantityID.HR_BPM;
                    exer.QuantitySecondaryEnum = QuantityID.TIME_S; // is always time, now
                }
                else
                {
                    // Series types other than SERIES_MILL, SERIES_MOTION and SERIES_CARDIO, and training
                    // types not listed within a case, leave the primary quantity unset and the
                    // secondary at Time.
                    switch (_seriesType)
                    {
                        case SeriesType.SERIES_MILL:
                            {
                                // A SERIES_MILL machine gets a primary quantity only for training
                                // type 34; types 50, 66 and others set nothing here.
                                if (m_trainingType == TRAIN_TYPE_MILL_V)
                                {
                                    exer.QuantityPrimaryEnum = QuantityID.V_KMH;
                                    exer.QuantitySecondaryEnum = QuantityID.TIME_S; // is always time, now
                                }
                            }
                            break;
                        case SeriesType.SERIES_MOTION:
                            {
                                // Speed is always primary here; the training type picks the
                                // secondary quantity: 34 or 40 gives time, 50 gives distance and
                                // 82 gives energy.
                                if ((m_trainingType == TRAIN_TYPE_MILL_V) || (m_trainingType == TRAIN_TYPE_TEST_V))
                                {
                                    exer.QuantityPrimaryEnum = QuantityID.V_KMH;
                                    exer.QuantitySecondaryEnum = QuantityID.TIME_S; // is always time, now
                                }
                                else if (m_trainingType == TRAIN_TYPE_V_D)
                                {
                                    exer.QuantityPrimaryEnum = QuantityID.V_KMH;
                                    exer.QuantitySecondaryEnum = QuantityID.DIST_M;
                                }
                                else if (m_trainingType == TRAIN_TYPE_V_W)
                                {
                                    exer.QuantityPrimaryEnum = QuantityID.V_KMH;
                                    exer.QuantitySecondaryEnum = QuantityID.ENERGY_KCAL;
                                }
                            }
                            break;

                        case SeriesType.SERIES_CARDIO:
                            {
                                // Machines 130 and 131 use Level as primary quantity, while all
                                // other SERIES_CARDIO machines use Power, or Torque for training type
                                // 66; only types 34 and 50 (and 66 for the others) set anything.
                                if (m_machine.MachineID == 130 || m_machine.MachineID == 131)
                                {
                                    //new step/stair machines in right new category
                                    if (m_trainingType == TRAIN_TYPE_MILL_V)
                                    {
                                        exer.QuantityPrimaryEnum = QuantityID.LEVEL;
                                        exer.QuantitySecondaryEnum = QuantityID.TIME_S; // is always time, now
                                    }
                                    else if (m_trainingType == TRAIN_TYPE_V_D)
                                    {
                                        exer.QuantityPrimaryEnum = QuantityID.LEVEL;
                                        exer.QuantitySecondaryEnum = QuantityID.DIST_M;
                                    }
                                }
                                else
                                {
                                    if (m_trainingType == TRAIN_TYPE_MILL_V)
                                    {
                                        exer.QuantityPrimaryEnum = QuantityID.POWER_W;
                                        exer.QuantitySecondaryEnum = QuantityID.TIME_S; // is always time, now
                                    }
                                    else if (m_trainingType == TRAIN_TYPE_V_D)
                                    {
                                        exer.QuantityPrimaryEnum = QuantityID.POWER_W;
                                        exer.QuantitySecondaryEnum = QuantityID.DIST_KM;
                                    }
                                    else if (m_trainingType == TRAIN_TYPE_CARDIO_T)
                                    {
                                        exer.QuantityPrimaryEnum = QuantityID.TORQUE_NM;
                                        exer.QuantitySecondaryEnum = QuantityID.TIME_S; // is always time, now
                                    }
                                }
                            }
                            break;
                    }
                }

                // DEFAULT is stored as primary default whichever primary quantity was chosen, or
                // none.
                exer.DefQuanPrimary = m_defaultPrimary;

                // Here time needs REPS_TIME above zero, whereas the Amplitude branch takes time
                // for any nonzero value; a value of -1 thus gives time on an Amplitude machine but
                // repetitions here.
                if (repsBeforeTime > 0)
                {
                    exer.DefQuanSecondary = m_defaultTime;
                }
                else
                {
                    exer.DefQuanSecondary = m_defaultReps;
                }
            }

            // check if machine quantity already exists for current machine (primary quantity determined for current exercise)
            if (!MachineQuantityExists(m_machine.MachineID, exer.QuantityPrimaryEnum))
            {
                // The range and precision come from the exercise that first reaches this point
                // with a given primary quantity; the caller saves it before building the next
                // exercise, so later exercises with the same quantity find it stored and return
                // null.
                MachineQuantity mq = new MachineQuantity();
                mq.MachineID = m_machine.MachineID;
                mq.QuantityIDEnum = exer.QuantityPrimaryEnum;
                mq.MinVal = rangeMin;
                mq.MaxVal = rangeMax;
                mq.Step = rangeStep;
                mq.Prec = exercisePrecision;
                m_machineQuantity = mq;
            }

            return exer;
        }

        /** 
         * @brief Insert Machine along with Exercises in database
         *
         * @param fileParams File parameters of one machine file and machine exercise files for one machine
         */
        private static void InsertMachineWithExercises(FileParameters fileParams)
        {
            // A null machine means an ID of 16000 or more, and then none of its exercises are
            // imported either.
            Machine machine = CreateMachine(fileParams, out SeriesType _seriesType);

            if (machine == null) return;

            // The machine is committed in its own unit of work before any exercise, because each
            // exercise and machine quantity refers to its MachineID.
            using (UnitOfWork uow = new UnitOfWork())
            {
                try
                {
                    uow.Machines.Insert(machine);
                    {
                        int identifier = 0;
                        // SaveUow logs a failure and returns its code instead of throwing.
                        if (uow.SaveUow(out identifier) != ErrorCodeApp.NONE)
                            return;
                    }
                }
                catch (Exception ex) // problem: if the machine has SeriesType.SERIES_STRENGTH, it cannot be inserted:
                // compositeType found in dbx file: IX_compositetype with compositeType = 2 already exists
                {
                    // On a failed machine insert the method returns at once, so none of this
                    // machine's exercises or quantities are attempted.
                    string errorMsg = ex.ToCustomString();
                    return;
                }
            }

            if (fileParams.exercises != null)
            {
                foreach (List<Parameter<ExerciseParam>> exerciseParams in fileParams.exercises)
                {
                    MachineQuantity machineQuantity;
                    // The machine quantity, when returned, is based on this exercise's range and
                    // precision values.
                    Exercise exercise = CreateExercise(exerciseParams, machine, _seriesType, out machineQuantity);
                    if (exercise != null)
                    {
                        // Exercise and machine quantity go through separate units of work, so a
                        // failed exercise insert does not stop its quantity insert or later
                        // exercises.
                        using (UnitOfWork exerciseUow = new UnitOfWork())
                        {
                            try
                            {
                                exerciseUow.Exercises.Insert(exercise);
                                {
                                    int identifier = 0;
                                    exerciseUow.SaveUow(out identifier);
                                }
                            }
                            catch (Exception ex)
                            {
                                string errorMsg = ex.ToCustomString();
                            }
                        }
                    }

                    // The quantity is saved before the next CreateExercise call, so that call's
                    // existence check finds it and no duplicate is built for the same machine and
                    // quantity.
                    if (machineQuantity != null)
                    {
                        using (UnitOfWork machineQuantityUow = new UnitOfWork())
                        {
                            try
                            {
                                machineQuantityUow.MachineQuantities.Insert(machineQuantity);
                                {
                                    int identifier = 0;
                                    machineQuantityUow.SaveUow(out identifier);
                                }
                            }
                            catch (Exception ex)
                            {
                                string errorMsg = ex.ToCustomString();
                            }
                        }
                    }
                }
            }
        }

        /** 
         * @brief Insert a quantity in the database
         *
         * @param id Quantity ID (of quantity)
         * @param name Quantity long name
         * @param symbol Quantity symbol
         * @param unit Quantity unit
         */
        private static void InsertQuantity(QuantityID id, string name, string symbol, string unit)
        {
            // QuantityIDConversion.Convert maps the enum to the key stored in the table, the same
            // mapping MachineQuantityExists uses for its lookup.
            Quantity quan = new Quantity()
            {
                QuantityID = QuantityIDConversion.Convert(id),
                Name = name,
                Symbol = symbol,
                Unit = unit
            };

            // Each quantity gets its own unit of work; an exception is caught here, so one failed
            // insert does not stop the remaining calls in InsertQuantities.
            using (UnitOfWork uow = new UnitOfWork())
            {
                try
                {
                    uow.Quantities.Insert(quan);
                    {
                        int identifier = 0;
                        uow.SaveUow(out identifier);
                    }
                }
                catch (Exception ex)
                {
                    string errorMsg = ex.ToCustomString();
                }
            }
        }

        /** 
         * @brief Insert all quantities in the database
         */
        public static void InsertQuantities()
        {
            // Covers every quantity CreateExercise can assign (Force, HR, Speed, Power, Torque,
            // Level, Distance, Energy, Time, Reps) plus None.
            InsertQuantity(QuantityID.NONE, "-", "-", "-");
            InsertQuantity(QuantityID.F_KG, "Force", "F", "kg");
            InsertQuantity(QuantityID.HR_BPM, "HR", "Hr", "BPM");
            InsertQuantity(QuantityID.V_KMH, "Speed", "v", "km/h");
            InsertQuantity(QuantityID.POWER_W, "Power", "P", "W");
            InsertQuantity(QuantityID.TORQUE_NM, "Torque", "T", "Nm");
            InsertQuantity(QuantityID.LEVEL, "Level", "Lev", "-");
            InsertQuantity(QuantityID.DIST_KM, "Distance", "D", "km");
            InsertQuantity(QuantityID.ENERGY_KCAL, "Energy", "E", "kcal");
            InsertQuantity(QuantityID.TIME_S, "Time", "t", "sec");
            InsertQuantity(QuantityID.REPS, "Reps", "#", "-");
        }

        /** 
         * @brief Insert an extra test in the database
         *
         * @param name Extra test name
         * @param unit Extra test unit
         */
        private static void InsertExtraTest(string name, string unit)
        {
            // Only a name and a unit are set; any other ExtraTest fields keep their defaults.
            ExtraTest extraTest = new ExtraTest()
            {
                Name = name,
                Unit = unit
            };

            // A failed insert is caught within this method, so InsertExtraTests continues with the
            // next test.
            using (UnitOfWork uow = new UnitOfWork())
            {
                try
                {
                    uow.ExtraTests.Insert(extraTest);
                    {
                        int identifier = 0;
                        uow.SaveUow(out identifier);
                    }
                }
                catch (Exception ex)
                {
                    string errorMsg = ex.ToCustomString();
                }
            }
        }

        /** 
         * @brief Insert all extra tests in the database
         */
        public static void InsertExtraTests()
        {
            // Each test is inserted in its own unit of work, in the order listed.
            InsertExtraTest("Weight", "kg");
            InsertExtraTest("Body Mass Index", "kg/m2");
            InsertExtraTest("Body Fat percentage", "%");
            InsertExtraTest("VO2 max", "l/min");
            InsertExtraTest("Blood pressure upper (Systolic)", "mmHg");
            InsertExtraTest("Blood pressure lower (Diastolic)", "mmHg");
            InsertExtraTest("Cholesterol", "mmol/l");
            InsertExtraTest("Flexibility (sit and reach)", "cm");
            InsertExtraTest("Jumping power", "cm");
            InsertExtraTest("Peak Expiratory Flow", "l/min");
            InsertExtraTest("Oxygen Saturation", "%");
            InsertExtraTest("Grip strength", "kg");
        }

        private static bool MachineQuantityExists(int machineID, QuantityID quantityID)
        {
            using (var uow = new UnitOfWork())
                try
                {
                    // The lookup key is the machine ID plus the converted quantity ID, matching
                    // the key CreateExercise fills in on a new MachineQuantity.
                    MachineQuantity existingMachineQuantity = uow.MachineQuantities.GetByPrimaryKey(machineID, QuantityIDConversion.Convert(quantityID));
                    if (existingMachineQuantity != null) return true; // machine quantity already exists, so no need to add it
                }
                catch (Exception ex)
                {
                    // A failed lookup falls through to false, so CreateExercise then builds a
                    // MachineQuantity and the caller tries to insert it.
                    string errorMsg = ex.ToCustomString();
                }
            return false;
        }
    }
}
