/*
 * Keeps the language choice in the SQLite Language table, reached through the platform's ISQLite
 * connection and created if it is absent. Callers read it with their own SQL, add a row, or empty
 * the table.
 */
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;

namespace CrimeFreeLandaria
{
    public class Language_DataBase
    {
        readonly SQLiteConnection connection;

        public Language_DataBase()
        {
            connection = DependencyService.Get<ISQLite>().GetConnection();
            connection.CreateTable<Language>();
        }

        public IEnumerable<Language> GetLanguage(string sql)
        {
            return connection.Query<Language>(sql);
        }

        public void AddLanguage(Language language)
        {
            connection.Insert(language);
        }

        // Removes every row: English is kept as no row at all.
        public void DeleteLanguage()
        {
            connection.DeleteAll<Language>();
        }
    }
}
