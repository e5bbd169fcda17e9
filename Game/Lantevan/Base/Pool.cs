/*
 * Generic object pool that keeps handed-out items in a busy list and returned items in a free
 * list. New items come from the supplied factory whenever the free list is empty. Optional
 * callbacks run as items move into either list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lantevan.Base
{
    public class Pool<T>
    {
        private List<T> _busy;
        private List<T> _free;

        /// <summary>
        /// Factory used for pre-filling and whenever a request finds no free item.
        /// </summary>
        private Func<T> _newT;

        private Action<T> _freeCallback;
        private Action<T> _busyCallback;

        public Pool(Func<T> newT)
        {
            _busy = new List<T>();
            _free = new List<T>();
            _newT = newT;
        }

        /// <summary>
        /// Write-only. Set it before pre-filling or freeing for the callback to run on those items.
        /// </summary>
        public Action<T> WhenFree
        {
            set
            {
                _freeCallback = value;
            }
        }

        public Action<T> WhenBusy
        {
            set
            {
                _busyCallback = value;
            }
        }

        /// <summary>
        /// Creates count items straight into the free list, running only the free callback; a count
        /// of zero or less adds nothing.
        /// </summary>
        public void IncreaseFreeElement(int count)
        {
            for (int i = 0; i < count; i++)
            {
                T t = _newT();
                _free.Add(t);
                if (null != _freeCallback)
                    _freeCallback(t);
            }
        }

        /// <summary>
        /// Takes the oldest free item, at index 0, or makes a new one. The item then moves to busy
        /// and fires the busy callback.
        /// </summary>
        public T GetFreeElement()
        {
            T t;
            if (_free.Count == 0)
            {
                t = _newT();
            }
            else
            {
                t = _free[0];
                _free.RemoveAt(0);
            }
            _busy.Add(t);
            if (_busyCallback != null)
                _busyCallback(t);
            return t;
        }

        /// <summary>
        /// Unity's integer Random.Range excludes the upper bound, so index runs from 0 to Count-1.
        /// </summary>
        public T GetFreeElementRandom()
        {
            T t;
            if (_free.Count == 0)
            {
                t = _newT();
            }
            else
            {
                int index = UnityEngine.Random.Range(0, _free.Count);
                t = _free[index];
                _free.RemoveAt(index);
            }
            _busy.Add(t);
            if (_busyCallback != null)
                _busyCallback(t);
            return t;
        }

        /// <summary>
        /// t is added to the free list even if it was not in the busy list.
        /// </summary>
        public void FreeElement(T t)
        {
            _busy.Remove(t);
            _free.Add(t);
            if (null != _freeCallback)
                _freeCallback(t);
        }

        /// <summary>
        /// Moves every busy item to free and fires the free callback for each before the busy list
        /// is cleared.
        /// </summary>
        public void FreeAll()
        {
            _free.AddRange(_busy);
            if (null != _freeCallback)
            {
                foreach (T t in _busy)
                {
                    _freeCallback(t);
                }
            }
            _busy.Clear();
        }

        /// <summary>
        /// Returns the live internal list rather than a copy, so changes made through it alter the
        /// pool.
        /// </summary>
        public List<T> FreeList
        {
            get
            {
                return _free;
            }
        }

        public List<T> BusyList
        {
            get
            {
                return _busy;
            }
        }
    }
}
