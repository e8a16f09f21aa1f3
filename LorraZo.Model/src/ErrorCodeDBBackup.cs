/*
 * Outcomes of a database backup; NONE is 0, the enum's default value.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// DB backup error codes.
  /// </summary>
  public enum ErrorCodeDBBackup
  {
    NONE = 0,
    NO_MYSQL_DUMP_EXE,
    NO_DB_BACKUP_DIR,
    FAIL_BACKUP_DB,
  }
}
