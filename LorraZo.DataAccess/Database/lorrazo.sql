-- LorraZo database schema and reference data (MySQL / MariaDB).
--
-- Tables match the Entity Framework store model in src/Model/ENTModel.ssdl: one table per entity
-- set of BelroNorEntities, columns named after the entity properties. Table names are lower case:
-- the name the code itself implies (navigation property names such as machine_category,
-- fav_trainingitems, test_results; the raw query on versiondata), else the lower-cased class name
-- (usersetting, extratest, en_machine, ...).
-- Keys of rows the program creates itself (patients, indications, trainings, tests, results, ...)
-- are AUTO_INCREMENT. The program deletes child rows itself; the only foreign keys are those of the
-- link rows of ongoing and favourite tests (ON DELETE CASCADE), which the program deletes by test id.
--
-- Load with: mysql -u root < lorrazo.sql   (drop the database first to load it again)

CREATE DATABASE IF NOT EXISTS lorrazo DEFAULT CHARACTER SET utf8;
USE lorrazo;

-- VersionData (entity set VersionDatas)
CREATE TABLE `versiondata` (
  `Name` varchar(50) NOT NULL,
  `Value` varchar(255) NULL,
  PRIMARY KEY (`Name`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- UserSettingMotionOption (entity set UserSettingMotionOptions)
CREATE TABLE `user_settingmotionoptions` (
  `Name` varchar(30) NOT NULL,
  `InTest` tinyint NOT NULL DEFAULT 0,
  `InTraining` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`Name`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Injury (entity set Injuries)
CREATE TABLE `injury` (
  `InjuryID` int NOT NULL AUTO_INCREMENT,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`InjuryID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Physio (entity set Physios)
CREATE TABLE `physio` (
  `PhysioID` int NOT NULL AUTO_INCREMENT,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`PhysioID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- UserSetting (entity set UserSettings)
CREATE TABLE `usersetting` (
  `Setting` varchar(50) NOT NULL,
  `Value` varchar(255) NULL,
  PRIMARY KEY (`Setting`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ReferClinic (entity set ReferClinics)
CREATE TABLE `referclinic` (
  `ReferClinicID` int NOT NULL AUTO_INCREMENT,
  `Clinic` varchar(100) NULL,
  `Physician` varchar(100) NULL,
  `PhoneNo` varchar(20) NULL,
  PRIMARY KEY (`ReferClinicID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- SystemSetting (entity set SystemSettings)
CREATE TABLE `systemsetting` (
  `Setting` varchar(50) NOT NULL,
  `Value` varchar(255) NULL,
  PRIMARY KEY (`Setting`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- TrainingDefault (entity set TrainingDefaults)
CREATE TABLE `trainingdefault` (
  `Name` varchar(50) NOT NULL,
  `DefaultVal` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`Name`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- MachineCategory (entity set MachineCategories)
CREATE TABLE `machine_category` (
  `MachineCategoryID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`MachineCategoryID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Machine (entity set Machines)
CREATE TABLE `machine` (
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  `ShortName` varchar(20) NULL,
  `CategoryID` int NOT NULL DEFAULT 0,
  `Series` varchar(20) NULL,
  `Icon` varchar(100) NULL,
  `InGym` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`MachineID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- MachineQuantity (entity set MachineQuantities)
CREATE TABLE `machine_quantities` (
  `MachineID` int NOT NULL DEFAULT 0,
  `QuantityID` varchar(30) NOT NULL,
  `MinVal` int NOT NULL DEFAULT 0,
  `MaxVal` int NOT NULL DEFAULT 0,
  `Step` int NOT NULL DEFAULT 0,
  `Prec` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`MachineID`, `QuantityID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Exercise (entity set exercises)
CREATE TABLE `exercises` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  `ShortName` varchar(20) NULL,
  `QuantityPrimary` varchar(30) NULL,
  `QuantitySecondary` varchar(30) NULL,
  `DefQuanPrimary` int NOT NULL DEFAULT 0,
  `DefQuanSecondary` int NOT NULL DEFAULT 0,
  `DefaultTestResult` int NOT NULL DEFAULT 0,
  `Icon` varchar(100) NULL,
  `InGym` tinyint NOT NULL DEFAULT 0,
  `CanDelete` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- TemplateTest (entity set TemplateTests)
CREATE TABLE `templatetest` (
  `TemplateTestID` int NOT NULL DEFAULT 0,
  `Code` varchar(20) NULL,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`TemplateTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ExtraTest (entity set ExtraTests)
CREATE TABLE `extratest` (
  `ExtraTestID` int NOT NULL AUTO_INCREMENT,
  `Name` varchar(100) NULL,
  `Unit` varchar(20) NULL,
  `InGym` tinyint NOT NULL DEFAULT 0,
  `CanDelete` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- TemplateTestExercise (entity set TemplateTestExercises)
CREATE TABLE `templatetest_exercises` (
  `TemplateTestID` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`TemplateTestID`, `ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- TemplateTestExtratest (entity set TemplateTestExtratests)
CREATE TABLE `templatetest_extratests` (
  `TemplateTestID` int NOT NULL DEFAULT 0,
  `ExtraTestID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`TemplateTestID`, `ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavCardioSerie (entity set FavCardioSeries)
CREATE TABLE `fav_cardioseries` (
  `FavTrainingItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`FavTrainingItemID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavMillSerie (entity set FavMillSeries)
CREATE TABLE `fav_millseries` (
  `FavTrainingItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `TargetAngle` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`FavTrainingItemID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavMotionSerie (entity set FavMotionSeries)
CREATE TABLE `fav_motionseries` (
  `FavMotionTrainingItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `TargetAngle` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`FavMotionTrainingItemID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavMotionTrainingItem (entity set FavMotionTrainingItems)
CREATE TABLE `fav_motiontrainingitems` (
  `FavMotionTrainingItemID` int NOT NULL AUTO_INCREMENT,
  `FavTrainingID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `TrainingStageID` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  `ClientCanAdjust` tinyint NOT NULL DEFAULT 0,
  `UseTestResult` tinyint NOT NULL DEFAULT 0,
  `SpeedMax` int NOT NULL DEFAULT 0,
  `Autospeed` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`FavMotionTrainingItemID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavStrengthSerie (entity set FavStrengthSeries)
CREATE TABLE `fav_strengthseries` (
  `FavTrainingItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`FavTrainingItemID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavTrainingItem (entity set FavTrainingItems)
CREATE TABLE `fav_trainingitems` (
  `FavTrainingItemID` int NOT NULL AUTO_INCREMENT,
  `FavTrainingID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `TrainingStageID` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  `ClientCanAdjust` tinyint NOT NULL DEFAULT 0,
  `UseTestResult` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`FavTrainingItemID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavTraining (entity set FavTrainings)
CREATE TABLE `fav_trainings` (
  `FavTrainingID` int NOT NULL AUTO_INCREMENT,
  `Name` varchar(100) NULL,
  `FixedOrder` tinyint NOT NULL DEFAULT 0,
  `CreationDate` datetime NOT NULL,
  PRIMARY KEY (`FavTrainingID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptCardioSerie (entity set ConceptCardioSeries)
CREATE TABLE `concept_cardioseries` (
  `ConceptTrainItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ConceptTrainItemID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptMillSerie (entity set ConceptMillSeries)
CREATE TABLE `concept_millseries` (
  `ConceptTrainItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `TargetAngle` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ConceptTrainItemID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptMotionSerie (entity set ConceptMotionSeries)
CREATE TABLE `concept_motionseries` (
  `ConceptMotionTrainItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `TargetAngle` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ConceptMotionTrainItemID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptMotionTrainItem (entity set ConceptMotionTrainItems)
CREATE TABLE `concept_motiontrainitems` (
  `ConceptMotionTrainItemID` int NOT NULL AUTO_INCREMENT,
  `ConceptTrainingID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `TrainingStageID` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  `ClientCanAdjust` tinyint NOT NULL DEFAULT 0,
  `UseTestResult` tinyint NOT NULL DEFAULT 0,
  `SpeedMax` int NOT NULL DEFAULT 0,
  `Autospeed` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ConceptMotionTrainItemID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptStrengthSerie (entity set ConceptStrengthSeries)
CREATE TABLE `concept_strengthseries` (
  `ConceptTrainItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ConceptTrainItemID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptTraining (entity set ConceptTrainings)
CREATE TABLE `concept_trainings` (
  `ConceptTrainingID` int NOT NULL AUTO_INCREMENT,
  `PatientID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  `FixedOrder` tinyint NOT NULL DEFAULT 0,
  `CreationDate` datetime NOT NULL,
  PRIMARY KEY (`ConceptTrainingID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptTrainItem (entity set ConceptTrainItems)
CREATE TABLE `concept_trainitems` (
  `ConceptTrainItemID` int NOT NULL AUTO_INCREMENT,
  `ConceptTrainingID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `TrainingStageID` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  `ClientCanAdjust` tinyint NOT NULL DEFAULT 0,
  `UseTestResult` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`ConceptTrainItemID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptTestExercise (entity set ConceptTestExercises)
CREATE TABLE `concepttest_exercises` (
  `PatientID` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`PatientID`, `ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ConceptTestExtra (entity set ConceptTestExtras)
CREATE TABLE `concepttest_extras` (
  `PatientID` int NOT NULL DEFAULT 0,
  `ExtraTestID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`PatientID`, `ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavTestExercise (entity set FavTestExercises)
CREATE TABLE `favtest_exercises` (
  `FavTestID` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`FavTestID`, `ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavTestExtraTest (entity set FavTestExtraTests)
CREATE TABLE `favtest_extratests` (
  `FavTestID` int NOT NULL DEFAULT 0,
  `ExtraTestID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`FavTestID`, `ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FavTest (entity set FavTests)
CREATE TABLE `favtest` (
  `FavTestID` int NOT NULL AUTO_INCREMENT,
  `Name` varchar(100) NULL,
  `CreationDate` datetime NOT NULL,
  PRIMARY KEY (`FavTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Indication (entity set Indications)
CREATE TABLE `indication` (
  `IndicationID` int NOT NULL AUTO_INCREMENT,
  `PatientID` int NOT NULL DEFAULT 0,
  `CreationDate` datetime NOT NULL,
  `EndDate` datetime NULL,
  `InjuryID` int NOT NULL DEFAULT 0,
  `PhysioID` int NOT NULL DEFAULT 0,
  `ReferClinicID` int NOT NULL DEFAULT 0,
  `Remarks` text NULL,
  PRIMARY KEY (`IndicationID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Patient (entity set Patients)
CREATE TABLE `patient` (
  `PatientID` int NOT NULL AUTO_INCREMENT,
  `CustomID` varchar(40) NULL,
  `FirstName` varchar(40) NULL,
  `MiddleName` varchar(20) NULL,
  `Surname` varchar(40) NULL,
  `Gender` tinyint NOT NULL DEFAULT 0,
  `DateOfBirth` datetime NOT NULL,
  `MaxHR` smallint NOT NULL DEFAULT 0,
  `RestHR` smallint NOT NULL DEFAULT 0,
  `Height` smallint NOT NULL DEFAULT 0,
  `Weight` smallint NOT NULL DEFAULT 0,
  `Street` varchar(40) NULL,
  `Postcode` varchar(10) NULL,
  `City` varchar(20) NULL,
  `Country` varchar(20) NULL,
  `PhoneNo` varchar(20) NULL,
  `Email` varchar(40) NULL,
  `UpdateDate` datetime NOT NULL,
  `CreationDate` datetime NOT NULL,
  `Extra1` varchar(60) NULL,
  `Extra2` varchar(60) NULL,
  `Archive` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`PatientID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- OngoingTestExercise (entity set OngoingTestExercises)
CREATE TABLE `ongoingtest_exercises` (
  `OngoingTestID` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`OngoingTestID`, `ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- OngoingTestExtratest (entity set OngoingTestExtratests)
CREATE TABLE `ongoingtest_extratests` (
  `OngoingTestID` int NOT NULL DEFAULT 0,
  `ExtraTestID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`OngoingTestID`, `ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- OngoingTest (entity set OngoingTests)
CREATE TABLE `ongoingtest` (
  `OngoingTestID` int NOT NULL AUTO_INCREMENT,
  `Name` varchar(100) NULL,
  `IndicationID` int NOT NULL DEFAULT 0,
  `WrittenDate` datetime NOT NULL,
  PRIMARY KEY (`OngoingTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- CardiotestResult (entity set CardiotestResults)
CREATE TABLE `cardiotest_results` (
  `CardioTestResultID` int NOT NULL AUTO_INCREMENT,
  `TestResultID` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Manual` tinyint NOT NULL DEFAULT 0,
  `TargetDuration` int NOT NULL DEFAULT 0,
  `TargetLoad` int NOT NULL DEFAULT 0,
  `Hr` int NOT NULL DEFAULT 0,
  `HrAvg` int NOT NULL DEFAULT 0,
  `HrMax` int NOT NULL DEFAULT 0,
  `HrMeasure` int NOT NULL DEFAULT 0,
  `Power` int NOT NULL DEFAULT 0,
  `Work` int NOT NULL DEFAULT 0,
  `Duration` int NOT NULL DEFAULT 0,
  `VO2MaxKg` int NOT NULL DEFAULT 0,
  `VO2Max` int NOT NULL DEFAULT 0,
  `FitnessLevel` int NOT NULL DEFAULT 0,
  `FitnessIndex` int NOT NULL DEFAULT 0,
  `Efficiency` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`CardioTestResultID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ExtratestResult (entity set ExtratestResults)
CREATE TABLE `extratest_results` (
  `ExtraTestResultID` int NOT NULL AUTO_INCREMENT,
  `TestResultID` int NOT NULL DEFAULT 0,
  `ExtraTestID` int NOT NULL DEFAULT 0,
  `Result` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ExtraTestResultID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- MilltestResult (entity set MilltestResults)
CREATE TABLE `milltest_results` (
  `MillTestResultID` int NOT NULL AUTO_INCREMENT,
  `TestResultID` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Manual` tinyint NOT NULL DEFAULT 0,
  `TestComplete` tinyint NOT NULL DEFAULT 0,
  `Hr` int NOT NULL DEFAULT 0,
  `Speed` int NOT NULL DEFAULT 0,
  `Duration` int NOT NULL DEFAULT 0,
  `Work` int NOT NULL DEFAULT 0,
  `Distance` int NOT NULL DEFAULT 0,
  `FitnessIndex` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`MillTestResultID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- MotiontestResult (entity set MotiontestResults)
CREATE TABLE `motiontest_results` (
  `MotionTestResultID` int NOT NULL AUTO_INCREMENT,
  `TestResultID` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Manual` tinyint NOT NULL DEFAULT 0,
  `TestComplete` tinyint NOT NULL DEFAULT 0,
  `HrMeasure` int NOT NULL DEFAULT 0,
  `Speed` int NOT NULL DEFAULT 0,
  `Duration` int NOT NULL DEFAULT 0,
  `Work` int NOT NULL DEFAULT 0,
  `MET` int NOT NULL DEFAULT 0,
  `Distance` int NOT NULL DEFAULT 0,
  `VO2` int NOT NULL DEFAULT 0,
  `Angle` int NOT NULL DEFAULT 0,
  `HrMin` int NOT NULL DEFAULT 0,
  `HrMax` int NOT NULL DEFAULT 0,
  `HrAvg` int NOT NULL DEFAULT 0,
  `Power` int NOT NULL DEFAULT 0,
  `Norm` int NOT NULL DEFAULT 0,
  `FitnessIndex` int NOT NULL DEFAULT 0,
  `PainFreeTime` int NOT NULL DEFAULT 0,
  `PainFreeDistance` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`MotionTestResultID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- StrengthtestResult (entity set StrengthtestResults)
CREATE TABLE `strengthtest_results` (
  `StrengthTestResultID` int NOT NULL AUTO_INCREMENT,
  `TestResultID` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Manual` tinyint NOT NULL DEFAULT 0,
  `Reps` int NOT NULL DEFAULT 0,
  `Duration` int NOT NULL DEFAULT 0,
  `Resistance` int NOT NULL DEFAULT 0,
  `OneRM` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`StrengthTestResultID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- TestResult (entity set TestResults)
CREATE TABLE `test_results` (
  `TestResultID` int NOT NULL AUTO_INCREMENT,
  `Name` varchar(100) NULL,
  `IndicationID` int NOT NULL DEFAULT 0,
  `DoneDate` datetime NOT NULL,
  PRIMARY KEY (`TestResultID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- CardioSerie (entity set CardioSeries)
CREATE TABLE `cardio_series` (
  `CardioSeriesID` int NOT NULL AUTO_INCREMENT,
  `TrainingItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `HR` int NOT NULL DEFAULT 0,
  `Torque` int NOT NULL DEFAULT 0,
  `PowerW` int NOT NULL DEFAULT 0,
  `Duration` int NOT NULL DEFAULT 0,
  `Work` int NOT NULL DEFAULT 0,
  `Distance` int NOT NULL DEFAULT 0,
  `HRMeasure` int NOT NULL DEFAULT 0,
  `Speed1` int NOT NULL DEFAULT 0,
  `Speed2` int NOT NULL DEFAULT 0,
  `Done` tinyint NOT NULL DEFAULT 0,
  `NewData` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`CardioSeriesID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- MillSerie (entity set MillSeries)
CREATE TABLE `mill_series` (
  `MillSeriesID` int NOT NULL AUTO_INCREMENT,
  `TrainingItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `TargetAngle` int NOT NULL DEFAULT 0,
  `Angle` int NOT NULL DEFAULT 0,
  `Speed` int NOT NULL DEFAULT 0,
  `Duration` int NOT NULL DEFAULT 0,
  `Work` int NOT NULL DEFAULT 0,
  `Distance` int NOT NULL DEFAULT 0,
  `HRMeasure` int NOT NULL DEFAULT 0,
  `Done` tinyint NOT NULL DEFAULT 0,
  `NewData` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`MillSeriesID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- MotionSerie (entity set MotionSeries)
CREATE TABLE `motion_series` (
  `MotionSeriesID` int NOT NULL AUTO_INCREMENT,
  `MotionTrainingItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `TargetAngle` int NOT NULL DEFAULT 0,
  `Angle` int NOT NULL DEFAULT 0,
  `Speed` int NOT NULL DEFAULT 0,
  `Duration` int NOT NULL DEFAULT 0,
  `Distance` int NOT NULL DEFAULT 0,
  `Work` int NOT NULL DEFAULT 0,
  `MET` int NOT NULL DEFAULT 0,
  `PowerW` int NOT NULL DEFAULT 0,
  `VO2` int NOT NULL DEFAULT 0,
  `HRMeasure` int NOT NULL DEFAULT 0,
  `HRMin` int NOT NULL DEFAULT 0,
  `HRMax` int NOT NULL DEFAULT 0,
  `HRAvg` int NOT NULL DEFAULT 0,
  `Done` tinyint NOT NULL DEFAULT 0,
  `NewData` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`MotionSeriesID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- MotionTrainingItem (entity set MotionTrainingItems)
CREATE TABLE `motiontraining_items` (
  `MotionTrainingItemID` int NOT NULL AUTO_INCREMENT,
  `TrainingID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `TrainingStageID` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  `ClientCanAdjust` tinyint NOT NULL DEFAULT 0,
  `UseTestResult` tinyint NOT NULL DEFAULT 0,
  `TestResult` int NOT NULL DEFAULT 0,
  `ActivityStateID` int NOT NULL DEFAULT 0,
  `SpeedMax` int NOT NULL DEFAULT 0,
  `Autospeed` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`MotionTrainingItemID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- StrengthSerie (entity set StrengthSeries)
CREATE TABLE `strength_series` (
  `StrengthSeriesID` int NOT NULL AUTO_INCREMENT,
  `TrainingItemID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `Resistance` int NOT NULL DEFAULT 0,
  `Duration` int NOT NULL DEFAULT 0,
  `Reps` int NOT NULL DEFAULT 0,
  `Done` tinyint NOT NULL DEFAULT 0,
  `NewData` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`StrengthSeriesID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- TrainingItem (entity set TrainingItems)
CREATE TABLE `training_items` (
  `TrainingItemID` int NOT NULL AUTO_INCREMENT,
  `TrainingID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `TrainingStageID` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  `ClientCanAdjust` tinyint NOT NULL DEFAULT 0,
  `UseTestResult` tinyint NOT NULL DEFAULT 0,
  `TestResult` int NOT NULL DEFAULT 0,
  `ActivityStateID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`TrainingItemID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Training (entity set Trainings)
CREATE TABLE `training` (
  `TrainingID` int NOT NULL AUTO_INCREMENT,
  `IndicationID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `CreationDate` datetime NOT NULL,
  `FixedOrder` tinyint NOT NULL DEFAULT 0,
  `ActivityStateID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  `Remarks` text NULL,
  `TestDone` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`TrainingID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ExerID_CCMachineID (entity set ExerID_CCMachineID)
CREATE TABLE `exerid_ccmachineid` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `CCMachineID` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- TrainingStage (entity set TrainingStages)
CREATE TABLE `training_stage` (
  `TrainingStageID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`TrainingStageID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- CardioTest (entity set CardioTests)
CREATE TABLE `cardiotests` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  `ShortName` varchar(20) NULL,
  `QuantityPrimary` varchar(30) NULL,
  `QuantitySecondary` varchar(30) NULL,
  `DefQuanPrimary` int NOT NULL DEFAULT 0,
  `DefQuanSecondary` int NOT NULL DEFAULT 0,
  `Icon` varchar(100) NULL,
  `InGym` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ActivityState (entity set ActivityStates)
CREATE TABLE `activity_state` (
  `ActivityStateID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ActivityStateID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- FileLocation (entity set FileLocations)
CREATE TABLE `filelocation` (
  `FileLocationID` int NOT NULL AUTO_INCREMENT,
  `DirType` int NOT NULL DEFAULT 0,
  `Name` varchar(255) NULL,
  PRIMARY KEY (`FileLocationID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- en_ExtraTest (entity set en_ExtraTests)
CREATE TABLE `en_extratest` (
  `ExtraTestID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- nl_ExtraTest (entity set nl_ExtraTests)
CREATE TABLE `nl_extratest` (
  `ExtraTestID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- en_CardioTest (entity set en_CardioTests)
CREATE TABLE `en_cardiotest` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- en_Exercise (entity set en_Exercises)
CREATE TABLE `en_exercise` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- en_Machine (entity set en_Machines)
CREATE TABLE `en_machine` (
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`MachineID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- en_TemplateTest (entity set en_TemplateTests)
CREATE TABLE `en_templatetest` (
  `Code` varchar(20) NOT NULL,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`Code`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- nl_CardioTest (entity set nl_CardioTests)
CREATE TABLE `nl_cardiotest` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- nl_Exercise (entity set nl_Exercises)
CREATE TABLE `nl_exercise` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- nl_Machine (entity set nl_Machines)
CREATE TABLE `nl_machine` (
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`MachineID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- nl_TemplateTest (entity set nl_TemplateTests)
CREATE TABLE `nl_templatetest` (
  `Code` varchar(20) NOT NULL,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`Code`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- QuickstartCardioSerie (entity set QuickstartCardioSeries)
CREATE TABLE `quickstart_cardioseries` (
  `QuickstartID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`QuickstartID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- QuickstartMillSerie (entity set QuickstartMillSeries)
CREATE TABLE `quickstart_millseries` (
  `QuickstartID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `TargetAngle` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`QuickstartID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- QuickstartMotionSerie (entity set QuickstartMotionSeries)
CREATE TABLE `quickstart_motionseries` (
  `QuickstartID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `TargetAngle` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`QuickstartID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- QuickstartStrengthSerie (entity set QuickstartStrengthSeries)
CREATE TABLE `quickstart_strengthseries` (
  `QuickstartID` int NOT NULL DEFAULT 0,
  `SeqNr` int NOT NULL DEFAULT 0,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`QuickstartID`, `SeqNr`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- QuickstartTrainItem (entity set QuickstartTrainItems)
CREATE TABLE `quickstart_trainitems` (
  `QuickstartID` int NOT NULL DEFAULT 0,
  `Code` varchar(20) NULL,
  `Name` varchar(100) NULL,
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  `UseTestResult` tinyint NOT NULL DEFAULT 0,
  PRIMARY KEY (`QuickstartID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- en_Quantity (entity set en_Quantities)
CREATE TABLE `en_quantity` (
  `QuantityID` varchar(30) NOT NULL,
  `Name` varchar(100) NULL,
  `Unit` varchar(20) NULL,
  PRIMARY KEY (`QuantityID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- nl_Quantity (entity set nl_Quantities)
CREATE TABLE `nl_quantity` (
  `QuantityID` varchar(30) NOT NULL,
  `Name` varchar(100) NULL,
  `Unit` varchar(20) NULL,
  PRIMARY KEY (`QuantityID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Quantity (entity set Quantities)
CREATE TABLE `quantity` (
  `QuantityID` varchar(30) NOT NULL,
  `Symbol` varchar(20) NULL,
  `Name` varchar(100) NULL,
  `Unit` varchar(20) NULL,
  PRIMARY KEY (`QuantityID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- zh_CardioTest (entity set zh_CardioTests)
CREATE TABLE `zh_cardiotest` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- zh_Exercise (entity set zh_Exercises)
CREATE TABLE `zh_exercise` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- zh_ExtraTest (entity set zh_ExtraTests)
CREATE TABLE `zh_extratest` (
  `ExtraTestID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- zh_Machine (entity set zh_Machines)
CREATE TABLE `zh_machine` (
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`MachineID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- zh_Quantity (entity set zh_Quantities)
CREATE TABLE `zh_quantity` (
  `QuantityID` varchar(30) NOT NULL,
  `Name` varchar(100) NULL,
  `Unit` varchar(20) NULL,
  PRIMARY KEY (`QuantityID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- zh_TemplateTest (entity set zh_TemplateTests)
CREATE TABLE `zh_templatetest` (
  `Code` varchar(20) NOT NULL,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`Code`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ProtStrength (entity set ProtStrengths)
CREATE TABLE `protstrength` (
  `ProtID` varchar(20) NOT NULL,
  `ProtGroup` varchar(20) NULL,
  PRIMARY KEY (`ProtID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ProtStrengthDef (entity set ProtStrengthDefs)
CREATE TABLE `protstrengthdef` (
  `ProtID` varchar(20) NOT NULL,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `Series` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ProtID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ProtStrengthLimit (entity set ProtStrengthLimits)
CREATE TABLE `protstrengthlimit` (
  `ProtID` varchar(20) NOT NULL,
  `Quan1` varchar(30) NULL,
  `Min1` int NOT NULL DEFAULT 0,
  `Max1` int NOT NULL DEFAULT 0,
  `Quan2` varchar(30) NULL,
  `Min2` int NOT NULL DEFAULT 0,
  `Max2` int NOT NULL DEFAULT 0,
  `MinSeries` int NOT NULL DEFAULT 0,
  `MaxSeries` int NOT NULL DEFAULT 0,
  `MinPause` int NOT NULL DEFAULT 0,
  `MaxPause` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ProtID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ProtCardioDef (entity set ProtCardioDefs)
CREATE TABLE `protcardiodef` (
  `ProtID` varchar(20) NOT NULL,
  `Target1` int NOT NULL DEFAULT 0,
  `Target2` int NOT NULL DEFAULT 0,
  `Series` int NOT NULL DEFAULT 0,
  `Pause` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ProtID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ProtCardioLimit (entity set ProtCardioLimits)
CREATE TABLE `protcardiolimit` (
  `ProtID` varchar(20) NOT NULL,
  `Quan1` varchar(30) NULL,
  `Min1` int NOT NULL DEFAULT 0,
  `Max1` int NOT NULL DEFAULT 0,
  `Quan2` varchar(30) NULL,
  `Min2` int NOT NULL DEFAULT 0,
  `Max2` int NOT NULL DEFAULT 0,
  `MinSeries` int NOT NULL DEFAULT 0,
  `MaxSeries` int NOT NULL DEFAULT 0,
  `MinPause` int NOT NULL DEFAULT 0,
  `MaxPause` int NOT NULL DEFAULT 0,
  PRIMARY KEY (`ProtID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ProtCardio (entity set ProtCardios)
CREATE TABLE `protcardio` (
  `ProtID` varchar(20) NOT NULL,
  `ProtGroup` varchar(20) NULL,
  PRIMARY KEY (`ProtID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- de_CardioTest (entity set de_CardioTests)
CREATE TABLE `de_cardiotest` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- de_Exercise (entity set de_Exercises)
CREATE TABLE `de_exercise` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- de_ExtraTest (entity set de_ExtraTests)
CREATE TABLE `de_extratest` (
  `ExtraTestID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- de_Machine (entity set de_Machines)
CREATE TABLE `de_machine` (
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`MachineID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- de_Quantity (entity set de_Quantities)
CREATE TABLE `de_quantity` (
  `QuantityID` varchar(30) NOT NULL,
  `Name` varchar(100) NULL,
  `Unit` varchar(20) NULL,
  PRIMARY KEY (`QuantityID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- de_TemplateTest (entity set de_TemplateTests)
CREATE TABLE `de_templatetest` (
  `Code` varchar(20) NOT NULL,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`Code`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ru_CardioTest (entity set ru_CardioTests)
CREATE TABLE `ru_cardiotest` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ru_Exercise (entity set ru_Exercises)
CREATE TABLE `ru_exercise` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ru_ExtraTest (entity set ru_ExtraTests)
CREATE TABLE `ru_extratest` (
  `ExtraTestID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ru_Machine (entity set ru_Machines)
CREATE TABLE `ru_machine` (
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`MachineID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ru_Quantity (entity set ru_Quantities)
CREATE TABLE `ru_quantity` (
  `QuantityID` varchar(30) NOT NULL,
  `Name` varchar(100) NULL,
  `Unit` varchar(20) NULL,
  PRIMARY KEY (`QuantityID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- ru_TemplateTest (entity set ru_TemplateTests)
CREATE TABLE `ru_templatetest` (
  `Code` varchar(20) NOT NULL,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`Code`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- fr_CardioTest (entity set fr_CardioTests)
CREATE TABLE `fr_cardiotest` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- fr_Exercise (entity set fr_Exercises)
CREATE TABLE `fr_exercise` (
  `ExerciseID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExerciseID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- fr_ExtraTest (entity set fr_ExtraTests)
CREATE TABLE `fr_extratest` (
  `ExtraTestID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`ExtraTestID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- fr_Machine (entity set fr_Machines)
CREATE TABLE `fr_machine` (
  `MachineID` int NOT NULL DEFAULT 0,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`MachineID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- fr_Quantity (entity set fr_Quantities)
CREATE TABLE `fr_quantity` (
  `QuantityID` varchar(30) NOT NULL,
  `Name` varchar(100) NULL,
  `Unit` varchar(20) NULL,
  PRIMARY KEY (`QuantityID`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- fr_TemplateTest (entity set fr_TemplateTests)
CREATE TABLE `fr_templatetest` (
  `Code` varchar(20) NOT NULL,
  `Name` varchar(100) NULL,
  PRIMARY KEY (`Code`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

-- Link rows of ongoing and favourite tests go with their test: the program deletes those tests by id.
ALTER TABLE `favtest_exercises` ADD CONSTRAINT `fk_favtest_exercises_favtest` FOREIGN KEY (`FavTestID`) REFERENCES `favtest` (`FavTestID`) ON DELETE CASCADE;
ALTER TABLE `favtest_extratests` ADD CONSTRAINT `fk_favtest_extratests_favtest` FOREIGN KEY (`FavTestID`) REFERENCES `favtest` (`FavTestID`) ON DELETE CASCADE;
ALTER TABLE `ongoingtest_exercises` ADD CONSTRAINT `fk_ongoingtest_exercises_ongoingtest` FOREIGN KEY (`OngoingTestID`) REFERENCES `ongoingtest` (`OngoingTestID`) ON DELETE CASCADE;
ALTER TABLE `ongoingtest_extratests` ADD CONSTRAINT `fk_ongoingtest_extratests_ongoingtest` FOREIGN KEY (`OngoingTestID`) REFERENCES `ongoingtest` (`OngoingTestID`) ON DELETE CASCADE;

-- ---------------------------------------------------------------------------------------------
-- Reference data
-- ---------------------------------------------------------------------------------------------

-- VERSION is compared with the registry value DBVersion at start-up.
INSERT INTO `versiondata` (`Name`, `Value`) VALUES
  ('VERSION', '1.0.0.0'),
  ('INSTALL_DATE', '2024-01-01');

-- ids of ActivityState.Convert (Enums.ActivityState Initial, Written, Started, Done).
INSERT INTO `activity_state` (`ActivityStateID`, `Name`) VALUES
  (1, 'Initial'),
  (2, 'Written'),
  (3, 'Started'),
  (4, 'Done');

-- ids of TrainingStage.Convert (WARMING_UP 1, TRAIN_POWER 2, COOLING_DOWN 3).
INSERT INTO `training_stage` (`TrainingStageID`, `Name`) VALUES
  (1, 'Warm-up'),
  (2, 'Train'),
  (3, 'Cool-down');

-- ids of MachineCategory.Convert (TypeDevice STRENGTH 1, CARDIO 2, FREE 3).
INSERT INTO `machine_category` (`MachineCategoryID`, `Name`) VALUES
  (1, 'Strength'),
  (2, 'Cardio'),
  (3, 'Free');

-- QuantityID holds the Enums.QuantityID member name (QuantityIDConversion).
INSERT INTO `quantity` (`QuantityID`, `Symbol`, `Name`, `Unit`) VALUES
  ('NONE', '-', 'None', '-'),
  ('F_KG', 'F', 'Force', 'kg'),
  ('HR_BPM', 'HR', 'Heart rate', 'bpm'),
  ('V_KMH', 'v', 'Speed', 'km/h'),
  ('V_RPM', 'v', 'Speed', 'rpm'),
  ('V_MPM', 'v', 'Speed', 'm/min'),
  ('V_STEPPM', 'v', 'Speed', 'steps/min'),
  ('POWER_W', 'P', 'Power', 'W'),
  ('POWER_MAX_W', 'Pmax', 'Maximum power', 'W'),
  ('TORQUE_NM', 'T', 'Torque', 'Nm'),
  ('LEVEL', 'Lev', 'Level', '-'),
  ('DIST_KM', 'D', 'Distance', 'km'),
  ('ENERGY_KCAL', 'E', 'Energy', 'kcal'),
  ('ENERGY_KJ', 'E', 'Energy', 'kJ'),
  ('TIME_S', 't', 'Time', 's'),
  ('REPS', '#', 'Repetitions', '-'),
  ('DIST_M', 'D', 'Distance', 'm'),
  ('VO2_KG', 'VO2', 'VO2', 'ml/kg/min'),
  ('VO2_LMIN', 'VO2', 'VO2', 'l/min'),
  ('WORK_KCAL', 'W', 'Work', 'kcal'),
  ('WORK_KJ', 'W', 'Work', 'kJ'),
  ('PACE_MIN_KM', 'Pace', 'Pace', 'min/km'),
  ('GAIT_M_S', 'Gait', 'Gait speed', 'm/s'),
  ('ONE_MIN_AVG', 'v1min', 'One minute average speed', 'km/h'),
  ('MET', 'MET', 'Metabolic equivalent', 'MET'),
  ('FIT_INDEX', 'FI', 'Fitness index', '-'),
  ('HR_MIN', 'HRmin', 'Minimum heart rate', 'bpm'),
  ('HR_MAX', 'HRmax', 'Maximum heart rate', 'bpm'),
  ('HR_AVG', 'HRavg', 'Average heart rate', 'bpm'),
  ('V_AVG_KMH', 'vavg', 'Average speed', 'km/h'),
  ('HR_VO2', 'HRVO2', 'Heart rate at VO2', 'bpm'),
  ('HR_MAX_PERC', '%HRmax', 'Heart rate', '% HRmax'),
  ('NORM_PERC', 'Norm', 'Norm', '%'),
  ('ANGLE_PERC', 'A', 'Angle', '%'),
  ('ONE_RM', '1RM', 'One repetition maximum', 'kg'),
  ('CON_HR_BPM', 'HRd', 'Conconi deflection heart rate', 'bpm'),
  ('CON_V_KMH', 'vd', 'Conconi deflection speed', 'km/h'),
  ('PF_DIST_M', 'PFD', 'Pain free distance', 'm'),
  ('PF_TIME_S', 'PFT', 'Pain free time', 's'),
  ('BASIC_FIT_PERC', 'BF', 'Basic fitness', '%'),
  ('ONE_RM_PERC', '%1RM', 'Load', '% 1RM');

-- Series is read by SeriesTypeConversion: Strength, Cardio, Mill, Motion. Ids 26, 50, 100, 130 are CardioMachineID MILL, MOTION, BIKE, STEPPER.
INSERT INTO `machine` (`MachineID`, `Name`, `ShortName`, `CategoryID`, `Series`, `Icon`, `InGym`) VALUES
  (1, 'Leg Press', 'LP', 1, 'Strength', '', 1),
  (2, 'Chest Press', 'CP', 1, 'Strength', '', 1),
  (26, 'Mill', 'MILL', 2, 'Mill', '', 1),
  (50, 'Motion', 'MOT', 2, 'Motion', '', 1),
  (100, 'Bike', 'BIKE', 2, 'Cardio', '', 1),
  (130, 'Stepper', 'STEP', 2, 'Cardio', '', 1);

INSERT INTO `machine_quantities` (`MachineID`, `QuantityID`, `MinVal`, `MaxVal`, `Step`, `Prec`) VALUES
  (1, 'F_KG', 1, 200, 1, 0),
  (1, 'REPS', 1, 199, 1, 0),
  (1, 'TIME_S', 5, 5400, 5, 0),
  (1, 'ONE_RM', 1, 400, 1, 0),
  (1, 'ONE_RM_PERC', 5, 100, 1, 0),
  (2, 'F_KG', 1, 150, 1, 0),
  (2, 'REPS', 1, 199, 1, 0),
  (2, 'TIME_S', 5, 5400, 5, 0),
  (2, 'ONE_RM', 1, 300, 1, 0),
  (2, 'ONE_RM_PERC', 5, 100, 1, 0),
  (26, 'V_KMH', 5, 250, 1, 1),
  (26, 'HR_BPM', 40, 220, 1, 0),
  (26, 'HR_MAX_PERC', 5, 100, 1, 0),
  (26, 'TIME_S', 30, 5995, 5, 0),
  (26, 'ANGLE_PERC', 0, 150, 5, 1),
  (26, 'DIST_KM', 1, 999, 1, 2),
  (50, 'V_KMH', 50, 2000, 10, 2),
  (50, 'HR_BPM', 40, 220, 1, 0),
  (50, 'HR_MAX_PERC', 5, 100, 1, 0),
  (50, 'TIME_S', 30, 5995, 5, 0),
  (50, 'DIST_M', 1, 65000, 1, 0),
  (50, 'WORK_KCAL', 1, 65000, 10, 1),
  (50, 'ENERGY_KCAL', 1, 65000, 10, 1),
  (50, 'ANGLE_PERC', 0, 15, 1, 0),
  (100, 'POWER_W', 10, 500, 5, 0),
  (100, 'TORQUE_NM', 1, 100, 1, 0),
  (100, 'HR_BPM', 40, 220, 1, 0),
  (100, 'HR_MAX_PERC', 5, 100, 1, 0),
  (100, 'TIME_S', 30, 5995, 5, 0),
  (100, 'DIST_KM', 1, 999, 1, 1),
  (130, 'LEVEL', 1, 20, 1, 0),
  (130, 'HR_BPM', 40, 220, 1, 0),
  (130, 'HR_MAX_PERC', 5, 100, 1, 0),
  (130, 'TIME_S', 30, 5995, 5, 0),
  (130, 'DIST_M', 10, 9990, 10, 0);

-- DefaultTestResult: the default 1RM (kg) of a patient without a test (the .EXR DEFAULT1RM).
-- Cardio exercise ids from CardioExerID (mill 70-71, motion 80-83) and EXERCISE_CARDIO (bike 336-338, stepper 384-385).
INSERT INTO `exercises` (`ExerciseID`, `MachineID`, `Name`, `ShortName`, `QuantityPrimary`, `QuantitySecondary`, `DefQuanPrimary`, `DefQuanSecondary`, `DefaultTestResult`, `Icon`, `InGym`, `CanDelete`) VALUES
  (1, 1, 'Leg Press', 'LP', 'F_KG', 'REPS', 20, 12, 100, '', 1, 0),
  (2, 2, 'Chest Press', 'CP', 'F_KG', 'REPS', 10, 12, 50, '', 1, 0),
  (70, 26, 'Mill heart rate', 'HR', 'HR_BPM', 'TIME_S', 120, 600, 0, '', 1, 0),
  (71, 26, 'Mill speed', 'V', 'V_KMH', 'TIME_S', 40, 600, 0, '', 1, 0),
  (80, 50, 'Motion heart rate', 'HR', 'HR_BPM', 'TIME_S', 120, 600, 0, '', 1, 0),
  (81, 50, 'Motion speed', 'V', 'V_KMH', 'TIME_S', 500, 600, 0, '', 1, 0),
  (82, 50, 'Motion distance', 'DIST', 'V_KMH', 'DIST_M', 500, 1000, 0, '', 1, 0),
  (83, 50, 'Motion work', 'WORK', 'V_KMH', 'WORK_KCAL', 500, 100, 0, '', 1, 0),
  (336, 100, 'Bike power', 'P', 'POWER_W', 'TIME_S', 100, 600, 0, '', 1, 0),
  (337, 100, 'Bike torque', 'T', 'TORQUE_NM', 'TIME_S', 20, 600, 0, '', 1, 0),
  (338, 100, 'Bike heart rate', 'HR', 'HR_BPM', 'TIME_S', 120, 600, 0, '', 1, 0),
  (384, 130, 'Stepper level', 'LEV', 'LEVEL', 'TIME_S', 5, 600, 0, '', 1, 0),
  (385, 130, 'Stepper heart rate', 'HR', 'HR_BPM', 'TIME_S', 120, 600, 0, '', 1, 0);

-- ids from CardioTestID.
INSERT INTO `cardiotests` (`ExerciseID`, `MachineID`, `Name`, `ShortName`, `QuantityPrimary`, `QuantitySecondary`, `DefQuanPrimary`, `DefQuanSecondary`, `Icon`, `InGym`) VALUES
  (65, 100, 'Cycle Conconi test', 'CON', 'CON_HR_BPM', 'POWER_W', 0, 0, '', 1),
  (66, 100, 'Cycle VO2 test', 'VO2', 'VO2_KG', 'VO2_LMIN', 0, 0, '', 1),
  (67, 100, 'Cycle PWC test', 'PWC', 'POWER_W', 'HR_BPM', 0, 0, '', 1),
  (70, 26, 'Mill Conconi test', 'CON', 'CON_HR_BPM', 'CON_V_KMH', 0, 0, '', 1),
  (71, 26, 'Mill UKK test', 'UKK', 'FIT_INDEX', 'TIME_S', 0, 0, '', 1),
  (85, 50, 'Motion Conconi test', 'CON', 'CON_HR_BPM', 'CON_V_KMH', 0, 0, '', 1),
  (86, 50, 'Motion UKK test', 'UKK', 'FIT_INDEX', 'TIME_S', 0, 0, '', 1),
  (87, 50, 'Motion Cooper test', 'COOP', 'DIST_M', 'TIME_S', 0, 0, '', 1),
  (88, 50, 'Motion 6 minute walk test', '6MWT', 'DIST_M', 'TIME_S', 0, 0, '', 1),
  (89, 50, 'Motion claudication test', 'CLAU', 'PF_DIST_M', 'PF_TIME_S', 0, 0, '', 1),
  (256, 100, 'Bike VO2 test', 'VO2', 'VO2_KG', 'VO2_LMIN', 0, 0, '', 1),
  (257, 100, 'Bike CP3 test', 'CP3', 'POWER_W', 'TIME_S', 0, 0, '', 1),
  (258, 100, 'Bike CB12 test', 'CB12', 'POWER_W', 'TIME_S', 0, 0, '', 1),
  (307, 100, 'Bike steep ramp test', 'STEEP', 'POWER_MAX_W', 'TIME_S', 0, 0, '', 1);

-- the extra tests of FileToDatabase.InsertExtraTests, as system tests (CanDelete 0).
INSERT INTO `extratest` (`ExtraTestID`, `Name`, `Unit`, `InGym`, `CanDelete`) VALUES
  (1, 'Weight', 'kg', 1, 0),
  (2, 'Body Mass Index', 'kg/m2', 1, 0),
  (3, 'Body Fat percentage', '%', 1, 0),
  (4, 'VO2 max', 'l/min', 1, 0),
  (5, 'Blood pressure upper (Systolic)', 'mmHg', 1, 0),
  (6, 'Blood pressure lower (Diastolic)', 'mmHg', 1, 0),
  (7, 'Cholesterol', 'mmol/l', 1, 0),
  (8, 'Flexibility (sit and reach)', 'cm', 1, 0),
  (9, 'Jumping power', 'cm', 1, 0),
  (10, 'Peak Expiratory Flow', 'l/min', 1, 0),
  (11, 'Oxygen Saturation', '%', 1, 0),
  (12, 'Grip strength', 'kg', 1, 0);

-- ProtID and ProtGroup are StringProtocol keys (<ProtID>_Name/_Goal/_Title, <ProtGroup>_Name).
INSERT INTO `protstrength` (`ProtID`, `ProtGroup`) VALUES
  ('CLA_EXPL', 'CLA'),
  ('CLA_EXTE', 'CLA'),
  ('CLA_HIGH', 'CLA'),
  ('CLA_LOCAL', 'CLA'),
  ('CLA_SUB', 'CLA'),
  ('MTT_1', 'MTT'),
  ('MTT_2', 'MTT'),
  ('MTT_3', 'MTT'),
  ('MTT_4', 'MTT'),
  ('MTT_5', 'MTT'),
  ('MTT_6', 'MTT');

INSERT INTO `protstrengthdef` (`ProtID`, `Target1`, `Target2`, `Series`, `Pause`) VALUES
  ('CLA_EXPL', 50, 8, 3, 120),
  ('CLA_EXTE', 50, 20, 3, 60),
  ('CLA_HIGH', 90, 3, 4, 180),
  ('CLA_LOCAL', 40, 25, 3, 30),
  ('CLA_SUB', 75, 10, 3, 90),
  ('MTT_1', 40, 20, 2, 60),
  ('MTT_2', 50, 15, 3, 60),
  ('MTT_3', 60, 12, 3, 90),
  ('MTT_4', 70, 10, 3, 90),
  ('MTT_5', 75, 8, 4, 120),
  ('MTT_6', 80, 6, 4, 120);

-- Quan1 is the load in % of 1RM, Quan2 the repetitions.
INSERT INTO `protstrengthlimit` (`ProtID`, `Quan1`, `Min1`, `Max1`, `Quan2`, `Min2`, `Max2`, `MinSeries`, `MaxSeries`, `MinPause`, `MaxPause`) VALUES
  ('CLA_EXPL', 'ONE_RM_PERC', 30, 60, 'REPS', 6, 10, 1, 9, 60, 300),
  ('CLA_EXTE', 'ONE_RM_PERC', 40, 60, 'REPS', 15, 30, 1, 9, 30, 120),
  ('CLA_HIGH', 'ONE_RM_PERC', 85, 100, 'REPS', 1, 5, 1, 9, 120, 300),
  ('CLA_LOCAL', 'ONE_RM_PERC', 30, 50, 'REPS', 20, 40, 1, 9, 0, 60),
  ('CLA_SUB', 'ONE_RM_PERC', 70, 85, 'REPS', 6, 12, 1, 9, 60, 180),
  ('MTT_1', 'ONE_RM_PERC', 30, 50, 'REPS', 15, 30, 1, 9, 0, 600),
  ('MTT_2', 'ONE_RM_PERC', 40, 60, 'REPS', 12, 20, 1, 9, 0, 600),
  ('MTT_3', 'ONE_RM_PERC', 50, 70, 'REPS', 10, 15, 1, 9, 0, 600),
  ('MTT_4', 'ONE_RM_PERC', 60, 80, 'REPS', 8, 12, 1, 9, 0, 600),
  ('MTT_5', 'ONE_RM_PERC', 65, 85, 'REPS', 6, 10, 1, 9, 0, 600),
  ('MTT_6', 'ONE_RM_PERC', 70, 90, 'REPS', 4, 8, 1, 9, 0, 600);

INSERT INTO `protcardio` (`ProtID`, `ProtGroup`) VALUES
  ('CAR_AEROBIC', 'CARDIO'),
  ('CAR_FAT', 'CARDIO'),
  ('END_EXT', 'ENDURANCE'),
  ('END_INT', 'ENDURANCE');

INSERT INTO `protcardiodef` (`ProtID`, `Target1`, `Target2`, `Series`, `Pause`) VALUES
  ('CAR_AEROBIC', 70, 1200, 1, 0),
  ('CAR_FAT', 60, 1800, 1, 0),
  ('END_EXT', 65, 2400, 1, 0),
  ('END_INT', 85, 240, 4, 120);

-- Quan1 is the heart rate in % of HRmax, Quan2 the duration in seconds.
INSERT INTO `protcardiolimit` (`ProtID`, `Quan1`, `Min1`, `Max1`, `Quan2`, `Min2`, `Max2`, `MinSeries`, `MaxSeries`, `MinPause`, `MaxPause`) VALUES
  ('CAR_AEROBIC', 'HR_MAX_PERC', 60, 80, 'TIME_S', 300, 3600, 1, 9, 0, 600),
  ('CAR_FAT', 'HR_MAX_PERC', 50, 70, 'TIME_S', 600, 3600, 1, 9, 0, 600),
  ('END_EXT', 'HR_MAX_PERC', 60, 75, 'TIME_S', 1200, 5400, 1, 9, 0, 600),
  ('END_INT', 'HR_MAX_PERC', 80, 95, 'TIME_S', 60, 600, 1, 9, 0, 600);

-- Quick-start trainings (TrainingQuickstartViewModel lists them, QuickstartTrainPreviewVM adds one to the
-- concept); UseTestResult 1: Target1 relative to the test result (% 1RM).
INSERT INTO `quickstart_trainitems` (`QuickstartID`, `Code`, `Name`, `ExerciseID`, `Pause`, `UseTestResult`) VALUES
  (1, 'QS_LEGPRESS', 'Leg press 3 x 12', 1, 60, 1),
  (2, 'QS_BIKE', 'Bike 10 minutes', 336, 0, 0),
  (3, 'QS_WALK', 'Walk 10 minutes', 81, 0, 0);

INSERT INTO `quickstart_strengthseries` (`QuickstartID`, `SeqNr`, `Target1`, `Target2`) VALUES
  (1, 1, 70, 12),
  (1, 2, 70, 12),
  (1, 3, 70, 12);

INSERT INTO `quickstart_cardioseries` (`QuickstartID`, `SeqNr`, `Target1`, `Target2`) VALUES
  (2, 1, 100, 600);

INSERT INTO `quickstart_motionseries` (`QuickstartID`, `SeqNr`, `Target1`, `Target2`, `TargetAngle`) VALUES
  (3, 1, 500, 600, 0);

-- Template tests (the physical test options' templates): strength exercises, cardio test ids, extra tests.
INSERT INTO `templatetest` (`TemplateTestID`, `Code`, `Name`) VALUES
  (1, 'TT_INTAKE', 'Intake test'),
  (2, 'TT_CARDIO', 'Cardio test');

INSERT INTO `templatetest_exercises` (`TemplateTestID`, `ExerciseID`) VALUES
  (1, 1),
  (1, 2),
  (1, 65),
  (2, 70);

INSERT INTO `templatetest_extratests` (`TemplateTestID`, `ExtraTestID`) VALUES
  (1, 1),
  (1, 2),
  (2, 5),
  (2, 6);

-- keys are UserSettingEnum member names.
INSERT INTO `usersetting` (`Setting`, `Value`) VALUES
  ('COMPANY_NAME', ''),
  ('COMPANY_STREET', ''),
  ('COMPANY_POSTCODE', ''),
  ('COMPANY_CITY', ''),
  ('COMPANY_COUNTRY', ''),
  ('COMPANY_EMAIL', ''),
  ('COMPANY_TEL_NO', ''),
  ('COMPANY_LOGO', ''),
  ('EXTRA1_ENABLE', '0'),
  ('EXTRA1_NAME', 'Extra 1'),
  ('EXTRA2_ENABLE', '0'),
  ('EXTRA2_NAME', 'Extra 2'),
  ('UNIT_ENERGY', 'KCAL'),
  ('DT_FORMAT', 'DMY'),
  ('LANGUAGE', 'en'),
  ('DB_BACKUP_DIR', '/var/lib/lorrazo/backup');

-- keys are SystemSettingEnum member names.
INSERT INTO `systemsetting` (`Setting`, `Value`) VALUES
  ('IMAGE_PATH', 'images'),
  ('COMPANY_LOGO_DIR', 'images/logo'),
  ('MACHINE_ICON_DIR', 'images/machines'),
  ('EXERCISE_ICON_DIR', 'images/exercises'),
  ('CARDIO_TEST_ICON_DIR', 'images/cardiotests'),
  ('LOG_FILE_PATH', '/var/lib/lorrazo/log');

-- keys are TrainingDefaultEnum member names.
INSERT INTO `trainingdefault` (`Name`, `DefaultVal`) VALUES
  ('STRENGTH_TRAIN_BASE', 1),
  ('STRENGTH_TARGET_PERC', 70),
  ('STRENGTH_REPS', 12),
  ('STRENGTH_TIME', 60),
  ('STRENGTH_SERIES', 3),
  ('STRENGTH_PAUSE', 60),
  ('HR_TRAIN_BASE', 0),
  ('CARDIO_TIME', 600),
  ('CARDIO_STEPS', 1),
  ('CARDIO_PAUSE', 0),
  ('BIKE_PERC_MAX_HR', 70),
  ('BIKE_POWER', 100),
  ('BIKE_TORQUE', 20),
  ('BIKE_DIST', 50),
  ('STEP_PERC_MAX_HR', 70),
  ('STEP_LEVEL', 5),
  ('STEP_DIST', 1000),
  ('MOTION_PERC_MAX_HR', 70),
  ('MOTION_SPEED', 500),
  ('MOTION_DIST', 1000),
  ('MOTION_ENERGY', 100),
  ('MILL_PERC_MAX_HR', 70),
  ('MILL_SPEED', 40),
  ('TRAIN_CLIENT_ADJUST', 1);

-- Name holds an Enums.QuantityID member name.
INSERT INTO `user_settingmotionoptions` (`Name`, `InTest`, `InTraining`) VALUES
  ('HR_BPM', 1, 1),
  ('V_KMH', 1, 1),
  ('TIME_S', 1, 1),
  ('WORK_KCAL', 1, 1),
  ('MET', 1, 1),
  ('DIST_M', 1, 1),
  ('VO2_KG', 1, 1),
  ('ANGLE_PERC', 1, 1),
  ('HR_MIN', 1, 1),
  ('HR_MAX', 1, 1),
  ('HR_AVG', 1, 1),
  ('POWER_W', 1, 1),
  ('NORM_PERC', 1, 1),
  ('FIT_INDEX', 1, 1),
  ('PF_TIME_S', 1, 1),
  ('PF_DIST_M', 1, 1);

-- language tables: only English is filled, with the names of the main tables.
INSERT INTO `en_machine` (`MachineID`, `Name`) VALUES
  (1, 'Leg Press'),
  (2, 'Chest Press'),
  (26, 'Mill'),
  (50, 'Motion'),
  (100, 'Bike'),
  (130, 'Stepper');

INSERT INTO `en_exercise` (`ExerciseID`, `Name`) VALUES
  (1, 'Leg Press'),
  (2, 'Chest Press'),
  (70, 'Mill heart rate'),
  (71, 'Mill speed'),
  (80, 'Motion heart rate'),
  (81, 'Motion speed'),
  (82, 'Motion distance'),
  (83, 'Motion work'),
  (336, 'Bike power'),
  (337, 'Bike torque'),
  (338, 'Bike heart rate'),
  (384, 'Stepper level'),
  (385, 'Stepper heart rate');

INSERT INTO `en_cardiotest` (`ExerciseID`, `Name`) VALUES
  (65, 'Cycle Conconi test'),
  (66, 'Cycle VO2 test'),
  (67, 'Cycle PWC test'),
  (70, 'Mill Conconi test'),
  (71, 'Mill UKK test'),
  (85, 'Motion Conconi test'),
  (86, 'Motion UKK test'),
  (87, 'Motion Cooper test'),
  (88, 'Motion 6 minute walk test'),
  (89, 'Motion claudication test'),
  (256, 'Bike VO2 test'),
  (257, 'Bike CP3 test'),
  (258, 'Bike CB12 test'),
  (307, 'Bike steep ramp test');

INSERT INTO `en_templatetest` (`Code`, `Name`) VALUES
  ('TT_INTAKE', 'Intake test'),
  ('TT_CARDIO', 'Cardio test');

INSERT INTO `en_extratest` (`ExtraTestID`, `Name`) VALUES
  (1, 'Weight'),
  (2, 'Body Mass Index'),
  (3, 'Body Fat percentage'),
  (4, 'VO2 max'),
  (5, 'Blood pressure upper (Systolic)'),
  (6, 'Blood pressure lower (Diastolic)'),
  (7, 'Cholesterol'),
  (8, 'Flexibility (sit and reach)'),
  (9, 'Jumping power'),
  (10, 'Peak Expiratory Flow'),
  (11, 'Oxygen Saturation'),
  (12, 'Grip strength');

INSERT INTO `en_quantity` (`QuantityID`, `Name`, `Unit`) VALUES
  ('NONE', 'None', '-'),
  ('F_KG', 'Force', 'kg'),
  ('HR_BPM', 'Heart rate', 'bpm'),
  ('V_KMH', 'Speed', 'km/h'),
  ('V_RPM', 'Speed', 'rpm'),
  ('V_MPM', 'Speed', 'm/min'),
  ('V_STEPPM', 'Speed', 'steps/min'),
  ('POWER_W', 'Power', 'W'),
  ('POWER_MAX_W', 'Maximum power', 'W'),
  ('TORQUE_NM', 'Torque', 'Nm'),
  ('LEVEL', 'Level', '-'),
  ('DIST_KM', 'Distance', 'km'),
  ('ENERGY_KCAL', 'Energy', 'kcal'),
  ('ENERGY_KJ', 'Energy', 'kJ'),
  ('TIME_S', 'Time', 's'),
  ('REPS', 'Repetitions', '-'),
  ('DIST_M', 'Distance', 'm'),
  ('VO2_KG', 'VO2', 'ml/kg/min'),
  ('VO2_LMIN', 'VO2', 'l/min'),
  ('WORK_KCAL', 'Work', 'kcal'),
  ('WORK_KJ', 'Work', 'kJ'),
  ('PACE_MIN_KM', 'Pace', 'min/km'),
  ('GAIT_M_S', 'Gait speed', 'm/s'),
  ('ONE_MIN_AVG', 'One minute average speed', 'km/h'),
  ('MET', 'Metabolic equivalent', 'MET'),
  ('FIT_INDEX', 'Fitness index', '-'),
  ('HR_MIN', 'Minimum heart rate', 'bpm'),
  ('HR_MAX', 'Maximum heart rate', 'bpm'),
  ('HR_AVG', 'Average heart rate', 'bpm'),
  ('V_AVG_KMH', 'Average speed', 'km/h'),
  ('HR_VO2', 'Heart rate at VO2', 'bpm'),
  ('HR_MAX_PERC', 'Heart rate', '% HRmax'),
  ('NORM_PERC', 'Norm', '%'),
  ('ANGLE_PERC', 'Angle', '%'),
  ('ONE_RM', 'One repetition maximum', 'kg'),
  ('CON_HR_BPM', 'Conconi deflection heart rate', 'bpm'),
  ('CON_V_KMH', 'Conconi deflection speed', 'km/h'),
  ('PF_DIST_M', 'Pain free distance', 'm'),
  ('PF_TIME_S', 'Pain free time', 's'),
  ('BASIC_FIT_PERC', 'Basic fitness', '%'),
  ('ONE_RM_PERC', 'Load', '% 1RM');
