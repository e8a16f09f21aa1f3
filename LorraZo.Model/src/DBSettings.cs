/*
 * Carries the server, port, login and database name needed to open a database connection, with the
 * port kept as text.
 */
namespace LorraZo.Model
{
    public class DBSettings
    {
        public string Server { get; set; }
        public string Port { get; set; }

        public string Username { get; set; }
        public string Password { get; set; }

        public string Database { get; set; }
    }
}
