using System.Linq;
using LorraZo.Model;

namespace LorraZo.DataAccess.Interfaces
{
    /// <summary>
    /// Defines various methods for the language lookup tables.
    /// </summary>
    public interface IDBLangRepository
    {
        /// <summary>
        /// Copies the key and name ofthe machines from the Machine table to the MachineInLanguage table of the specified language.
        /// </summary>
        /// <param name="lang">The new row's data language. If the language specified differs from the language of the Machine table, a new language table is inserted, otherwise the backup fails.</param>
        /// <returns>True, if the backup succeeds, else false.</returns>
        bool BackupMachineToLangTable(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name ofthe exercises from the Exercise table to the ExerciseInLanguage table of the specified language.
        /// </summary>
        /// <param name="lang">The new row's data language. If the language specified differs from the language of the Exercise table, a new language table is inserted, otherwise the backup fails.</param>
        /// <returns>True, if the backup succeeds, else false.</returns>
        bool BackupExerciseToLangTable(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name ofthe cardio tests from the CardioTest table to the CardioTestInLanguage table of the specified language.
        /// </summary>
        /// <param name="lang">The new row's data language. If the language specified differs from the language of the CardioTest table, a new language table is inserted, otherwise the backup fails.</param>
        /// <returns>True, if the backup succeeds, else false.</returns>
        bool BackupCardioTestToLangTable(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name ofthe extra tests from the ExtraTest table to the ExtraTestInLanguage table of the specified language.
        /// </summary>
        /// <param name="lang">The new row's data language. If the language specified differs from the language of the ExtraTest table, a new language table is inserted, otherwise the backup fails.</param>
        /// <returns>True, if the backup succeeds, else false.</returns>
        bool BackupExtraTestToLangTable(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name ofthe quantities from the Quantity table to the QuantityInLanguage table of the specified language.
        /// </summary>
        /// <param name="lang">The new row's data language. If the language specified differs from the language of the Quanity table, a new language table is inserted, otherwise the backup fails.</param>
        /// <returns>True, if the backup succeeds, else false.</returns>
        bool BackupQuantityToLangTable(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name ofthe templatetests from the TemplateTest table to the TemplateTestInLanguage table of the specified language.
        /// </summary>
        /// <param name="lang">The new row's data language. If the language specified differs from the language of the TemplateTest table, a new language table is inserted, otherwise the backup fails.</param>
        /// <returns>True, if the backup succeeds, else false.</returns>
        bool BackupTemplateTestToLangTable(LanguageEnum lang);


        /// <summary>
        /// Copies the key and name of the machines from the selected language table to the Machine table .
        /// </summary>
        /// <param name="lang">The language to be copied to the Machine table. If the language specified differs from the language of the Machine table, data are copied, otherwise, it fails.</param>
        /// <returns>True, if the move succeeds, else false.</returns>
        bool MoveLangTableToMachine(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name of the exercises from the selected language table to the Exercise table .
        /// </summary>
        /// <param name="lang">The language to be copied to the Exercise table. If the language specified differs from the language of the Exercise table, data are copied, otherwise, it fails.</param>
        /// <returns>True, if the move succeeds, else false.</returns>
        bool MoveLangTableToExercise(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name of the cardio tests from the selected language table to the CardioTest table .
        /// </summary>
        /// <param name="lang">The language to be copied to the CardioTest table. If the language specified differs from the language of the CardioTest table, data are copied, otherwise, it fails.</param>
        /// <returns>True, if the move succeeds, else false.</returns>
        bool MoveLangTableToCardioTest(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name of the extra tests from the selected language table to the ExtraTest table .
        /// </summary>
        /// <param name="lang">The language to be copied to the ExtraTest table. If the language specified differs from the language of the ExtraTest table, data are copied, otherwise, it fails.</param>
        /// <returns>True, if the move succeeds, else false.</returns>
        bool MoveLangTableToExtraTest(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name of the quantities from the selected language table to the Quantity table .
        /// </summary>
        /// <param name="lang">The language to be copied to the Quantity table. If the language specified differs from the language of the Quantity table, data are copied, otherwise, it fails.</param>
        /// <returns>True, if the move succeeds, else false.</returns>
        bool MoveLangTableToQuantity(LanguageEnum lang);

        /// <summary>
        /// Copies the key and name of the template test from the selected language table to the TemplateTest table .
        /// </summary>
        /// <param name="lang">The language to be copied to the TemplateTest table. If the language specified differs from the language of the TemplateTest table, data are copied, otherwise, it fails.</param>
        /// <returns>True, if the move succeeds, else false.</returns>
        bool MoveLangTableToTemplateTest(LanguageEnum lang);
    }
}
