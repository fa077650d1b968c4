/*
 * A list with a cursor that wraps around, used by PlayerPreview to take its entries in turn.
 * CursorIndex reports the cursor, Next moves it to the next entry and returns that entry, and
 * Advance moves it without returning anything. Adding and removing work as on any list.
 */
using System.Collections.Generic;

namespace App.Core
{
    public class CyclicList<T> : List<T>
    {
        private int cursor;

        /// <summary>
        /// The cursor's index; 0 for an empty list.
        /// </summary>
        public int CursorIndex()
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
        public T Next()
        {
            Advance();
            return this[cursor];
        }

        /// <summary>
        /// Moves the cursor to the next entry, back to the first after the last.
        /// </summary>
        public void Advance()
        {
            cursor = Count == 0 ? 0 : (CursorIndex() + 1) % Count;
        }
    }
}
