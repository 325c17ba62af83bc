using System;

namespace OblaVik.Database
{
    /// <summary>
    /// Maps a property to a column. DatabaseObject matches this exact type, so it is sealed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class Column : Attribute
    {
        public string Name { get; private set; }
        public DataTypes DataType { get; private set; }
        public ColumnTypes ColumnType { get; private set; }

        public Column(string name, DataTypes dataType, ColumnTypes columnType)
        {
            Name = name;
            DataType = dataType;
            ColumnType = columnType;
        }
    }
}
