using System;
using System.Reflection;

namespace OblaVik.Helpers
{
    public static class Product
    {
        /// <summary>
        /// The version of the program's assembly.
        /// </summary>
        public static Version Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }
    }
}
