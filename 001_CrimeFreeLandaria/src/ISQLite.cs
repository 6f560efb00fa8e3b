/*
 * Defines a one-method contract whose implementers supply a SQLite connection.
 */
using SQLite;

namespace CrimeFreeLandaria
{
    public interface ISQLite
    {
        SQLite.SQLiteConnection GetConnection();
    }
}
