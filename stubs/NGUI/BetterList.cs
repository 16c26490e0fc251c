// Stands in for NGUI's BetterList<T>: a growable list whose backing array (buffer) and used length (size) are open.
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
    public T[] buffer;
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++) yield return buffer[i];
    }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    void Grow()
    {
        int cap = buffer == null ? 32 : Math.Max(buffer.Length << 1, 32);
        T[] next = new T[cap];
        if (buffer != null && size > 0) Array.Copy(buffer, next, size);
        buffer = next;
    }

    public void Clear() { size = 0; }

    public void Release() { size = 0; buffer = null; }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        buffer[size++] = item;
    }

    public void Insert(int index, T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        if (index < 0 || index >= size) { Add(item); return; }
        Array.Copy(buffer, index, buffer, index + 1, size - index);
        buffer[index] = item;
        size++;
    }

    public bool Contains(T item) { return IndexOf(item) >= 0; }

    public int IndexOf(T item)
    {
        if (buffer == null) return -1;
        EqualityComparer<T> eq = EqualityComparer<T>.Default;
        for (int i = 0; i < size; i++) if (eq.Equals(buffer[i], item)) return i;
        return -1;
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (buffer == null || index < 0 || index >= size) return;
        size--;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public T Pop()
    {
        if (buffer == null || size == 0) return default(T);
        T v = buffer[--size];
        buffer[size] = default(T);
        return v;
    }

    /// <summary>
    /// Copies the used part into a new array and leaves buffer as it is; NGUI's BetterList instead
    /// trims buffer down to size and hands back that array itself.
    /// </summary>
    public T[] ToArray()
    {
        T[] a = new T[size];
        if (size > 0) Array.Copy(buffer, a, size);
        return a;
    }

    public delegate int CompareFunc(T left, T right);

    public void Sort(CompareFunc comparer)
    {
        if (size < 2) return;
        T[] a = ToArray();
        // Stable: items that compare equal keep their order.
        int[] idx = new int[size];
        for (int i = 0; i < size; i++) idx[i] = i;
        Array.Sort(idx, (x, y) => { int c = comparer(a[x], a[y]); return c != 0 ? c : x.CompareTo(y); });
        for (int i = 0; i < size; i++) buffer[i] = a[idx[i]];
    }
}
