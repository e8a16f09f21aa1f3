/*
 * Lists the individual settings pages, one value each, in blank-line groups of related pages such
 * as the chip-card and database ones.
 */
namespace LorraZo.Main.ViewModel
{
    public enum SettingsLevel3
    {
        PHYSIOS,
        CLINICS,
        INJURIES,
        COMPANY,

        PATIENT_FIELD,

        EQUIP,
        EXERCISE,

        CARDIO_TEST,
        MANUAL_TEST,
       
        TRAIN_DEFAULTS,
        DISPLAY_RESULT,
        FORMULA,

        LANG,
        DATE_TIME,
        UNITS,
        FILE_LOCATION,

        CC_READERS,
        CC_CONTENT,
        CC_FORMAT,
        CC_DIAGNOSE,

        DB_AUTO_BACKUP,
        DB_LOCATION,
        DB_INFO,
        DB_BACKUP,
        DB_RESTORE,
        DB_DIAGNOSE,

        /// <summary>
        /// Values are implicit, so inserting a member earlier renumbers all later ones.
        /// </summary>
        IMPORT_PATIENTS
    }
}
