namespace OblaVik.Database
{
    /// <summary>
    /// How DatabaseObject writes and reads a column's value.
    /// </summary>
    public enum DataTypes
    {
        Integer,
        Varchar,
        Date,
        Boolean
    }
}
