using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Autodesk.AutoCAD.ViewModel.CommandLine
{
    /// <summary>
    /// A singleton cache to store WeakReferences to Bitmap
    /// </summary>
    class CommandLineBitmapCache
    {
        ///<summary>
        /// Singleton access
        ///</summary>
        public static CommandLineBitmapCache Instance
        {
            // Assigned once by the static constructor.
            get; private set;
        }

        /// <summary>
        /// The bitmap cache using a hashtable with a weak reference on the Bitmap object 
        /// </summary>
        /// <remarks>
        /// key is the bitmap handle
        /// </remarks>
        private Dictionary<int, WeakReference> Cache
        {
            get; set;
        }

        /// <summary>
        /// Singleton pattern
        /// </summary>
        static CommandLineBitmapCache()
        {
            Instance = new CommandLineBitmapCache();
        }

        /// <summary>
        /// Ctor
        /// </summary>
        private CommandLineBitmapCache()
        {
            Cache = new Dictionary<int, WeakReference>();
        }

        /// <summary>
        /// Returns the command image for the given bitmap handle, from the cache when available
        /// </summary>
        /// <param name="imagePtr">The bitmap handle for which to create the image source</param>
        /// <returns>The image source corresponding to the handle or null if the handle is empty</returns>
        public ImageSource GetCommandImage(IntPtr imagePtr)
        {
            // A null handle returns null and is never cached.
            if(imagePtr == IntPtr.Zero)
            {
                return null;
            }

            // Check whether we have this one in cache and return it
            var bpCmd = imagePtr.ToInt32();
            WeakReference bpCmdRef;
            // An entry whose image has been collected is removed and the image rebuilt from the
            // same handle.
            if (Cache.TryGetValue(bpCmd, out bpCmdRef))
            {
                var cmdImage = bpCmdRef.Target as ImageSource;
                if (cmdImage != null)
                    return cmdImage;

                // Remove from cache if previously cached value has been collected by GC
                Cache.Remove(bpCmd);
            }


            // Copies the native bitmap into a new BitmapSource using the full bitmap, no palette
            // and default sizing; this class never releases the handle.
            var bm = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    imagePtr,
                    IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

            // Store the bitmap into the cache as a WeakReference to allow garbage collection
            // in case underlying bitmaps are not referenced elsewhere
            Cache[bpCmd] = new WeakReference(bm);

            // Only references held by callers keep the cached image alive; once none remain, the
            // next call for this handle rebuilds it.
            return bm;
        }

        /// <summary>
        /// Invalidate the cache
        /// </summary>
        private void Invalidate()
        {
            // Clearing drops only the weak references; images already handed out stay usable.
            Cache.Clear();
        }
    }
}
