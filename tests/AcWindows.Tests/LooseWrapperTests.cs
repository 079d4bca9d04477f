/*
 * Checks the registry that pairs a native pointer with a managed object. A pair can be looked up
 * from either side until it is removed. A pointer or object that is already paired, a zero pointer
 * and a null object are all refused. A typed lookup of the wrong type gives null.
 */
using System;
using Autodesk.AutoCAD.StatusBar;
using Xunit;

namespace AcWindows.Tests
{
    public class LooseWrapperTests
    {
        [Fact]
        public void RegisteredPairIsFoundBothWaysUntilUnregistered()
        {
            var pane = new object();
            var ptr = new IntPtr(0x1001);

            Assert.True(LooseWrapper.Register(ptr, pane));
            Assert.Equal(ptr, LooseWrapper.GetPointer(pane));
            Assert.Same(pane, LooseWrapper.GetReference<object>(ptr));

            // Removing by the object drops the whole pair, so removing again by its pointer finds
            // nothing and returns false.
            Assert.True(LooseWrapper.Unregister(pane));
            Assert.Equal(IntPtr.Zero, LooseWrapper.GetPointer(pane));
            Assert.Null(LooseWrapper.GetReference<object>(ptr));
            Assert.False(LooseWrapper.Unregister(ptr));
        }

        [Fact]
        public void PointerOrObjectAlreadyMappedIsRejected()
        {
            var first = new object();
            var second = new object();
            var ptr = new IntPtr(0x2002);

            Assert.True(LooseWrapper.Register(ptr, first));
            // Only the first registration wins: the same pointer with a new object, or the same
            // object with a new pointer, both return false.
            Assert.False(LooseWrapper.Register(ptr, second));
            Assert.False(LooseWrapper.Register(new IntPtr(0x2003), first));
            Assert.False(LooseWrapper.Register(IntPtr.Zero, second));
            Assert.False(LooseWrapper.Register(new IntPtr(0x2004), null));

            Assert.True(LooseWrapper.Unregister(ptr));
        }

        [Fact]
        public void ReferenceOfAnotherTypeIsNull()
        {
            var ptr = new IntPtr(0x3003);
            Assert.True(LooseWrapper.Register(ptr, "pane"));

            // The pointer holds a string, so asking for a Version gives null, while asking for a
            // string returns the stored value.
            Assert.Null(LooseWrapper.GetReference<Version>(ptr));
            Assert.Equal("pane", LooseWrapper.GetReference<string>(ptr));

            Assert.True(LooseWrapper.Unregister(ptr));
        }
    }
}
