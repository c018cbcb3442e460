using System.IO;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CRMSystem.Tests
{
    // A new stand-in database for each test, made from the shipped schema by the program itself.
    static class Db
    {
        static string file;

        public static void Fresh(string sql)
        {
            file = Path.GetTempFileName();
            File.Delete(file);
            AddHuiYuan.connstr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + file;
            new huiyuan.GetDengJi().getDengJiList();
            Query(sql);
        }

        public static object Query(string sql)
        {
            using (var con = new SqliteConnection("Data Source=" + file))
            {
                con.Open();
                return new SqliteCommand(sql, con).ExecuteScalar();
            }
        }
    }
}
