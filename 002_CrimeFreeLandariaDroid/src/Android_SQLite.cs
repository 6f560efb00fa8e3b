/*
 * Registers with the Xamarin.Forms dependency service an Android ISQLite that opens a SQLite
 * database file in the app's personal folder.
 */
using System;
using System.IO;
using SQLite;

[assembly: Xamarin.Forms.Dependency(typeof(CrimeFreeLandaria.Droid.Android_SQLite))]

namespace CrimeFreeLandaria.Droid
{
    public class Android_SQLite : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var sqliteFilename = "CrimeFreelandaria.sqlite";
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var path = Path.Combine(documentsPath, sqliteFilename);
            // Each call returns a new connection to the same file, and DateTime values are stored
            // as tick counts.
            return new SQLiteConnection(path, storeDateTimeAsTicks: true);
        }
    }
}
