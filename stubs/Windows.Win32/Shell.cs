// Stands in for the CsWin32 source generator's output (Microsoft.Windows.CsWin32), which is not available here.
// Holds only the raw members and types that src/Windows/Win32/UI/Shell/NativeMethods.cs calls or names.

using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.UI.Shell
{
    internal unsafe partial struct ITaskbarList2
    {
        internal HRESULT QueryInterface(global::System.Guid* riid, void** ppvObject)
            => ((Vtbl*)lpVtbl)->QueryInterface_1((ITaskbarList2*)Unsafe.AsPointer(ref this), riid, ppvObject);
    }

    internal unsafe partial struct ITaskbarList3
    {
        private ITaskbarList3* Self => (ITaskbarList3*)Unsafe.AsPointer(ref this);

        internal HRESULT QueryInterface(global::System.Guid* riid, void** ppvObject)
            => ((Vtbl*)lpVtbl)->QueryInterface_1(Self, riid, ppvObject);

        internal void ThumbBarAddButtons(HWND hwnd, uint cButtons, THUMBBUTTON* pButton)
            => ((Vtbl*)lpVtbl)->ThumbBarAddButtons_16(Self, hwnd, cButtons, pButton).ThrowOnFailure();

        internal void ThumbBarUpdateButtons(HWND hwnd, uint cButtons, THUMBBUTTON* pButton)
            => ((Vtbl*)lpVtbl)->ThumbBarUpdateButtons_17(Self, hwnd, cButtons, pButton).ThrowOnFailure();

        internal void ThumbBarSetImageList(HWND hwnd, Windows.Win32.UI.Controls.HIMAGELIST himl)
            => ((Vtbl*)lpVtbl)->ThumbBarSetImageList_18(Self, hwnd, himl).ThrowOnFailure();

        internal void SetOverlayIcon(HWND hwnd, Windows.Win32.UI.WindowsAndMessaging.HICON hIcon, PCWSTR pszDescription)
            => ((Vtbl*)lpVtbl)->SetOverlayIcon_19(Self, hwnd, hIcon, pszDescription).ThrowOnFailure();

        internal void SetThumbnailTooltip(HWND hwnd, PCWSTR pszTip)
            => ((Vtbl*)lpVtbl)->SetThumbnailTooltip_20(Self, hwnd, pszTip).ThrowOnFailure();

        internal void SetThumbnailClip(HWND hwnd, RECT* prcClip)
            => ((Vtbl*)lpVtbl)->SetThumbnailClip_21(Self, hwnd, prcClip).ThrowOnFailure();
    }

    [Guid("56FDF342-FD6D-11D0-958A-006097C9A090")]
    internal partial struct ITaskbarList
    {
        [ComImport]
        [Guid("56FDF342-FD6D-11D0-958A-006097C9A090")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface Interface
        {
            [PreserveSig] HRESULT HrInit();
            [PreserveSig] HRESULT AddTab(HWND hwnd);
            [PreserveSig] HRESULT DeleteTab(HWND hwnd);
            [PreserveSig] HRESULT ActivateTab(HWND hwnd);
            [PreserveSig] HRESULT SetActiveAlt(HWND hwnd);
        }
    }

    /// <summary>shobjidl_core.h layout: 552 bytes on 64-bit, 540 on 32-bit.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct THUMBBUTTON
    {
        /// <summary>THUMBBUTTONMASK: THB_BITMAP 1, THB_ICON 2, THB_TOOLTIP 4, THB_FLAGS 8.</summary>
        internal uint dwMask;
        internal uint iId;
        internal uint iBitmap;
        internal Windows.Win32.UI.WindowsAndMessaging.HICON hIcon;
        internal fixed char szTip[260];
        /// <summary>THUMBBUTTONFLAGS: THBF_ENABLED 0, DISABLED 1, DISMISSONCLICK 2, NOBACKGROUND 4, HIDDEN 8, NONINTERACTIVE 0x10.</summary>
        internal uint dwFlags;
    }

    [global::System.Flags]
    internal enum TBPFLAG
    {
        TBPF_NOPROGRESS = 0,
        TBPF_INDETERMINATE = 1,
        TBPF_NORMAL = 2,
        TBPF_ERROR = 4,
        TBPF_PAUSED = 8,
    }
}
