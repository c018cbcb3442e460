using System;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CRMSystem.Tests
{
    // A new stand-in database for each test at the program's default place, the tests' folder,
    // made from the shipped schema by the program itself.
    static class Db
    {
        static readonly string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dcrmdf.accdb");

        public static void Fresh(string sql)
        {
            File.Delete(file);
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
