/*
 * Keeps complaint rows in SQLite through the platform's ISQLite connection. The table is created
 * if it is absent, rows are inserted one at a time, and reads run whatever SQL the caller passes.
 */
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;

namespace CrimeFreeLandaria
{
    public class Database_ComplaintData
    {
        readonly SQLiteConnection connection;

        public Database_ComplaintData()
        {
            connection = DependencyService.Get<ISQLite>().GetConnection();
            connection.CreateTable<ComplaintData>();
        }

        public IEnumerable<ComplaintData> GetComplaintData(string sql)
        {
            return connection.Query<ComplaintData>(sql);
        }

        public void AddComplaintData(ComplaintData complaintData)
        {
            connection.Insert(complaintData);
        }
    }
}
