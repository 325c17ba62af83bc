/*
 * Holds the folder one level above the running assembly's directory, found by cutting at its last
 * backslash.
 */
using System;
using System.IO;
using System.Reflection;

namespace OblaVik.Services
{
    public class FileService
    {
        public static string FolderInstallationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).Substring(0, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).LastIndexOf('\\'));
    }
}
