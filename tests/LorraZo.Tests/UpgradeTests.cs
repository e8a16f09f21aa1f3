/*
 * LorraZo.Upgrade: the machine tables filled from a folder of .DEV files, each with a subfolder
 * of .EXR files named after it, and the quantity and extra test rows it inserts.
 */
using System;
using System.IO;
using System.Linq;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using LorraZo.Upgrade;
using Xunit;
using static LorraZo.Model.Enums;

namespace LorraZo.Tests
{
    [Collection("Database")]
    public class UpgradeTests
    {
        public UpgradeTests()
        {
            WpfStandIn.Install();
            DatabaseTests.Start();
        }

        [Fact]
        public void MachineFilesBecomeMachinesExercisesAndQuantities()
        {
            string folder = Path.Combine(Path.GetTempPath(), "lorrazo-upgrade-" + Guid.NewGuid().ToString("N"));
            // lines "decimal id:text": DEVICEID 1, DEVICENAME 2, SERIETAB 3 (2 strength, 17 cardio), DESCRIPTION 5;
            // EXRID 101, TRAINTYPE 102, EXRDESCR 103, EXRNAME 104, RANGE 105, DEFAULT 106, DEFAULT1RM 107,
            // PRECISION 110, DEFAULTREPS 114, DEFAULTTIME 115, REPS_TIME 116
            Write(folder, "ROW.DEV", "1:41", "2:ROW", "3:2", "5:Seated row");
            Write(folder, @"ROW\NARROW.EXR", "101:4101", "104:ROWN", "103:Row narrow", "105:5 150 5", "106:20", "107:40", "114:12", "116:0");
            Write(folder, @"ROW\TIMED.EXR", "101:4102", "104:ROWT", "103:Row timed", "105:5 150 5", "106:15", "115:45", "116:1");
            Write(folder, "ERGO.DEV", "1:42", "2:ERGO", "3:17", "5:Ergometer");
            Write(folder, @"ERGO\POWER.EXR", "101:4201", "102:34", "104:P", "103:Ergometer power", "105:10 400 5", "106:80");
            Write(folder, "NEW.DEV", "1:16001", "2:NEW", "3:2", "5:Newer machine");   // ids from 16000 are left out
            Write(folder, @"NEW\A.EXR", "101:16002");
            Write(folder, "LONG.DEV", "1:43", "2:A SHORT NAME TOO LONG TO STORE", "3:2", "5:Refused machine");   // not stored, nor its exercises
            Write(folder, @"LONG\A.EXR", "101:4301", "104:L", "103:Long", "105:5 150 5", "106:20", "116:0");

            // FileAccessor takes file names after the last backslash, so the folder ends with one.
            FileToDatabase.CreateMachineDatabaseFromFile(folder + "\\", "Machines");
            Directory.Delete(folder, true);

            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(new[] { "41 ROW Seated row 1", "42 ERGO Ergometer 2" },
                             uow.Machines.GetAll().Where(m => m.MachineID == 41 || m.MachineID == 42 || m.MachineID >= 16000).OrderBy(m => m.MachineID)
                                .Select(m => m.MachineID + " " + m.ShortName + " " + m.Name + " " + m.CategoryID));
                Assert.Equal(new[] { "4101 41 ROWN F_KG REPS 20 12 40", "4102 41 ROWT F_KG TIME_S 15 45 0", "4201 42 P POWER_W TIME_S 80 0 0" },
                             uow.Exercises.GetAll().Where(e => e.ExerciseID > 4000).OrderBy(e => e.ExerciseID)
                                .Select(e => string.Join(" ", e.ExerciseID, e.MachineID, e.ShortName, e.QuantityPrimary, e.QuantitySecondary,
                                                         e.DefQuanPrimary, e.DefQuanSecondary, e.DefaultTestResult)));
                Assert.Equal(new[] { "41 F_KG 5 150 5", "42 POWER_W 10 400 5" },
                             uow.MachineQuantities.GetAll().Where(q => q.MachineID == 41 || q.MachineID == 42).OrderBy(q => q.MachineID)
                                .Select(q => string.Join(" ", q.MachineID, q.QuantityID, q.MinVal, q.MaxVal, q.Step)));
            }

            // The settings screen's equipment sheet lists the imported machines, with no icon.
            using (SettingsViewModel screen = new SettingsViewModel())
            {
                screen.OnLevel3SheetSelected(SettingsLevel3.EQUIP);
                ManageEquipVM equip = (ManageEquipVM)screen.CurrentSheet;
                Assert.Equal("ROW ", equip.MachinesStrength.Where(m => m.MachineID == 41).Select(m => m.ShortName + " " + m.IconName).Single());
                Assert.Equal("ERGO ", equip.MachinesCardio.Where(m => m.MachineID == 42).Select(m => m.ShortName + " " + m.IconName).Single());
            }
        }

        [Fact]
        public void QuantitiesAreInsertedOnceAndExtraTestsAdded()
        {
            // The README's example on an installed database: every quantity already stands, so
            // each insert fails (caught by design) and the extra tests are saved after those failures.
            int extraTests, grips;
            using (UnitOfWork uow = new UnitOfWork())
            {
                extraTests = uow.ExtraTests.GetAll().Count();
                grips = uow.ExtraTests.GetAll().Count(t => t.Name == "Grip strength" && t.Unit == "kg");
            }

            FileToDatabase.InsertQuantities();
            FileToDatabase.InsertExtraTests();

            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal("Level Lev -", uow.Quantities.GetAll().Where(q => q.QuantityID == "LEVEL").Select(q => q.Name + " " + q.Symbol + " " + q.Unit).Single());
                Assert.Single(uow.Quantities.GetAll(), q => q.QuantityID == "F_KG");   // the existing rows stay as they are
                Assert.Equal(extraTests + 12, uow.ExtraTests.GetAll().Count());
                Assert.Equal(grips + 1, uow.ExtraTests.GetAll().Count(t => t.Name == "Grip strength" && t.Unit == "kg"));
            }
        }

        private static void Write(string folder, string file, params string[] lines)
        {
            string path = Path.Combine(folder, file.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
        }
    }
}
