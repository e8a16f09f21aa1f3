/*
 * Holds the name of the database settings configuration section.
 */
namespace LorraZo.Controller.AppConfiguration
{
    public class ConfigConstants
    {
        public const string DB_SETTINGS_SECTION_NAME = "databaseSettings";
    }
}
