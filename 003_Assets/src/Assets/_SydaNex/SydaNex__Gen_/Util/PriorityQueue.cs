/*
 * A priority queue kept as a list sorted by priority. Enqueue inserts each item at its sorted
 * place, Dequeue takes from the front, and Contains and Remove scan the list linearly. All
 * operations shift list elements.
 */
using System.Collections.Generic;

namespace SydaNex.Util
{
    /// <summary>
    /// Lowest priority comes out first; equal priorities come out in the order they went in.
    /// Contains and Remove compare the items by Equals.
    /// </summary>
    public class PriorityQueue<T>
    {
        private readonly List<(T item, float priority)> _items = new List<(T item, float priority)>();

        public void Enqueue(T item, float priority)
        {
            int index = _items.Count;
            // The strict comparison places a new item after existing items of equal priority. With
            // priorities 1 and 3 queued, a new 3 goes to index 2 and a new 2 goes to index 1.
            while (index > 0 && _items[index - 1].priority > priority)
            {
                index--;
            }

            _items.Insert(index, (item, priority));
        }

        public T Dequeue()
        {
            // On an empty queue the list indexer throws, so check IsEmpty before calling this.
            T item = _items[0].item;
            _items.RemoveAt(0);
            return item;
        }

        public bool IsEmpty()
        {
            return _items.Count == 0;
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(T item)
        {
            return IndexOf(item) >= 0;
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            _items.RemoveAt(index);
            return true;
        }

        private int IndexOf(T item)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                // The static Equals also handles null items. Only the first match is found, so
                // Remove takes out one copy of a duplicate, the one with the lowest priority.
                if (Equals(_items[i].item, item))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
