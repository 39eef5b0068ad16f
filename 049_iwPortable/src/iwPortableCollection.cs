/*
 * Holds an ArrayList of items handed in by the constructor, unchanged.
 */
using System.Collections;

namespace iwPortable
{
    public class iwPortableCollection
    {
        public ArrayList items;

        public iwPortableCollection(ArrayList _items)
        {
            items = _items;
        }
    }
}
