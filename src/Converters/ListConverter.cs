using System.Collections;
using System.Collections.ObjectModel;

namespace OblaVik.Converters
{
    public class ListConverter
    {
        public static ObservableCollection<T> Collection<T>(IEnumerable _original)
        {
            var ints = new ObservableCollection<T>();

            // Each element is cast to T, and an element of another type throws
            // InvalidCastException.
            foreach (T keyValuePair in _original)
            {
                ints.Add(keyValuePair);
            }

            return ints;
        } 
    }
}
