namespace OblaVik.Database
{
    /// <summary>
    /// A primary key is never written by Create or Update.
    /// </summary>
    public enum ColumnTypes
    {
        PrimaryKey,
        Normal
    }
}
