/*
 * Contract that returns an SQLite connection; implementers decide how it is created.
 */
namespace Logistics
{
    using Logistics.Model;
    using SQLite;
    public interface SQLiteInterface
    {
        SQLiteConnection GetConnection();
    }
}
