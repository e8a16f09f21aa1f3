#!/usr/bin/env bash
# Stand-in for the Windows installer of LorraZo (not the real installer): on this machine it does
# what the installer would do there, pointing everything at this machine.
#  - creates the lorrazo database from the schema script, the account of the settings file and the
#    application account that MySqlHelpers names (user and password copied as written there);
#  - writes the database settings file that ConfigMgr reads (ENT_CONSTANTS.DB_CONFIG_FULL_PATH,
#    "\ObnoVex\LorraZo\LorraZo.exe.DBconfig", which is /ObnoVex/LorraZo/... with MONO_IOMAP=all);
#  - writes the registry values (Mono keeps HKEY_LOCAL_MACHINE under /etc/mono/registry): DBVersion,
#    ProductDataDir and the MySQL server keys (DumpFile = Debian's mysqldump, IniFile = an ini file
#    holding the running server's port, ...).
# Run it as root with MariaDB started; it may be run again.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
root="$(cd "$here/../.." && pwd)"
db_user=lorrazo
db_password=lorrazo
app_user=lorrazouser
app_password='<DB_PASSWORD>'
db_version=$(sed -n "s/.*('VERSION', *'\([^']*\)').*/\1/p" "$root/LorraZo.DataAccess/Database/lorrazo.sql" | head -n 1)
data_dir=/var/lib/lorrazo

mysql -uroot -e "DROP DATABASE IF EXISTS lorrazo"
mysql -uroot < "$root/LorraZo.DataAccess/Database/lorrazo.sql"
mysql -uroot -e "CREATE USER IF NOT EXISTS '$db_user'@'localhost' IDENTIFIED BY '$db_password';
                 CREATE USER IF NOT EXISTS '$db_user'@'127.0.0.1' IDENTIFIED BY '$db_password';
                 GRANT ALL PRIVILEGES ON *.* TO '$db_user'@'localhost';
                 GRANT ALL PRIVILEGES ON *.* TO '$db_user'@'127.0.0.1';
                 CREATE USER IF NOT EXISTS '$app_user'@'localhost' IDENTIFIED BY '$app_password';
                 CREATE USER IF NOT EXISTS '$app_user'@'127.0.0.1' IDENTIFIED BY '$app_password';
                 GRANT ALL PRIVILEGES ON *.* TO '$app_user'@'localhost';
                 GRANT ALL PRIVILEGES ON *.* TO '$app_user'@'127.0.0.1'; FLUSH PRIVILEGES;"

mkdir -p /ObnoVex/LorraZo "$data_dir/Log" "$data_dir/MySQLBackup"
printf '[mysqld]\nport=%s\n' "$(mysql -uroot -N -e 'SELECT @@port')" > "$data_dir/my.ini"
cat > /ObnoVex/LorraZo/LorraZo.exe.DBconfig <<XML
<?xml version="1.0" encoding="utf-8"?>
<configuration>
  <configSections>
    <section name="databaseSettings" type="LorraZo.Controller.AppConfiguration.DatabaseConfigSection, LorraZo.Controller" />
  </configSections>
  <databaseSettings>
    <mysqlDatabase server="127.0.0.1" port="3306" username="$db_user" password="$db_password" database="lorrazo" />
  </databaseSettings>
</configuration>
XML

csharp -e "
var app = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\ObnoVex\\LorraZo\");
app.SetValue(\"InstallDir\", \"/ObnoVex/LorraZo\");
app.SetValue(\"Manufacturer\", \"ObnoVex\");
app.SetValue(\"ProductName\", \"LorraZo\");
app.SetValue(\"ProductVersion\", \"$db_version\");
app.SetValue(\"ProductDataDir\", \"$data_dir\");
app.SetValue(\"DBVersion\", \"$db_version\");
var sql = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\\ObnoVex\\MySQLServer\");
sql.SetValue(\"InstallDir\", \"/usr\");
sql.SetValue(\"DataDir\", \"/var/lib/mysql\");
sql.SetValue(\"MysqldFile\", \"$(command -v mariadbd || command -v mysqld)\");
sql.SetValue(\"DefaultBackupDir\", \"$data_dir/MySQLBackup\");
sql.SetValue(\"DumpFile\", \"$(command -v mysqldump)\");
sql.SetValue(\"IniFile\", \"$data_dir/my.ini\");
sql.SetValue(\"ServiceName\", \"mariadb\");
sql.SetValue(\"Version\", \"10.11\");
"
echo "installer stand-in: database lorrazo $db_version, settings file and registry written"
