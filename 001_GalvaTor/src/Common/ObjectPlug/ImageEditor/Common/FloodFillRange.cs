/*
 * Defines horizontal pixel runs and a growable first-in, first-out queue of them for scan-line
 * filling. A FloodFillRange stores an inclusive start and end column on one row. The queue keeps
 * its live items in the array from _head for _size slots. Dequeue advances _head, and Enqueue
 * moves the live items to the front of an array twice as long when the tail reaches the array end.
 */
using System;

namespace GalvaTor.Common.ObjectPlug.ImageEditor.Common
{
    public struct FloodFillRange
    {
        public int StartX;
        public int EndX;
        public int Y;

        public FloodFillRange(int startX, int endX, int y)
        {
            StartX = startX;
            EndX = endX;
            Y = y;
        }
    }

    public class FloodFillRangeQueue
    {
        /// <summary>
        /// Backing store in which live items occupy indices _head through _head + _size - 1.
        /// </summary>
        private FloodFillRange[] _array;
        private int _size;
        private int _head;

        public int Count => _size;

        public FloodFillRangeQueue()
            : this(10000)
        {
        }

        public FloodFillRangeQueue(int initialSize)
        {
            _array = new FloodFillRange[initialSize];
            _head = 0;
            _size = 0;
        }

        public FloodFillRange First => _array[_head];

        public void Enqueue(ref FloodFillRange r)
        {
            // Growth triggers when the tail hits the end, even if slots before _head are free.
            // Example: with capacity 10000, _head 3 and _size 9997, the next Enqueue copies 9997
            // items into a 20000 array starting at 0.
            if (_size + _head == _array.Length)
            {
                FloodFillRange[] newArray = new FloodFillRange[2 * _array.Length];
                Array.Copy(_array, _head, newArray, 0, _size);
                _array = newArray;
                _head = 0;
            }

            _array[_head + _size++] = r;
        }

        /// <summary>
        /// On an empty queue this returns a default range of zeros instead of throwing, so callers
        /// test Count first.
        /// </summary>
        public FloodFillRange Dequeue()
        {
            FloodFillRange range = new FloodFillRange();
            if (_size > 0)
            {
                range = _array[_head];
                // The vacated slot is reset to a default range before _head moves past it.
                _array[_head] = new FloodFillRange();
                _head++;
                _size--;
            }
            return range;
        }
    }
}
