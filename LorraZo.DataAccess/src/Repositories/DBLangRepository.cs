/*
 * Keeps localized text in step between the main Machine, Exercise, CardioTest, ExtraTest, Quantity
 * and TemplateTest tables and their per-language tables, all reached through one shared
 * BelroNorEntities context. Each method uses a switch on LanguageEnum to choose the language DbSet
 * and loads every row of it. It pairs each row with its main-table row by ID, or by Code for
 * template tests, then copies Name (and Unit for quantities) in one direction. Backup methods copy
 * main to language, and MoveLangTableTo methods copy language to main. No method calls
 * SaveChanges, so edits stay tracked in the context until it is saved. To switch language, run the
 * Backup for the current language before the Move for the new one, or main-table edits not yet
 * backed up are overwritten.
 */
namespace LorraZo.DataAccess.Repositories {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using LorraZo.DataAccess.Interfaces;
    using LorraZo.DataAccess.Model;
    using LorraZo.Model;
    using System.Data.Entity;
    using static LorraZo.Controller.Logger;
    using System.Data;
    using System.Data.Entity.Core;

    /// <summary>
    /// Do the physical data access to the language-specific fields
    /// </summary>
    public class DBLangRepository : IDBLangRepository {
        #region Members
        /// <summary>
        /// The var that holds the db context
        /// </summary>
        private readonly BelroNorEntities context;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the DBLangRepository class.
        /// </summary>
        /// <param name="context">arg for representing the database context</param>
        public DBLangRepository(BelroNorEntities context) {
            // Every method reads and writes through this one context, so entities loaded or
            // changed by one call stay tracked for the next, and later Find calls can return them
            // without a new query. There is no null check here; a null context shows up later as a
            // NullReferenceException inside a method's try block, which is logged and returned as
            // false.
            this.context = context;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Makes a backup of the English or Dutch or French or German or Chinese or Russian Column to the "[xx]_Machine" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool BackupMachineToLangTable(LanguageEnum lang) {
            // Any failure is caught below, whether it happens while loading the table or during a
            // Find partway through the loop. Rows updated before the failure keep their new names
            // in the context, so false does not mean that nothing changed.
            try {
                // The list starts empty rather than null. If lang is none of the six handled
                // values, no case matches, the loop runs zero times and the method returns true
                // without changing anything.
                List<ILangMachine> machList = new List<ILangMachine>();

                // Each language has its own DbSet whose rows share the ILangMachine interface, so
                // the switch only picks the source and everything after it is the same for all
                // languages. ToList runs the query at once and pulls every row of that table into
                // memory; the typed ToList call relies on IEnumerable covariance to treat the
                // concrete row type as ILangMachine.
                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        machList = this.context.en_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.DUTCH:
                        machList = this.context.nl_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.FRENCH:
                        machList = this.context.fr_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.GERMAN:
                        machList = this.context.de_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.CHINESE:
                        machList = this.context.zh_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        machList = this.context.ru_Machines.ToList<ILangMachine>();
                        break;
                }

                foreach (ILangMachine locMachine in machList) {
                    // Find matches on the primary key and first checks entities the context
                    // already tracks. It goes to the database only when the row is not loaded yet,
                    // so a language table with n rows can cost up to n extra queries. An ID with
                    // no main-table row gives null.
                    Machine machRow = this.context.Machines.Find(locMachine.MachineID);
                    // Language rows with no matching main row are skipped silently and keep their
                    // old name. Main rows that have no language row are never visited.
                    if (machRow != null) {
                        // The copy runs from the main table to the language table. For example, if
                        // Machine 7 is named "Leg press" and the Dutch row for MachineID 7 holds
                        // "Beenpers", the Dutch row holds "Leg press" after this line. The change
                        // only marks the tracked language entity as modified.
                        locMachine.Name = machRow.Name;
                    }//if machRow
                }

                // True only means no exception occurred. It is also returned when the list was
                // empty or no row found a match.
                return true;

            } catch (EntityException e) {
                // EntityException is caught apart from other exceptions, but both handlers log and
                // return false, so callers cannot tell the two cases apart from the result.
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        /// <summary>
        /// Makes a backup of the English or Dutch or French or German or Chinese or Russian Column to the "[xx]_Exercise" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool BackupExerciseToLangTable(LanguageEnum lang) {
            try {
                List<ILangExercise> exList = new List<ILangExercise>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        exList = this.context.en_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.DUTCH:
                        exList = this.context.nl_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.FRENCH:
                        exList = this.context.fr_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.GERMAN:
                        exList = this.context.de_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.CHINESE:
                        exList = this.context.zh_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        exList = this.context.ru_Exercises.ToList<ILangExercise>();
                        break;
                }

                // This is the same pass as for machines, keyed on ExerciseID against the exercises
                // set. Only Name is taken from the main row.
                foreach (ILangExercise locExercise in exList) {
                    Exercise exRow = this.context.exercises.Find(locExercise.ExerciseID);
                    if (exRow != null) {
                        locExercise.Name = exRow.Name;
                    }
                }

                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        /// <summary>
        /// Makes a backup of the English or Dutch or French or German or Chinese or Russian Column to the "[xx]_CardioTest" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool BackupCardioTestToLangTable(LanguageEnum lang) {
            try {
                List<ILangCardioTest> testList = new List<ILangCardioTest>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        testList = this.context.en_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.DUTCH:
                        testList = this.context.nl_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.FRENCH:
                        testList = this.context.fr_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.GERMAN:
                        testList = this.context.de_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.CHINESE:
                        testList = this.context.zh_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        testList = this.context.ru_CardioTests.ToList<ILangCardioTest>();
                        break;
                }

                foreach (ILangCardioTest locTest in testList) {
                    // The key passed to Find is the value the language row holds in ExerciseID,
                    // looked up as the primary key of CardioTests. A value with no CardioTest of
                    // that key leaves the language row unchanged.
                    CardioTest testRow = this.context.CardioTests.Find(locTest.ExerciseID);
                    if (testRow != null) {
                        locTest.Name = testRow.Name;
                    }
                }

                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }

        }

        /// <summary>
        /// Makes a backup of the English or Dutch or French or German or Chinese or Russian Column to the "[xx]_ExtraTest" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool BackupExtraTestToLangTable(LanguageEnum lang) {
            try {
                List<ILangExtraTest> exList = new List<ILangExtraTest>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        exList = this.context.en_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.DUTCH:
                        exList = this.context.nl_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.FRENCH:
                        exList = this.context.fr_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.GERMAN:
                        exList = this.context.de_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.CHINESE:
                        exList = this.context.zh_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        exList = this.context.ru_ExtraTests.ToList<ILangExtraTest>();
                        break;
                }

                foreach (ILangExtraTest locTest in exList) {
                    // Rows are paired on ExtraTestID, and as in the other passes, unmatched
                    // language rows are left as they are.
                    ExtraTest exRow = this.context.ExtraTests.Find(locTest.ExtraTestID);
                    if (exRow != null) {
                        locTest.Name = exRow.Name;
                    }
                }

                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        /// <summary>
        /// Makes a backup of the English or Dutch or French or German or Chinese or Russian Column to the "[xx]_Quantity" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool BackupQuantityToLangTable(LanguageEnum lang) {
            try {
                List<ILangQuantity> exList = new List<ILangQuantity>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        exList = this.context.en_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.DUTCH:
                        exList = this.context.nl_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.FRENCH:
                        exList = this.context.fr_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.GERMAN:
                        exList = this.context.de_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.CHINESE:
                        exList = this.context.zh_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        exList = this.context.ru_Quantities.ToList<ILangQuantity>();
                        break;
                }

                foreach (ILangQuantity locQuantity in exList) {
                    Quantity exRow = this.context.Quantities.Find(locQuantity.QuantityID);
                    if (exRow != null) {
                        // Quantities are the only type with a second localized field, so Name and
                        // Unit are both overwritten. For example, a main row with Name "Weight"
                        // and Unit "kg" replaces both fields of the matching language row, even if
                        // only one of them differs.
                        locQuantity.Name = exRow.Name;
                        locQuantity.Unit = exRow.Unit;
                    }
                }

                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        /// <summary>
        /// Makes a backup of the English or Dutch or French or German or Chinese or Russian Column to the "[xx]_TemplateTest" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool BackupTemplateTestToLangTable(LanguageEnum lang) {
            // Unlike the other five Backup methods, this one pairs rows by Code rather than by
            // primary key.
            try {
                List<ILangTemplateTest> exList = new List<ILangTemplateTest>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        exList = this.context.en_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.DUTCH:
                        exList = this.context.nl_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.FRENCH:
                        exList = this.context.fr_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.GERMAN:
                        exList = this.context.de_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.CHINESE:
                        exList = this.context.zh_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        exList = this.context.ru_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                }

                // The lambda captures each language row's Code, and it becomes the SQL filter for
                // that row's own query.
                foreach (ILangTemplateTest langRow in exList) {
                    // FirstOrDefault always sends a query to the database and does not check
                    // tracked entities first, so it cannot see template tests added to the context
                    // but not yet saved. If several TemplateTests share one Code, only the first
                    // row the query returns is updated, and no order is given.
                    TemplateTest exRow = this.context.TemplateTests.FirstOrDefault(t => t.Code == langRow.Code);
                    if (exRow != null) {
                        langRow.Name = exRow.Name;
                    }
                }

                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        /// <summary>
        /// Moves the value of the English or Dutch or French or German or Chinese or Russian Column to the "Machine" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool MoveLangTableToMachine(LanguageEnum lang) {
            try {
                List<ILangMachine> machList = new List<ILangMachine>();

                // Rows are selected and loaded exactly as in BackupMachineToLangTable; only the
                // direction of the copy in the loop differs.
                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        machList = this.context.en_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.DUTCH:
                        machList = this.context.nl_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.FRENCH:
                        machList = this.context.fr_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.GERMAN:
                        machList = this.context.de_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.CHINESE:
                        machList = this.context.zh_Machines.ToList<ILangMachine>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        machList = this.context.ru_Machines.ToList<ILangMachine>();
                        break;
                }

                foreach (ILangMachine locMachine in machList) {
                    Machine machRow = this.context.Machines.Find(locMachine.MachineID);
                    if (machRow != null) {
                        // Here the language row wins. With the Dutch row for MachineID 7 holding
                        // "Beenpers", Machine 7 becomes "Beenpers", and its previous name is lost
                        // unless BackupMachineToLangTable ran earlier for the language that name
                        // belonged to.
                        machRow.Name = locMachine.Name;
                    }
                }

                // The new names exist only in the tracked Machine entities until the context is
                // saved. They are already visible to any later Find or read through the same
                // context, including a Backup call made right after.
                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        /// <summary>
        /// Moves the value of the English or Dutch or French or German or Chinese or Russian Column to the "Exercise" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool MoveLangTableToExercise(LanguageEnum lang) {
            try {
                List<ILangExercise> exList = new List<ILangExercise>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        exList = this.context.en_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.DUTCH:
                        exList = this.context.nl_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.FRENCH:
                        exList = this.context.fr_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.GERMAN:
                        exList = this.context.de_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.CHINESE:
                        exList = this.context.zh_Exercises.ToList<ILangExercise>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        exList = this.context.ru_Exercises.ToList<ILangExercise>();
                        break;
                }

                foreach (ILangExercise locExercise in exList) {
                    Exercise exRow = this.context.exercises.Find(locExercise.ExerciseID);
                    if (exRow != null) {
                        // The exercise name is overwritten with whatever the language row holds,
                        // null included, because the copied text is not checked.
                        exRow.Name = locExercise.Name;
                    }
                }

                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        /// <summary>
        /// Moves the value of the English or Dutch or French or German or Chinese or Russian Column to the "CardioTest" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool MoveLangTableToCardioTest(LanguageEnum lang) {
            try {
                List<ILangCardioTest> testList = new List<ILangCardioTest>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        testList = this.context.en_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.DUTCH:
                        testList = this.context.nl_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.FRENCH:
                        testList = this.context.fr_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.GERMAN:
                        testList = this.context.de_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.CHINESE:
                        testList = this.context.zh_CardioTests.ToList<ILangCardioTest>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        testList = this.context.ru_CardioTests.ToList<ILangCardioTest>();
                        break;
                }

                foreach (ILangCardioTest locTest in testList) {
                    // As in the cardio backup, the language row's ExerciseID is the key used to
                    // find the CardioTest.
                    CardioTest testRow = this.context.CardioTests.Find(locTest.ExerciseID);
                    if (testRow != null) {
                        testRow.Name = locTest.Name;
                    }
                }

                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }

        }

        /// <summary>
        /// Moves the value of the English or Dutch or French or German or Chinese or Russian Column to the "ExtraTest" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool MoveLangTableToExtraTest(LanguageEnum lang) {
            try {
                List<ILangExtraTest> testList = new List<ILangExtraTest>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        testList = this.context.en_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.DUTCH:
                        testList = this.context.nl_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.FRENCH:
                        testList = this.context.fr_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.GERMAN:
                        testList = this.context.de_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.CHINESE:
                        testList = this.context.zh_ExtraTests.ToList<ILangExtraTest>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        testList = this.context.ru_ExtraTests.ToList<ILangExtraTest>();
                        break;
                }

                foreach (ILangExtraTest locTest in testList) {
                    ExtraTest exRow = this.context.ExtraTests.Find(locTest.ExtraTestID);
                    if (exRow != null) {
                        // Only Name is written back; no other ExtraTest column is read from the
                        // language table.
                        exRow.Name = locTest.Name;
                    }
                }

                return true;

            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {

                ErrorLogFile.LogException(c);
                return false;
            }

        }

        /// <summary>
        /// Moves the value of the English or Dutch or French or German or Chinese or Russian Column to the "Quantity" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool MoveLangTableToQuantity(LanguageEnum lang) {
            try {
                List<ILangQuantity> quanList = new List<ILangQuantity>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        quanList = this.context.en_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.DUTCH:
                        quanList = this.context.nl_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.FRENCH:
                        quanList = this.context.fr_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.GERMAN:
                        quanList = this.context.de_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.CHINESE:
                        quanList = this.context.zh_Quantities.ToList<ILangQuantity>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        quanList = this.context.ru_Quantities.ToList<ILangQuantity>();
                        break;
                }

                foreach (ILangQuantity locQuantity in quanList) {
                    Quantity exRow = this.context.Quantities.Find(locQuantity.QuantityID);
                    if (exRow != null) {
                        // Name and Unit are written together, mirroring BackupQuantityToLangTable.
                        // A Backup followed by a Move of the same language, with no edits in
                        // between, leaves both fields of a quantity as they were.
                        exRow.Name = locQuantity.Name;
                        exRow.Unit = locQuantity.Unit;
                    }
                }

                return true;
            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        /// <summary>
        /// Moves the value of the English or Dutch or French or German or Chinese or Russian Column to the "TemplateTest" table 
        /// </summary>
        /// <param name="lang">The language for which we want to backup the data</param>
        /// <returns>true/false</returns>
        public bool MoveLangTableToTemplateTest(LanguageEnum lang) {
            try {
                List<ILangTemplateTest> testList = new List<ILangTemplateTest>();

                switch (lang) {
                    case LanguageEnum.ENGLISH:
                        testList = this.context.en_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.DUTCH:
                        testList = this.context.nl_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.FRENCH:
                        testList = this.context.fr_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.GERMAN:
                        testList = this.context.de_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.CHINESE:
                        testList = this.context.zh_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                    case LanguageEnum.RUSSIAN:
                        testList = this.context.ru_TemplateTests.ToList<ILangTemplateTest>();
                        break;
                }

                foreach (ILangTemplateTest langRow in testList) {
                    // Pairing by Code costs one query per language row. If a Code is not unique in
                    // TemplateTests, only one of the rows sharing it gets the name, and the others
                    // keep the text of the previous language.
                    TemplateTest exRow = this.context.TemplateTests.FirstOrDefault(t => t.Code == langRow.Code);
                    if (exRow != null) {
                        exRow.Name = langRow.Name;
                    }
                }

                // As in the other Move methods, true is returned whether or not any TemplateTest
                // matched.
                return true;
            } catch (EntityException e) {
                ErrorLogFile.LogException(e);
                return false;
            } catch (Exception c) {
                ErrorLogFile.LogException(c);
                return false;
            }
        }

        #endregion
    }
}
