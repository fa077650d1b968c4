/*
 * A list with a cursor that wraps around, used by PlayerPreview to take its entries in turn. eii
 * reports the cursor, eij moves it to the next entry and returns that entry, and ein moves it
 * without returning anything. Adding and removing work as on any list.
 */
using System.Collections.Generic;

namespace App.Core
{
    public class oz<T> : List<T>
    {
        private int cursor;

        /// <summary>
        /// The cursor's index; 0 for an empty list.
        /// </summary>
        public int eii()
        {
            if (cursor >= Count)
            {
                cursor = 0;
            }
            return cursor;
        }

        /// <summary>
        /// Moves the cursor to the next entry, back to the first after the last, and returns it.
        /// </summary>
        public T eij()
        {
            ein();
            return this[cursor];
        }

        /// <summary>
        /// Moves the cursor to the next entry, back to the first after the last.
        /// </summary>
        public void ein()
        {
            cursor = Count == 0 ? 0 : (eii() + 1) % Count;
        }
    }
}
