/*
 * Keeps a two-way map between native pointers and managed objects in two static dictionaries that
 * Register and Unregister always update together, so each stays the inverse of the other. Lookups
 * return IntPtr.Zero or null when nothing is mapped.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.StatusBar
{
    static class LooseWrapper
    {
        static readonly Dictionary<IntPtr, object> mNativeToManaged = new Dictionary<IntPtr, object>();
        static readonly Dictionary<object, IntPtr> mManagedToNative = new Dictionary<object, IntPtr>();

        /// <summary>
        /// Fails when the pointer is zero, the object is null, or either side is already mapped, so
        /// each pointer and each object appears at most once.
        /// </summary>
        public static bool Register(IntPtr ptr, Object obj)
        {
            if (ptr == IntPtr.Zero)
                return false;

            if (obj == null)
                return false;

            if (mNativeToManaged.ContainsKey(ptr))
                return false;

            if (GetPointer(obj) != IntPtr.Zero)
                return false;

            mNativeToManaged[ptr] = obj;
            mManagedToNative[obj] = ptr;
            return true;
        }

        public static bool Unregister(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return false;

            if (!mNativeToManaged.ContainsKey(ptr))
                return false;

            object obj = mNativeToManaged[ptr];
            mNativeToManaged.Remove(ptr);
            mManagedToNative.Remove(obj);

            return true;
        }

        /// <summary>
        /// The pointer is found through GetPointer, so an unmapped object returns false and changes
        /// nothing.
        /// </summary>
        public static bool Unregister(Object obj)
        {
            if (obj == null)
                return false;

            IntPtr ptr = GetPointer(obj);

            if (ptr == IntPtr.Zero)
                return false;

            mNativeToManaged.Remove(ptr);
            mManagedToNative.Remove(obj);
            return true;
        }

        public static IntPtr GetPointer(Object obj)
        {
            if (obj == null)
                return IntPtr.Zero;

            IntPtr ptr = IntPtr.Zero;
            mManagedToNative.TryGetValue(obj, out ptr);

            return ptr;
        }

        /// <summary>
        /// Also returns null when the mapped object is not a T.
        /// </summary>
        public static T GetReference<T>(IntPtr ptr) where T : class
        {
            if (ptr == IntPtr.Zero)
                return null;

            Object obj = null;
            mNativeToManaged.TryGetValue(ptr, out obj);
            return obj as T;
        }
    }
}
