using System;

namespace OblaVik.Database
{
    /// <summary>
    /// Names the table that holds a model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class Table : Attribute
    {
        public string Name { get; set; }

        public Table() { }

        public Table(string name)
        {
            Name = name;
        }
    }
}
