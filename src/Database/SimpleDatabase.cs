/*
 * Runs one SQL statement per call on a new MySQL connection and returns an integer result.
 * Placeholders {n}, '{n}' or "{n}" in the text become named parameters bound to the matching
 * argument.
 */
using MySql.Data.MySqlClient;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace OblaVik.Database
{
    public class SimpleDatabase
    {
        /// <summary>
        /// On a static method this locks on the type, so only one Execute call runs at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static int Execute(string query, params object[] parameters)
        {
            using (var con = new MySqlConnection(DatabaseConnection.conString))
            {
                int id = 0;
                try
                {
                    if (con.State == System.Data.ConnectionState.Closed)
                        con.Open();

                    var cmd = BuildCommand(query, parameters, con);

                    // Statements containing INSERT, DELETE or UPDATE, in any case, return the
                    // affected row count.
                    if (Regex.IsMatch(query, "INSERT|DELETE|UPDATE", RegexOptions.IgnoreCase))
                    {
                        id = cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        var sdr = cmd.ExecuteReader();
                        while (sdr.Read())
                        {
                            // Each row overwrites id, so the result is the first column of the
                            // last row, or 0 when no row returns.
                            id = sdr.GetInt32(0);
                        }
                        sdr.Close();
                    }
                }
                finally
                {
                    con.Close();
                }

                return id;
            }
        }

        private static MySqlCommand BuildCommand(string query, object[] parameters, MySqlConnection con)
        {
            // Surrounding quotes go with the placeholder, so "WHERE a='{1}'" becomes "WHERE a=@p1"
            // and the value is bound, not pasted in.
            var text = Regex.Replace(query, @"'\{(\d+)\}'|""\{(\d+)\}""|\{(\d+)\}",
                m => "@p" + (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value));
            var cmd = new MySqlCommand(text, con);
            var values = parameters ?? new object[0];
            for (int i = 0; i < values.Length; i++)
            {
                // A null argument binds as DBNull, giving SQL NULL.
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return cmd;
        }
    }
}
