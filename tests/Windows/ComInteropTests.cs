/*
 * Builds a COM object in native memory: a zeroed IStream.Vtbl whose slots point at the
 * UnmanagedCallersOnly functions below, and a MemoryStreamObject whose first field points at that
 * vtable. Casting the object to IStream* lets the generated wrappers call through it. Read, Write
 * and Seek share the object's Length and Position over a 64-byte buffer. The first test runs a
 * write, seek and read sequence and checks that failing HRESULTs surface as exceptions. The second
 * uses default structs to show that the wrappers reject bad arguments before calling into the
 * vtable.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;
using Windows.Win32.UI.Shell;

// The vtable below is a stand-in, so the Windows-only calls run on any OS here.
#pragma warning disable CA1416

namespace ZeroInstall.Materializer.Tests;

/// <summary>
/// Drives the Win32 COM structs through a stand-in COM object: native memory whose first word
/// points at a vtable of unmanaged functions, as a real COM object's does.
/// </summary>
public unsafe class ComInteropTests
{
    /// <summary>
    /// The high bit of these HRESULTs is set, which takes them past int.MaxValue, so unchecked
    /// casts are needed.
    /// </summary>
    private const int S_OK = 0, STG_E_INVALIDFUNCTION = unchecked((int)0x80030001), STG_E_MEDIUMFULL = unchecked((int)0x80030070), E_NOINTERFACE = unchecked((int)0x80004002);

    /// <summary>The stand-in IStream: the vtable pointer first, then a fixed-size byte buffer.</summary>
    private struct MemoryStreamObject
    {
        /// <summary>
        /// This field must come first so that an IStream* cast finds the vtable at offset 0.
        /// </summary>
        public void* LpVtbl;
        public int Length, Position;
        /// <summary>
        /// The 64 written as a literal in Write and Seek is this buffer's size.
        /// </summary>
        public fixed byte Data[64];
    }

    /// <summary>
    /// The cast works because IStream's layout also starts with its vtable pointer.
    /// </summary>
    private static MemoryStreamObject* Obj(IStream* self) => (MemoryStreamObject*)self;

    [UnmanagedCallersOnly(CallConvs = new[] {typeof(CallConvStdcall)})]
    private static HRESULT QueryInterface(IStream* self, Guid* riid, void** ppv)
    {
        // Accepts IStream's IID and one other fixed IID. For anything else it nulls the output and
        // returns E_NOINTERFACE.
        bool known = *riid == IStream.IID_Guid || *riid == new Guid("00000000-0000-0000-C000-000000000046");
        *ppv = known ? self : null;
        return (HRESULT)(known ? S_OK : E_NOINTERFACE);
    }

    [UnmanagedCallersOnly(CallConvs = new[] {typeof(CallConvStdcall)})]
    private static uint AddRef(IStream* self) => 1;

    [UnmanagedCallersOnly(CallConvs = new[] {typeof(CallConvStdcall)})]
    private static uint Release(IStream* self) => 1;

    [UnmanagedCallersOnly(CallConvs = new[] {typeof(CallConvStdcall)})]
    private static HRESULT Read(IStream* self, void* pv, uint cb, uint* pcbRead)
    {
        var obj = Obj(self);
        // The read is clipped to the bytes left. With Length 11, Position 6 and cb 16 it reads 5,
        // and at the end it reads 0 and still returns S_OK.
        int count = Math.Min((int)cb, obj->Length - obj->Position);
        new ReadOnlySpan<byte>(obj->Data + obj->Position, count).CopyTo(new Span<byte>(pv, count));
        obj->Position += count;
        if (pcbRead != null) *pcbRead = (uint)count;
        return (HRESULT)S_OK;
    }

    [UnmanagedCallersOnly(CallConvs = new[] {typeof(CallConvStdcall)})]
    private static HRESULT Write(IStream* self, void* pv, uint cb, uint* pcbWritten)
    {
        var obj = Obj(self);
        // The long addition cannot overflow. A write past 64 bytes fails without writing any part
        // of it.
        if (obj->Position + (long)cb > 64) return (HRESULT)STG_E_MEDIUMFULL;
        new ReadOnlySpan<byte>(pv, (int)cb).CopyTo(new Span<byte>(obj->Data + obj->Position, (int)cb));
        obj->Position += (int)cb;
        // Length only grows, so writing after a seek back does not truncate the data.
        obj->Length = Math.Max(obj->Length, obj->Position);
        if (pcbWritten != null) *pcbWritten = cb;
        return (HRESULT)S_OK;
    }

    [UnmanagedCallersOnly(CallConvs = new[] {typeof(CallConvStdcall)})]
    private static HRESULT Seek(IStream* self, long move, SeekOrigin origin, ulong* newPosition)
    {
        var obj = Obj(self);
        // For example, End with move -5 and Length 11 gives 6. An unknown origin maps to -1 so the
        // range check rejects it.
        long target = origin switch
        {
            SeekOrigin.Begin => move,
            SeekOrigin.Current => obj->Position + move,
            SeekOrigin.End => obj->Length + move,
            _ => -1
        };
        // The bound is the buffer size, not Length.
        if (target is < 0 or > 64) return (HRESULT)STG_E_INVALIDFUNCTION;
        obj->Position = (int)target;
        if (newPosition != null) *newPosition = (ulong)target;
        return (HRESULT)S_OK;
    }

    [Fact]
    public void StreamWritesSeeksAndReadsBackThroughVtable()
    {
        // Zeroed allocation leaves every slot not assigned below null.
        var vtbl = (IStream.Vtbl*)NativeMemory.AllocZeroed((nuint)sizeof(IStream.Vtbl));
        var obj = (MemoryStreamObject*)NativeMemory.AllocZeroed((nuint)sizeof(MemoryStreamObject));
        try
        {
            vtbl->QueryInterface_1 = &QueryInterface;
            vtbl->AddRef_2 = &AddRef;
            vtbl->Release_3 = &Release;
            vtbl->Read_4 = &Read;
            vtbl->Write_5 = &Write;
            vtbl->Seek_6 = &Seek;
            obj->LpVtbl = vtbl;
            var stream = (IStream*)obj;

            // Writes 11 bytes from Position 0, so Length becomes 11.
            Assert.True(stream->Write("hello world"u8, out uint written).Succeeded);
            Assert.Equal(11u, written);

            // 11 - 5 puts the position at 6, the start of "world".
            stream->Seek(-5, SeekOrigin.End, out ulong position);
            Assert.Equal(6ul, position);

            var buffer = new byte[16];
            // The buffer holds 16 bytes, but Read clips the count to the 5 that remain.
            Assert.True(stream->Read(buffer, out uint read).Succeeded);
            Assert.Equal("world", Encoding.ASCII.GetString(buffer, 0, (int)read));

            stream->Seek(0, SeekOrigin.Begin, out position);
            Assert.Equal(0ul, position);

            // Seek's raw result is dropped by the friendly overloads, so a failure must throw.
            var ex = Assert.ThrowsAny<Exception>(() => stream->Seek(-1, SeekOrigin.Begin, out _));
            // The exception carries the HRESULT that the vtable function returned.
            Assert.Equal(STG_E_INVALIDFUNCTION, ex.HResult);
            // Origin 7 falls to the default arm, which gives -1 and is rejected.
            ex = Assert.ThrowsAny<Exception>(() => stream->Seek(0, (SeekOrigin)7));
            Assert.Equal(STG_E_INVALIDFUNCTION, ex.HResult);
        }
        finally
        {
            // Freed only after the last call through the stream.
            NativeMemory.Free(obj);
            NativeMemory.Free(vtbl);
        }
    }

    [Fact]
    public void ArgumentsAreCheckedBeforeTheVtableIsReached()
    {
        // Zeroed values: a null vtable, so reaching it would fault with NullReferenceException
        // rather than the exact exception types asserted here.
        var taskbar = default(ITaskbarList3);
        var typeInfo = default(ITypeInfo);

        // ParamName shows which argument the wrapper checked.
        Assert.Equal("hIcon", Assert.Throws<ArgumentNullException>(() => taskbar.SetOverlayIcon(default, null!, "overlay")).ParamName);
        Assert.Equal("himl", Assert.Throws<ArgumentNullException>(() => taskbar.ThumbBarSetImageList(default, null!)).ParamName);
        // The names and the IDs must have equal lengths, and a default (empty) span on either side
        // is rejected as well.
        Assert.Throws<ArgumentException>(() => typeInfo.GetIDsOfNames(new PWSTR[2], new int[3]));
        Assert.Throws<ArgumentException>(() => typeInfo.GetIDsOfNames(new PWSTR[3], new int[2]));
        Assert.Throws<ArgumentException>(() => typeInfo.GetIDsOfNames(new PWSTR[2], default));
        Assert.Throws<ArgumentException>(() => typeInfo.GetIDsOfNames(default, new int[2]));
    }
}
