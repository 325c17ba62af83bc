using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;

namespace OblaVik.Helpers
{
    public class IsolatedSave
    {
        /// <summary>
        /// Saves the specified content to the specified file in the isolated storage of the program
        /// </summary>
        /// <param name="fileName">The file where the save will take place</param>
        /// <param name="contentToSave">The content that will be written into the specified file</param>
        public static void Save(string fileName, string contentToSave)
        {
            // The store is per user and per assembly, so another assembly sees different files
            // under the same name.
            var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();

            // FileMode.Create truncates an existing file, so each save replaces the previous
            // content.
            using (var isoStream = new IsolatedStorageFileStream(fileName, FileMode.Create, isoStore))
            {
                using (var writer = new StreamWriter(isoStream))
                {
                    // Read returns only the first line, so content containing a line break loses
                    // everything after it.
                    writer.WriteLine(contentToSave.ToString());
                }
            }
        }

        /// <summary>
        /// Saves a class to the specified file
        /// </summary>
        /// <typeparam name="T">The class type</typeparam>
        /// <param name="fileName">The file where the object will be saved to</param>
        /// <param name="objectToSave">The object that will be saved to the specified file</param>
        public static void SaveObject<T>(string fileName, object objectToSave)
        {
            var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();

            using (var isoStream = new IsolatedStorageFileStream(fileName, FileMode.Create, isoStore))
            {
                // T must match the type later passed to ReadObject for the same file.
                var serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(isoStream, objectToSave);
            }
        }

        /// <summary>
        /// Reads a file that is stored in isolated storage, and returns the object serialized in it
        /// </summary>
        /// <typeparam name="T">The class type</typeparam>
        /// <param name="fileName">The file to read from</param>
        /// <returns>The object contained in that file</returns>
        public static object ReadObject<T>(string fileName)
        {
            object result = null;
            var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();

            // A missing file is created empty here, and null is returned.
            using (var isoStream = new IsolatedStorageFileStream(fileName, FileMode.OpenOrCreate, isoStore))
            {
                // Files of 50 bytes or less count as holding no object and give null, which covers
                // files emptied by Clear.
                if (isoStream.Length > 50)
                {
                    var serializer = new DataContractSerializer(typeof(T));
                    result = serializer.ReadObject(isoStream);
                }
            }
            return result;
        }

        /// <summary>
        /// Clears a file
        /// </summary>
        /// <param name="fileName">The file that will be cleared</param>
        public static void Clear(string fileName)
        {
            var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();

            // This leaves a line terminator, so Read afterwards returns a list with one empty
            // string, not an empty list.
            using (var isoStream = new IsolatedStorageFileStream(fileName, FileMode.Create, isoStore))
            {
                using (var writer = new StreamWriter(isoStream))
                {
                    writer.WriteLine("");
                }
            }
        }

        /// <summary>
        /// Reads a file that is stored in isolated storage, and returns the comma-separated values of its first line
        /// </summary>
        /// <param name="fileName">The file to read from</param>
        /// <returns>The read values as a list</returns>
        public static List<object> Read(string fileName)
        {
            var list = new List<object>();

            var isoStore = IsolatedStorageFile.GetUserStoreForAssembly();

            using (var isoStream = new IsolatedStorageFileStream(fileName, FileMode.OpenOrCreate, isoStore))
            {
                using (var reader = new StreamReader(isoStream))
                {
                    var saved = reader.ReadLine();

                    // Null only when the file has no content at all, for example when it was just
                    // created.
                    if (saved == null)
                    {
                        return list;
                    }

                    // Items stay untrimmed strings: "a, b" gives "a" and " b".
                    var items = saved.Split(',');
                    foreach (var item in items)
                        list.Add(item);
                }
            }
            return list;
        }
    }
}
