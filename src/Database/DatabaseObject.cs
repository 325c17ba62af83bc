/*
 * Maps the rows of a MySQL table to instances of T by reflection. The Table attribute on T gives
 * the table name, and Column attributes on T's properties give column names, data types and the
 * primary key. Reads build new T objects by copying each column into its matching property. Writes
 * go through Properties, which turns an object into a column-to-string map that Update and Create
 * bind as command parameters. Each operation opens and disposes its own connection built from
 * DatabaseConnection.conString, and the only state kept between calls is the cached List.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;

namespace OblaVik.Database
{
    public class DatabaseObject<T> where T : IsDatabaseObject, new()
    {
        /// <summary>
        /// Worked out once per instance at construction; if T has no Table attribute the cast
        /// yields null and reading Name throws, so no DatabaseObject&lt;T&gt; can be created for
        /// such a type.
        /// </summary>
        public string TableName = ((Table)Attribute.GetCustomAttribute(typeof(T), typeof(Table))).Name;

        private List<T> _list;

        public List<T> List
        {
            get
            {
                // The table is loaded on first access only and the same list is returned
                // afterwards. Update, Delete and Create on this instance do not touch it, so it
                // keeps whatever was read first.
                if (_list == null)
                {
                    _list = new List<T>();
                    using (MySqlConnection con = new MySqlConnection(DatabaseConnection.conString))
                    {
                        con.Open();
                        // Ordering by the negated id sorts rows from highest id to lowest.
                        MySqlDataReader rdr = new MySqlCommand("SELECT * FROM " + TableName + " ORDER BY -id", con).ExecuteReader();
                        while (rdr.Read())
                        {
                            T temp = new T();
                            PropertyInfo[] properties = temp.GetType().GetProperties();
                            foreach (var prop in properties)
                            {
                                var attrs = prop.GetCustomAttributes(typeof(Column), true);
                                if (attrs != null)
                                {
                                    // Only an attribute whose exact type is Column counts, so a
                                    // subclass of Column on a property is ignored, as are
                                    // properties without one.
                                    var custom_prop = attrs.Where(attr => attr.GetType() == typeof(Column)).FirstOrDefault();
                                    if (custom_prop != null)
                                    {
                                        var cprop = (Column)custom_prop;
                                        if (cprop.DataType == DataTypes.Boolean)
                                        {
                                            try
                                            {
                                                // The column value is parsed as a short first, with
                                                // int as a fallback, so any non-zero number becomes
                                                // true. A SQL NULL turns into an empty string, which
                                                // fails both parses, and the FormatException reaches
                                                // the caller.
                                                prop.SetValue(temp, short.Parse(rdr[cprop.Name].ToString()) != 0, null);
                                            }
                                            catch
                                            {
                                                prop.SetValue(temp, int.Parse(rdr[cprop.Name].ToString()) != 0, null);
                                            }
                                        }
                                        else
                                        {
                                            // Other columns are assigned as returned by the
                                            // reader, so the property type must accept the
                                            // provider's value type as is.
                                            prop.SetValue(temp, rdr[cprop.Name], null);
                                        }
                                    }
                                }
                            }
                            _list.Add(temp);
                        }
                    }
                }
                return _list;
            }
        }

        public void Update(T obj)
        {
            string sql = "UPDATE " + TableName + " SET ";
            // Properties leaves out the primary key, so the id is never in the SET list and is
            // only used in the WHERE clause.
            Dictionary<string, object> values = Properties(obj);
            foreach (var prop in values)
            {
                sql += prop.Key + "=@" + prop.Key + " , ";
            }
            // Cuts from the space before the last comma, which removes the trailing " , ". For
            // example, "UPDATE t SET a=@a , b=@b , " becomes "UPDATE t SET a=@a , b=@b". With no
            // columns, LastIndexOf returns -1 and Substring throws.
            sql = sql.Substring(0, sql.LastIndexOf(",") - 1);
            sql += " WHERE id=" + obj.ID;
            using (MySqlConnection conn = new MySqlConnection(DatabaseConnection.conString))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                foreach (var prop in values)
                {
                    // Every value is a string produced by Properties, so MySQL receives each
                    // column as text and converts it to the column's type.
                    cmd.Parameters.AddWithValue("@" + prop.Key, prop.Value);
                }
                cmd.ExecuteNonQuery();
            }
        }

        public void Delete(T obj)
        {
            using (MySqlConnection conn = new MySqlConnection(DatabaseConnection.conString))
            {
                conn.Open();
                new MySqlCommand("DELETE  FROM " + TableName + " WHERE id=" + obj.ID, conn).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Builds the column-name-to-text map used for writes. It skips properties without an exact
        /// Column attribute and the primary key column. A null value on a Boolean, Date or other
        /// column throws here, through the cast, .Value or ToString.
        /// </summary>
        public Dictionary<string, object> Properties(T obj)
        {
            Dictionary<string, object> final = new Dictionary<string, object>();
            PropertyInfo[] properties = obj.GetType().GetProperties();
            foreach (var prop in properties)
            {
                var attrs = prop.GetCustomAttributes(typeof(Column), true);
                if (attrs != null)
                {
                    var custom_prop = attrs.Where(attr => attr.GetType() == typeof(Column)).FirstOrDefault();
                    if (custom_prop == null)
                    {
                        continue;
                    }
                    var cprop = (Column)custom_prop;
                    string key = cprop.Name;
                    string value = "";
                    if (cprop.ColumnType == ColumnTypes.PrimaryKey)
                    {
                        continue;
                    }
                    switch (cprop.DataType)
                    {
                        case DataTypes.Boolean:
                            // Booleans are written as "1" or "0", which matches what List reads
                            // back as non-zero or zero.
                            value = (bool)prop.GetValue(obj, null) ? "1" : "0";
                            break;
                        case DataTypes.Date:
                            CultureInfo greek = new CultureInfo("el-GR");
                            var dt = (prop.GetValue(obj, null) as DateTime?).Value;
                            // Formatting and parsing again in the current culture drops fractional
                            // seconds, because the default format has none.
                            dt = DateTime.Parse(dt.ToString());

                            value = dt.ToString("u", greek);
                            // The "u" format ends with a literal 'Z'; removing the last character
                            // leaves "yyyy-MM-dd HH:mm:ss".
                            value = value.Remove(value.Length - 1);
                            break;
                        default:
                            value = prop.GetValue(obj, null).ToString();
                            break;
                    }
                    final.Add(key, value);
                }
            }
            return final;
        }

        public async Task<T> Create(T obj, bool returnObject = true)
        {
            // Date is set before Properties runs so that the timestamp is part of the inserted
            // values.
            obj.Date = DatabaseConnection.GreekDateNow;
            string sql = "INSERT INTO " + TableName + " SET ";
            Dictionary<string, object> values = Properties(obj);

            foreach (var prop in values)
            {
                sql += prop.Key + "=@" + prop.Key + " , ";
            }
            // Same trimming as in Update; the primary key is absent, so the database supplies the
            // id.
            sql = sql.Substring(0, sql.LastIndexOf(",") - 1);

            using (MySqlConnection conn = new MySqlConnection(DatabaseConnection.conString))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                foreach (var prop in values)
                {
                    cmd.Parameters.AddWithValue("@" + prop.Key, prop.Value);
                }
                cmd.ExecuteNonQuery();
                if (returnObject)
                {
                    var db = new DatabaseObject<T>();
                    // A fresh instance loads the new row by the id MySQL reports for the insert.
                    // If that row cannot be read, GetById returns default(T) and so does Create.
                    obj = await db.GetById((int)cmd.LastInsertedId);
                }
            }
            return obj;
        }

        /// <summary>
        /// With id above zero it counts rows with that id, otherwise the whole table. Any failure,
        /// such as a missing table, is swallowed and 0 is returned.
        /// </summary>
        public async Task<int> Count(int id = 0)
        {
            int returnint = 0;
            try
            {
                using (MySqlConnection conn = new MySqlConnection(DatabaseConnection.conString))
                {
                    conn.Open();

                    MySqlCommand com = null;
                    if (id > 0)
                    {
                        com = new MySqlCommand("SELECT COUNT(*) FROM " + TableName + " WHERE id=" + id, conn);
                    }
                    else
                    {
                        com = new MySqlCommand("SELECT COUNT(*) FROM " + TableName, conn);
                    }

                    DbDataReader dataReader = await com.ExecuteReaderAsync();

                    // COUNT(*) yields one row, so the loop stores that single value.
                    while (dataReader.Read())
                        returnint = dataReader.GetInt32(0);
                }

            }
            catch
            {
            }

            return returnint;
        }

        public async Task<T> GetById(int id)
        {
            T obj = new T();
            using (MySqlConnection conn = new MySqlConnection(DatabaseConnection.conString))
            {
                conn.Open();
                // The reader is obtained by waiting on the task's Result rather than by await.
                DbDataReader rdr = new MySqlCommand("SELECT * FROM " + TableName + " WHERE id=" + id, conn).ExecuteReaderAsync().Result;
                // No row for the id gives default(T).
                if (!await rdr.ReadAsync()) return default(T);
                PropertyInfo[] properties = obj.GetType().GetProperties();
                foreach (var prop in properties)
                {
                    var attrs = prop.GetCustomAttributes(typeof(Column), true);
                    if (attrs != null)
                    {
                        var custom_prop = attrs.Where(attr => attr.GetType() == typeof(Column)).FirstOrDefault();
                        if (custom_prop == null)
                        {
                            continue;
                        }
                        var cprop = (Column)custom_prop;
                        if (prop.PropertyType == typeof(bool))
                        {
                            // Unlike List, this path unboxes the column straight to int, so it
                            // only works when the provider returns an Int32 for that column.
                            prop.SetValue(obj, (int)rdr[cprop.Name] != 0, null);
                        }
                        else
                        {
                            try
                            {
                                // SQL NULL arrives as DBNull.Value, not null. Assigning it fails
                                // for most property types, and the catch then leaves the property
                                // at the default set by new T().
                                if (rdr[cprop.Name] != null)
                                {
                                    prop.SetValue(obj, rdr[cprop.Name], null);
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }


                    }
                }
                return obj;
            }
        }

        /// <summary>
        /// Reads the whole table, unordered, and filters in memory. A failed read throws to the
        /// caller, so no partial list is returned.
        /// </summary>
        public async Task<IEnumerable<T>> Where(Func<T, bool> func)
        {
            // Matches are kept in the order the server returns them.
            List<T> finalList = new List<T>();

            using (MySqlConnection conn = new MySqlConnection(DatabaseConnection.conString))
            {
                await conn.OpenAsync();
                DbDataReader rdr = await new MySqlCommand("SELECT * FROM " + TableName, conn).ExecuteReaderAsync();

                while (rdr.Read())
                {
                    T temp = new T();
                    PropertyInfo[] properties = temp.GetType().GetProperties();
                    foreach (var prop in properties)
                    {
                        var attrs = prop.GetCustomAttributes(typeof(Column), true);
                        if (attrs != null)
                        {
                            var custom_prop = attrs.Where(attr => attr.GetType() == typeof(Column)).FirstOrDefault();
                            if (custom_prop != null)
                            {
                                var cprop = (Column)custom_prop;

                                // No Boolean conversion happens here, unlike in List, so a bool
                                // property mapped to a numeric column makes SetValue throw.
                                prop.SetValue(temp, rdr[cprop.Name], null);
                            }
                        }
                    }

                    if (func(temp))
                    {
                        finalList.Add(temp);
                    }
                }
            }
            return finalList;
        }

        /// <summary>
        /// Scans the whole table in read order and returns the first row for which func is true.
        /// </summary>
        public async Task<T> Single(Func<T, bool> func)
        {
            using (MySqlConnection conn = new MySqlConnection(DatabaseConnection.conString))
            {
                conn.Open();
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
                DbDataReader rdr = await new MySqlCommand("SELECT * FROM " + TableName, conn).ExecuteReaderAsync();

                while (rdr.Read())
                {
                    T temp = new T();
                    PropertyInfo[] properties = temp.GetType().GetProperties();
                    foreach (var prop in properties)
                    {
                        var attrs = prop.GetCustomAttributes(typeof(Column), true);
                        if (attrs != null)
                        {
                            var custom_prop = attrs.Where(attr => attr.GetType() == typeof(Column)).FirstOrDefault();
                            if (custom_prop != null)
                            {
                                var cprop = (Column)custom_prop;
                                prop.SetValue(temp, rdr[cprop.Name], null);
                            }
                        }
                    }

                    // Reading stops at the first match; with no ORDER BY, which row counts as
                    // first depends on the server's order.
                    if (func(temp))
                    {
                        return temp;
                    }
                }
                // Reached when no row matches or the table is empty.
                return default(T);
            }
        }
    }

}
