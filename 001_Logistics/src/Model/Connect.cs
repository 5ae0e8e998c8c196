/*
 * Each call builds a new SQLiteAsyncConnection on App.DatabasePath; this class keeps no instance.
 */
using SQLite;
using System.ComponentModel.DataAnnotations;

namespace Logistics.Model
{
    public static class Connect
    {
        public static SQLiteAsyncConnection Connection()
        {
            return new SQLiteAsyncConnection(App.DatabasePath);
        }
    }
}
