using System;
using OblaVik.Database;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace OblaVik.Tests
{
    /// <summary>Points the program's database layer at the test database (tests/run.sh creates it).</summary>
    public static class TestSetup
    {
        public static void UseDatabase()
        {
            string con = Environment.GetEnvironmentVariable("OBLAVIK_CONNECTION");
            if (!string.IsNullOrEmpty(con))
                DatabaseConnection.conString = con;
        }
    }
}
