/*
 * Copies a non-generic sequence, in order, into a new ObservableCollection of T.
 */
using System.Collections;
using System.Collections.ObjectModel;

namespace OblaVik.Converters
{
    public class ListConverter
    {
        public static ObservableCollection<T> Collection<T>(IEnumerable items)
        {
            var collection = new ObservableCollection<T>();

            // Each element is cast to T, so a mismatched element throws.
            foreach (T item in items)
            {
                collection.Add(item);
            }

            return collection;
        } 
    }
}
