// Stands in for the CsWin32 source generator's output (Microsoft.Windows.CsWin32), which is not available here.
// Holds only the handle, string and result types that src/Windows/Win32 names.

namespace Windows.Win32.Foundation
{
    internal readonly struct HRESULT(int value)
    {
        internal readonly int Value = value;

        internal bool Failed => Value < 0;
        internal bool Succeeded => Value >= 0;

        /// <summary>Raises the exception matching a failing HRESULT; returns it unchanged otherwise.</summary>
        internal HRESULT ThrowOnFailure()
        {
            if (Failed) global::System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(Value);
            return this;
        }

        public static implicit operator int(HRESULT value) => value.Value;
        public static explicit operator HRESULT(int value) => new(value);
        public override string ToString() => $"0x{Value:X8}";
    }

    internal readonly struct HWND(nint value)
    {
        internal readonly nint Value = value;
        public static explicit operator HWND(nint value) => new(value);
    }

    internal readonly struct BOOL(int value)
    {
        internal readonly int Value = value;
        public static implicit operator bool(BOOL value) => value.Value != 0;
        public static implicit operator BOOL(bool value) => new(value ? 1 : 0);
    }

    internal readonly unsafe struct PCWSTR(char* value)
    {
        internal readonly char* Value = value;
        public static explicit operator PCWSTR(char* value) => new(value);
    }

    internal readonly unsafe struct PWSTR(char* value)
    {
        internal readonly char* Value = value;
        public static explicit operator PWSTR(char* value) => new(value);
    }

    /// <summary>Points at the first character; the length prefix sits in the 4 bytes before it.</summary>
    internal readonly unsafe struct BSTR(char* value)
    {
        internal readonly char* Value = value;
    }

    internal struct RECT
    {
        internal int left;
        internal int top;
        internal int right;
        internal int bottom;
    }

    /// <summary>Owns a BSTR and frees it with SysFreeString (Marshal.FreeBSTR is that call).</summary>
    internal class SysFreeStringSafeHandle : global::System.Runtime.InteropServices.SafeHandle
    {
        internal SysFreeStringSafeHandle() : base(default, true) { }

        internal SysFreeStringSafeHandle(nint preexistingHandle, bool ownsHandle = true) : base(default, ownsHandle)
            => SetHandle(preexistingHandle);

        public override bool IsInvalid => handle == default;

        protected override bool ReleaseHandle()
        {
            global::System.Runtime.InteropServices.Marshal.FreeBSTR(handle);
            return true;
        }
    }
}

namespace Windows.Win32.UI.Controls
{
    internal readonly struct HIMAGELIST(nint value)
    {
        internal readonly nint Value = value;
        public static explicit operator HIMAGELIST(nint value) => new(value);
    }
}

namespace Windows.Win32.UI.WindowsAndMessaging
{
    internal readonly struct HICON(nint value)
    {
        internal readonly nint Value = value;
        public static explicit operator HICON(nint value) => new(value);
    }
}
