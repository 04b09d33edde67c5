// Stand-in for Mono.Data.Sqlite: SqliteConnection handed on to Microsoft.Data.Sqlite, taking Mono's "URI=file:PATH" connection string.
namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString)
            : base(connectionString.StartsWith("URI=file:") ? "Data Source=" + connectionString.Substring(9) + ";Pooling=False" : connectionString)
        {
        }
    }
}
