/*
 * Exposes the shell taskbar-list COM interfaces ITaskbarList2 and ITaskbarList3 to managed code in
 * two parallel forms. The first is a raw struct whose only field points at the object's function
 * table, laid out by the nested Vtbl. The second is a nested ComImport Interface for use through
 * the runtime's COM wrapper. The struct helper methods shown take managed arguments (spans,
 * SafeHandles, strings, an in RECT), pin or reference-count them, and pass raw pointers and
 * handles to same-named overloads that take native types. Both Vtbl layouts put IUnknown's three
 * slots first, and ITaskbarList3 extends ITaskbarList2's nine slots with twelve more.
 */
using System;
using System.Runtime.InteropServices;
using Windows.Win32.System.Com;

namespace Windows.Win32.UI.Shell
{
    [Guid("602D4995-B13A-429B-A66E-1935E44F4317")]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.371+aa9216f052.RR")]
    internal unsafe partial struct ITaskbarList2 : IComIID
    {
        /// <summary>
        /// Must stay the first and only instance field. A pointer to this struct is then the COM
        /// interface pointer, whose first pointer-sized word addresses the function table.
        /// </summary>
        private void** lpVtbl;

        internal Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppvObject) where T : unmanaged
        {
            // typeof(T).GUID reads T's Guid attribute, so querying with ITaskbarList3 asks for the
            // IID in that struct's attribute.
            global::System.Guid iid = typeof(T).GUID;
            void* pv;
            // Calls the pointer-based overload. By COM rule, a successful result hands back an
            // added reference that the caller must later release.
            Windows.Win32.Foundation.HRESULT hr = QueryInterface(&iid, &pv);
            // The pointer is cast whatever hr is, so callers must test hr before using ppvObject.
            ppvObject = (T*)pv;
            return hr;
        }

        /// <summary>
        /// Interface identifier held as a static readonly value, so it can be read or passed by
        /// reference without reflecting over the attribute.
        /// </summary>
        internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x602D4995u, 0xB13A, 0x429B, 0xA6, 0x6E, 0x19, 0x35, 0xE4, 0x4F, 0x43, 0x17);

        /// <summary>
        /// A ComImport interface's own declared members define its vtable; inherited members are
        /// not laid out. That is why every method of the base interface is redeclared here, in slot
        /// order.
        /// </summary>
        [ComImport]
        [Guid("602D4995-B13A-429B-A66E-1935E44F4317")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
        internal interface Interface : ITaskbarList.Interface
        {
            /// <summary>
            /// PreserveSig keeps failing HRESULTs as return values instead of turning them into
            /// exceptions, so each caller must check the result.
            /// </summary>
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT HrInit();
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT AddTab(Windows.Win32.Foundation.HWND hwnd);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT DeleteTab(Windows.Win32.Foundation.HWND hwnd);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT ActivateTab(Windows.Win32.Foundation.HWND hwnd);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT SetActiveAlt(Windows.Win32.Foundation.HWND hwnd);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT MarkFullscreenWindow(Windows.Win32.Foundation.HWND hwnd, Windows.Win32.Foundation.BOOL fFullscreen);
        }

        /// <summary>
        /// Mirrors the native table slot by slot, where the numeric suffix is the one-based slot
        /// position. Each Stdcall function pointer takes the object pointer as its first argument.
        /// </summary>
        internal struct Vtbl
        {
            /// <summary>
            /// Slots one to three are IUnknown's QueryInterface, AddRef and Release, which come
            /// first in every COM table.
            /// </summary>
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, global::System.Guid*, void**, Windows.Win32.Foundation.HRESULT> QueryInterface_1;
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, uint> AddRef_2;
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, uint> Release_3;
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, Windows.Win32.Foundation.HRESULT> HrInit_4;
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> AddTab_5;
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> DeleteTab_6;
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> ActivateTab_7;
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> SetActiveAlt_8;
            internal delegate* unmanaged[Stdcall]<ITaskbarList2*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.BOOL, Windows.Win32.Foundation.HRESULT> MarkFullscreenWindow_9;
        }
    }

    [Guid("EA1AFB91-9E28-4B86-90E9-9E9F8A5EEFAF")]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.371+aa9216f052.RR")]
    internal unsafe partial struct ITaskbarList3 : IComIID
    {
        /// <summary>
        /// Same layout rule as ITaskbarList2: this pointer must be the struct's first and only
        /// instance field.
        /// </summary>
        private void** lpVtbl;

        internal Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppvObject) where T : unmanaged
        {
            global::System.Guid iid = typeof(T).GUID;
            void* pv;
            Windows.Win32.Foundation.HRESULT hr = QueryInterface(&iid, &pv);
            ppvObject = (T*)pv;
            return hr;
        }
        /// <summary>
        /// Pins the span for the duration of the call and passes its length as the button count.
        /// For an empty span, GetPinnableReference returns a null reference, so the native side
        /// receives a null pointer with a count of zero.
        /// </summary>
        internal void ThumbBarAddButtons(Windows.Win32.Foundation.HWND hwnd, global::System.ReadOnlySpan<THUMBBUTTON> pButton)
        {
            fixed (THUMBBUTTON* pButton2 = &pButton.GetPinnableReference())
            {
                ThumbBarAddButtons(hwnd, (uint)pButton.Length, pButton2);
            }
        }
        /// <summary>
        /// Same pinning as ThumbBarAddButtons; for example, a three-element span is sent as
        /// cButtons 3 with a pointer to its first element.
        /// </summary>
        internal void ThumbBarUpdateButtons(Windows.Win32.Foundation.HWND hwnd, global::System.ReadOnlySpan<THUMBBUTTON> pButton)
        {
            fixed (THUMBBUTTON* pButton2 = &pButton.GetPinnableReference())
            {
                ThumbBarUpdateButtons(hwnd, (uint)pButton.Length, pButton2);
            }
        }
        internal void ThumbBarSetImageList(Windows.Win32.Foundation.HWND hwnd, global::System.Runtime.InteropServices.SafeHandle himl)
        {
            // Becomes true only once DangerousAddRef succeeds, so the finally releases exactly the
            // references that were taken, even if AddRef itself throws.
            bool refHiml = false;
            try {
                Windows.Win32.UI.Controls.HIMAGELIST himlTmp;
                if(himl is not null) {
                    // Raising the SafeHandle's count keeps the image list from being closed by
                    // another thread while the raw value is in use.
                    himl.DangerousAddRef(ref refHiml);
                    himlTmp = (Windows.Win32.UI.Controls.HIMAGELIST)himl.DangerousGetHandle();
                } else {
                    // Thrown before any AddRef, so refHiml is still false and the finally releases
                    // nothing.
                    throw new global::System.ArgumentNullException(nameof(himl));
                }
                // Passes the raw handle to the native-typed overload while the added reference is
                // still held.
                ThumbBarSetImageList(hwnd, himlTmp);
            } finally {
                if(refHiml) {
                    himl.DangerousRelease();
                }
            }
        }
        internal void SetOverlayIcon(Windows.Win32.Foundation.HWND hwnd, global::System.Runtime.InteropServices.SafeHandle hIcon, string pszDescription)
        {
            // Same reference-count pattern as ThumbBarSetImageList, applied to the icon handle.
            bool refHIcon = false;
            try {
                // fixed on a null string yields a null pointer. A null pszDescription therefore
                // reaches the native call as a null PCWSTR rather than throwing.
                fixed (char* pszDescription2 = pszDescription)
                {
                    Windows.Win32.UI.WindowsAndMessaging.HICON hIconTmp;
                    if(hIcon is not null) {
                        hIcon.DangerousAddRef(ref refHIcon);
                        hIconTmp = (Windows.Win32.UI.WindowsAndMessaging.HICON)hIcon.DangerousGetHandle();
                    } else {
                        // Raised inside the fixed block and the try, before any AddRef, so
                        // refHIcon stays false and nothing is released.
                        throw new global::System.ArgumentNullException(nameof(hIcon));
                    }
                    // The string is pinned only until the fixed block ends, so the pointer is
                    // valid just for this call.
                    SetOverlayIcon(hwnd, hIconTmp, (Windows.Win32.Foundation.PCWSTR)pszDescription2);
                }
            } finally {
                if(refHIcon) {
                    hIcon.DangerousRelease();
                }
            }
        }
        internal void SetThumbnailTooltip(Windows.Win32.Foundation.HWND hwnd, string pszTip)
        {
            // As with SetOverlayIcon, a null pszTip is passed as a null pointer, and a non-null
            // string is pinned only for this call.
            fixed (char* pszTip2 = pszTip)
            {
                SetThumbnailTooltip(hwnd, (Windows.Win32.Foundation.PCWSTR)pszTip2);
            }
        }
        internal void SetThumbnailClip(Windows.Win32.Foundation.HWND hwnd, in Windows.Win32.Foundation.RECT prcClip)
        {
            // An in parameter may refer to a field of a heap object, so it is pinned before its
            // address is taken. The pointer sent is the address of the referenced RECT, not a copy
            // made here.
            fixed (Windows.Win32.Foundation.RECT* prcClip2 = &prcClip)
            {
                SetThumbnailClip(hwnd, prcClip2);
            }
        }

        /// <summary>
        /// Static identifier for ITaskbarList3, readable without reflection over the Guid
        /// attribute.
        /// </summary>
        internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0xEA1AFB91u, 0x9E28, 0x4B86, 0x90, 0xE9, 0x9E, 0x9F, 0x8A, 0x5E, 0xEF, 0xAF);

        /// <summary>
        /// Lists both base interfaces, yet redeclares their six methods first and then the twelve
        /// added ones, matching Vtbl slots 4 to 21 in order.
        /// </summary>
        [ComImport]
        [Guid("EA1AFB91-9E28-4B86-90E9-9E9F8A5EEFAF")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]
        internal interface Interface : ITaskbarList2.Interface, ITaskbarList.Interface
        {
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT HrInit();
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT AddTab(Windows.Win32.Foundation.HWND hwnd);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT DeleteTab(Windows.Win32.Foundation.HWND hwnd);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT ActivateTab(Windows.Win32.Foundation.HWND hwnd);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT SetActiveAlt(Windows.Win32.Foundation.HWND hwnd);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT MarkFullscreenWindow(Windows.Win32.Foundation.HWND hwnd, Windows.Win32.Foundation.BOOL fFullscreen);
            /// <summary>
            /// Both counts are passed through as unsigned 64-bit values, with no checking on this
            /// side.
            /// </summary>
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT SetProgressValue(Windows.Win32.Foundation.HWND hwnd, ulong ullCompleted, ulong ullTotal);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT SetProgressState(Windows.Win32.Foundation.HWND hwnd, TBPFLAG tbpFlags);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT RegisterTab(Windows.Win32.Foundation.HWND hwndTab, Windows.Win32.Foundation.HWND hwndMDI);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT UnregisterTab(Windows.Win32.Foundation.HWND hwndTab);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT SetTabOrder(Windows.Win32.Foundation.HWND hwndTab, Windows.Win32.Foundation.HWND hwndInsertBefore);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT SetTabActive(Windows.Win32.Foundation.HWND hwndTab, Windows.Win32.Foundation.HWND hwndMDI, uint dwReserved);
            /// <summary>
            /// cButtons must equal the number of THUMBBUTTON elements readable at pButton. The
            /// struct's span overloads keep this true by passing the span's length.
            /// </summary>
            [PreserveSig]
            unsafe Windows.Win32.Foundation.HRESULT ThumbBarAddButtons(Windows.Win32.Foundation.HWND hwnd, uint cButtons, THUMBBUTTON* pButton);
            [PreserveSig]
            unsafe Windows.Win32.Foundation.HRESULT ThumbBarUpdateButtons(Windows.Win32.Foundation.HWND hwnd, uint cButtons, THUMBBUTTON* pButton);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT ThumbBarSetImageList(Windows.Win32.Foundation.HWND hwnd, Windows.Win32.UI.Controls.HIMAGELIST himl);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT SetOverlayIcon(Windows.Win32.Foundation.HWND hwnd, Windows.Win32.UI.WindowsAndMessaging.HICON hIcon, Windows.Win32.Foundation.PCWSTR pszDescription);
            [PreserveSig]
            Windows.Win32.Foundation.HRESULT SetThumbnailTooltip(Windows.Win32.Foundation.HWND hwnd, Windows.Win32.Foundation.PCWSTR pszTip);
            [PreserveSig]
            unsafe Windows.Win32.Foundation.HRESULT SetThumbnailClip(Windows.Win32.Foundation.HWND hwnd, Windows.Win32.Foundation.RECT* prcClip);
        }

        /// <summary>
        /// The first nine slots have the same order and signatures as ITaskbarList2.Vtbl, apart
        /// from the object pointer type. Slots 10 to 21 are the additions.
        /// </summary>
        internal struct Vtbl
        {
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, global::System.Guid*, void**, Windows.Win32.Foundation.HRESULT> QueryInterface_1;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, uint> AddRef_2;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, uint> Release_3;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HRESULT> HrInit_4;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> AddTab_5;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> DeleteTab_6;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> ActivateTab_7;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> SetActiveAlt_8;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.BOOL, Windows.Win32.Foundation.HRESULT> MarkFullscreenWindow_9;
            /// <summary>
            /// From slot 10 on, the entries belong only to ITaskbarList3. Inserting or reordering a
            /// field anywhere in this struct would send every later call to the wrong native
            /// method.
            /// </summary>
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, ulong, ulong, Windows.Win32.Foundation.HRESULT> SetProgressValue_10;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, TBPFLAG, Windows.Win32.Foundation.HRESULT> SetProgressState_11;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> RegisterTab_12;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> UnregisterTab_13;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HRESULT> SetTabOrder_14;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.HWND, uint, Windows.Win32.Foundation.HRESULT> SetTabActive_15;
            /// <summary>
            /// Slots 16 and 17 share one signature, so swapping them would still compile while
            /// calling the wrong native method.
            /// </summary>
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, uint, THUMBBUTTON*, Windows.Win32.Foundation.HRESULT> ThumbBarAddButtons_16;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, uint, THUMBBUTTON*, Windows.Win32.Foundation.HRESULT> ThumbBarUpdateButtons_17;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.UI.Controls.HIMAGELIST, Windows.Win32.Foundation.HRESULT> ThumbBarSetImageList_18;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.UI.WindowsAndMessaging.HICON, Windows.Win32.Foundation.PCWSTR, Windows.Win32.Foundation.HRESULT> SetOverlayIcon_19;
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.PCWSTR, Windows.Win32.Foundation.HRESULT> SetThumbnailTooltip_20;
            /// <summary>
            /// Last slot, 21; its RECT pointer is the one pinned from the in argument in
            /// SetThumbnailClip.
            /// </summary>
            internal delegate* unmanaged[Stdcall]<ITaskbarList3*, Windows.Win32.Foundation.HWND, Windows.Win32.Foundation.RECT*, Windows.Win32.Foundation.HRESULT> SetThumbnailClip_21;
        }
    }
}
