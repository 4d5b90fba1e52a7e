/*
 * Declares raw COM interface structs for IStream, ITypeComp and ITypeInfo, each laid out as a
 * single vtable pointer so that a pointer to a native COM object can be used directly as, for
 * example, an IStream*. Each struct pairs a Vtbl struct, which lists stdcall function pointers in
 * slot order, with a ComImport Interface that the runtime's COM interop can marshal through.
 * Convenience overloads accept spans and out, ref or in parameters, pin them with fixed, and
 * forward raw pointers to the pointer-taking overloads of the same struct. Shorter overloads pass
 * null for optional outputs. BSTR outputs from ITypeInfo are returned as owning
 * SysFreeStringSafeHandle values, and descriptor pointers obtained from GetTypeAttr, GetFuncDesc
 * or GetVarDesc go back through the matching Release method.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.System.Com;

// ReSharper disable InconsistentNaming
// ReSharper disable UnusedParameter.Local
#pragma warning disable CS1591

namespace Windows.Win32.System.Com
{
    [global::System.Runtime.InteropServices.Guid("0000000C-0000-0000-C000-000000000046")]
    [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.371+aa9216f052.RR")]
    internal partial struct IStream : global::Windows.Win32.System.Com.IComIID
    {
        /// <summary>
        /// The only field, so the struct is exactly one pointer wide and matches a native COM
        /// object's layout: it points to the function table described by Vtbl, whose first three
        /// entries are the IUnknown slots.
        /// </summary>
        private unsafe void** lpVtbl;

        /// <summary>
        /// Asks the object for the interface named by T and returns the HRESULT unchanged. For
        /// example, QueryInterface&lt;IStream&gt;(out IStream* s) sends IStream's identifier, and
        /// the void* that comes back is cast to T*. T is not checked to be a COM interface struct.
        /// </summary>
        internal unsafe global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppvObject)
            where T : unmanaged
        {
            // typeof(T).GUID reads the Guid attribute on T, such as the one on this struct, so T
            // must carry the right identifier or the wrong interface is requested.
            Guid riid = typeof(T).GUID;
            void* local_ppvObject;
            var __result = this.QueryInterface(&riid, &local_ppvObject);
            ppvObject = (T*)local_ppvObject;
            return __result;
        }

        /// <summary>
        /// Pins the destination span and the byte counter and passes the span length as cb. A
        /// 4096-byte span asks for at most 4096 bytes, and pcbRead receives how many were actually
        /// read. An empty span pins as a null pointer with cb 0.
        /// </summary>
        internal unsafe global::Windows.Win32.Foundation.HRESULT Read(global::System.Span<byte> pv, out uint pcbRead)
        {
            fixed (uint* local_pcbRead = &pcbRead)
            fixed (byte* local_pv = &pv.GetPinnableReference())
            {
                return this.Read((void*)(local_pv), (uint)(pv.Length), local_pcbRead);
            }
        }
        /// <summary>
        /// Same as the overload above, but passes a null pcbRead, which the interface marks as
        /// optional, so the caller learns nothing about a short read.
        /// </summary>
        internal unsafe global::Windows.Win32.Foundation.HRESULT Read(global::System.Span<byte> pv)
        {
            fixed (byte* local_pv = &pv.GetPinnableReference())
            {
                return this.Read((void*)(local_pv), (uint)(pv.Length), (uint*)0U);
            }
        }
        /// <summary>
        /// Pins the source span and passes its length as cb. pcbWritten receives the count the
        /// stream reports as written, which can be less than the span length.
        /// </summary>
        internal unsafe global::Windows.Win32.Foundation.HRESULT Write(global::System.ReadOnlySpan<byte> pv, out uint pcbWritten)
        {
            fixed (uint* local_pcbWritten = &pcbWritten)
            fixed (byte* local_pv = &pv.GetPinnableReference())
            {
                return this.Write((void*)(local_pv), (uint)(pv.Length), local_pcbWritten);
            }
        }
        /// <summary>
        /// Writes the whole span with a null pcbWritten, so a partial write cannot be seen from the
        /// return value alone.
        /// </summary>
        internal unsafe global::Windows.Win32.Foundation.HRESULT Write(global::System.ReadOnlySpan<byte> pv)
        {
            fixed (byte* local_pv = &pv.GetPinnableReference())
            {
                return this.Write((void*)(local_pv), (uint)(pv.Length), (uint*)0U);
            }
        }
        /// <summary>
        /// OverloadResolutionPriority(1) makes the compiler prefer this overload over equally
        /// applicable lower-priority ones, such as the pointer form with the same leading
        /// arguments. dlibMove is signed, so a negative move with SeekOrigin.Current steps
        /// backward.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void Seek(long dlibMove, global::System.IO.SeekOrigin dwOrigin, out ulong plibNewPosition)
        {
            fixed (ulong* local_plibNewPosition = &plibNewPosition)
            {
                this.Seek(dlibMove, dwOrigin, local_plibNewPosition);
            }
        }
        /// <summary>
        /// Moves the stream position without reporting where it lands, by passing a null
        /// plibNewPosition.
        /// </summary>
        internal unsafe void Seek(long dlibMove, global::System.IO.SeekOrigin dwOrigin)
        {
            this.Seek(dlibMove, dwOrigin, (ulong*)0U);
        }
        /// <summary>
        /// Pins both out counters so the target stream's CopyTo can write how many bytes were read
        /// from this stream and written to pstm. cb caps the amount copied.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void CopyTo(IStream* pstm, ulong cb, out ulong pcbRead, out ulong pcbWritten)
        {
            fixed (ulong* local_pcbWritten = &pcbWritten)
            fixed (ulong* local_pcbRead = &pcbRead)
            {
                this.CopyTo(pstm, cb, local_pcbRead, local_pcbWritten);
            }
        }
        /// <summary>
        /// Copies up to cb bytes into pstm, passing null for both counters, so the caller cannot
        /// tell how much was moved.
        /// </summary>
        internal unsafe void CopyTo(IStream* pstm, ulong cb)
        {
            this.CopyTo(pstm, cb, (ulong*)0U, (ulong*)0U);
        }
        /// <summary>
        /// Pins the out STATSTG so the native Stat fills the caller's struct in place. grfStatFlag
        /// is passed through unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void Stat(out global::Windows.Win32.System.Com.STATSTG pstatstg, uint grfStatFlag)
        {
            fixed (global::Windows.Win32.System.Com.STATSTG* local_pstatstg = &pstatstg)
            {
                this.Stat(local_pstatstg, grfStatFlag);
            }
        }

        /// <summary>
        /// Holds the same identifier as the struct's Guid attribute, as a static field that can be
        /// read without the reflection lookup that typeof(T).GUID performs.
        /// </summary>
        internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x0000000C, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46);

        /// <summary>
        /// Managed COM interop view of IStream. Read and Write are declared again even though
        /// ISequentialStream.Interface is inherited, because the runtime builds a ComImport
        /// interface's vtable from its own members, in order, after the three IUnknown slots.
        /// Without them, Seek would map to slot 4 instead of slot 6.
        /// </summary>
        [global::System.Runtime.InteropServices.ComImportAttribute()]
        [global::System.Runtime.InteropServices.GuidAttribute("0000000C-0000-0000-C000-000000000046")]
        [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal interface Interface : global::Windows.Win32.System.Com.ISequentialStream.Interface
        {
            /// <summary>
            /// PreserveSig makes each method return the raw HRESULT instead of the runtime turning
            /// a failure code into an exception, so callers must check the result themselves.
            /// </summary>
            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT Read(void* pv, uint cb, [global::System.Runtime.InteropServices.Optional] uint* pcbRead);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT Write(void* pv, uint cb, [global::System.Runtime.InteropServices.Optional] uint* pcbWritten);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT Seek(long dlibMove, global::System.IO.SeekOrigin dwOrigin, [global::System.Runtime.InteropServices.Optional] ulong* plibNewPosition);

            [global::System.Runtime.InteropServices.PreserveSig]
            global::Windows.Win32.Foundation.HRESULT SetSize(ulong libNewSize);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT CopyTo(global::Windows.Win32.System.Com.IStream* pstm, ulong cb, [global::System.Runtime.InteropServices.Optional] ulong* pcbRead, [global::System.Runtime.InteropServices.Optional] ulong* pcbWritten);

            [global::System.Runtime.InteropServices.PreserveSig]
            global::Windows.Win32.Foundation.HRESULT Commit(uint grfCommitFlags);

            [global::System.Runtime.InteropServices.PreserveSig]
            global::Windows.Win32.Foundation.HRESULT Revert();

            [global::System.Runtime.InteropServices.PreserveSig]
            global::Windows.Win32.Foundation.HRESULT LockRegion(ulong libOffset, ulong cb, uint dwLockType);

            [global::System.Runtime.InteropServices.PreserveSig]
            global::Windows.Win32.Foundation.HRESULT UnlockRegion(ulong libOffset, ulong cb, uint dwLockType);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT Stat(global::Windows.Win32.System.Com.STATSTG* pstatstg, uint grfStatFlag);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT Clone(global::Windows.Win32.System.Com.IStream** ppstm);
        }
        /// <summary>
        /// Mirrors the native function table entry for entry. The numeric suffix is the slot's
        /// one-based position, so Seek_6 is the sixth pointer, at byte offset 5 * 8 = 40 on a
        /// 64-bit process. Reordering, adding or removing fields shifts every later slot.
        /// </summary>
        internal struct Vtbl
        {
            /// <summary>
            /// Every entry takes the object pointer itself as its first argument, which is how the
            /// native method receives its this pointer.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterface_1;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, uint> AddRef_2;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, uint> Release_3;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, void*, uint, uint*, global::Windows.Win32.Foundation.HRESULT> Read_4;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, void*, uint, uint*, global::Windows.Win32.Foundation.HRESULT> Write_5;
            /// <summary>
            /// The origin is passed as SeekOrigin, whose values Begin, Current and End are 0, 1 and
            /// 2, so the enum crosses to native code as a plain integer.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, long, global::System.IO.SeekOrigin, ulong*, global::Windows.Win32.Foundation.HRESULT> Seek_6;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, ulong, global::Windows.Win32.Foundation.HRESULT> SetSize_7;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, global::Windows.Win32.System.Com.IStream*, ulong, ulong*, ulong*, global::Windows.Win32.Foundation.HRESULT> CopyTo_8;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, uint, global::Windows.Win32.Foundation.HRESULT> Commit_9;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, global::Windows.Win32.Foundation.HRESULT> Revert_10;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, ulong, ulong, uint, global::Windows.Win32.Foundation.HRESULT> LockRegion_11;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, ulong, ulong, uint, global::Windows.Win32.Foundation.HRESULT> UnlockRegion_12;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, global::Windows.Win32.System.Com.STATSTG*, uint, global::Windows.Win32.Foundation.HRESULT> Stat_13;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.IStream*, global::Windows.Win32.System.Com.IStream**, global::Windows.Win32.Foundation.HRESULT> Clone_14;
        }
    }

    [global::System.Runtime.InteropServices.Guid("00020403-0000-0000-C000-000000000046")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.371+aa9216f052.RR")]
    internal partial struct ITypeComp : global::Windows.Win32.System.Com.IComIID
    {
        /// <summary>
        /// Single vtable pointer, giving the same one-pointer layout as IStream. Slots 1 to 3 are
        /// IUnknown and slots 4 and 5 are Bind and BindType.
        /// </summary>
        private unsafe void** lpVtbl;

        /// <summary>
        /// Same pattern as IStream's QueryInterface&lt;T&gt;: the identifier comes from T's Guid
        /// attribute, and the returned void* is cast to T*.
        /// </summary>
        internal unsafe global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppvObject)
            where T : unmanaged
        {
            Guid riid = typeof(T).GUID;
            void* local_ppvObject;
            var __result = this.QueryInterface(&riid, &local_ppvObject);
            ppvObject = (T*)local_ppvObject;
            return __result;
        }

        /// <summary>
        /// Pins the two out results so the native Bind writes the description kind and the bind
        /// pointer straight into them. szName, lHashVal, wFlags and ppTInfo are passed through
        /// untouched, so ppTInfo must still point at writable storage supplied by the caller.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void Bind(global::Windows.Win32.Foundation.PWSTR szName, uint lHashVal, ushort wFlags, global::Windows.Win32.System.Com.ITypeInfo** ppTInfo, out global::Windows.Win32.System.Com.DESCKIND pDescKind, out global::Windows.Win32.System.Com.BINDPTR pBindPtr)
        {
            fixed (global::Windows.Win32.System.Com.BINDPTR* local_pBindPtr = &pBindPtr)
            fixed (global::Windows.Win32.System.Com.DESCKIND* local_pDescKind = &pDescKind)
            {
                this.Bind(szName, lHashVal, wFlags, ppTInfo, local_pDescKind, local_pBindPtr);
            }
        }

        /// <summary>
        /// Same identifier as the struct's Guid attribute, available without reflection.
        /// </summary>
        internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x00020403, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46);

        /// <summary>
        /// No base interface is listed, so the runtime places Bind and BindType in slots 4 and 5,
        /// right after IUnknown, matching Bind_4 and BindType_5 in Vtbl.
        /// </summary>
        [global::System.Runtime.InteropServices.ComImportAttribute()]
        [global::System.Runtime.InteropServices.GuidAttribute("00020403-0000-0000-C000-000000000046")]
        [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        internal interface Interface
        {
            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT Bind(global::Windows.Win32.Foundation.PWSTR szName, uint lHashVal, ushort wFlags, global::Windows.Win32.System.Com.ITypeInfo** ppTInfo, global::Windows.Win32.System.Com.DESCKIND* pDescKind, global::Windows.Win32.System.Com.BINDPTR* pBindPtr);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT BindType(global::Windows.Win32.Foundation.PWSTR szName, uint lHashVal, global::Windows.Win32.System.Com.ITypeInfo** ppTInfo, global::Windows.Win32.System.Com.ITypeComp** ppTComp);
        }
        /// <summary>
        /// Function table in slot order. The suffix numbers must stay 1 to 5 in this field order to
        /// line up with the native object.
        /// </summary>
        internal struct Vtbl
        {
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeComp*, Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterface_1;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeComp*, uint> AddRef_2;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeComp*, uint> Release_3;
            /// <summary>
            /// Bind_4 and the Interface's Bind share the same argument list after the object
            /// pointer, so both views pass identical values.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeComp*, global::Windows.Win32.Foundation.PWSTR, uint, ushort, global::Windows.Win32.System.Com.ITypeInfo**, global::Windows.Win32.System.Com.DESCKIND*, global::Windows.Win32.System.Com.BINDPTR*, global::Windows.Win32.Foundation.HRESULT> Bind_4;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeComp*, global::Windows.Win32.Foundation.PWSTR, uint, global::Windows.Win32.System.Com.ITypeInfo**, global::Windows.Win32.System.Com.ITypeComp**, global::Windows.Win32.Foundation.HRESULT> BindType_5;
        }
    }

    [global::System.Runtime.InteropServices.Guid("00020401-0000-0000-C000-000000000046")]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.371+aa9216f052.RR")]
    internal partial struct ITypeInfo : global::Windows.Win32.System.Com.IComIID
    {
        /// <summary>
        /// Single vtable pointer. Slots 1 to 3 are IUnknown, and the ITypeInfo methods follow in
        /// the order listed in Vtbl, up to slot 22.
        /// </summary>
        private unsafe void** lpVtbl;

        /// <summary>
        /// Same pattern as the other QueryInterface&lt;T&gt; wrappers: T's Guid attribute supplies
        /// the requested identifier.
        /// </summary>
        internal unsafe global::Windows.Win32.Foundation.HRESULT QueryInterface<T>(out T* ppvObject)
            where T : unmanaged
        {
            Guid riid = typeof(T).GUID;
            void* local_ppvObject;
            var __result = this.QueryInterface(&riid, &local_ppvObject);
            ppvObject = (T*)local_ppvObject;
            return __result;
        }

        /// <summary>
        /// Pins the caller's pointer variable so the native GetTypeAttr can store the TYPEATTR* it
        /// hands out. That pointer is later returned through ReleaseTypeAttr.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetTypeAttr(out global::Windows.Win32.System.Com.TYPEATTR* ppTypeAttr)
        {
            fixed (global::Windows.Win32.System.Com.TYPEATTR** local_ppTypeAttr = &ppTypeAttr)
            {
                this.GetTypeAttr(local_ppTypeAttr);
            }
        }

        /// <summary>
        /// Works like GetTypeAttr, but selects the function by index. The FUNCDESC* received is
        /// later returned through ReleaseFuncDesc.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetFuncDesc(uint index, out global::Windows.Win32.System.Com.FUNCDESC* ppFuncDesc)
        {
            fixed (global::Windows.Win32.System.Com.FUNCDESC** local_ppFuncDesc = &ppFuncDesc)
            {
                this.GetFuncDesc(index, local_ppFuncDesc);
            }
        }

        /// <summary>
        /// Selects the variable by index. The VARDESC* received is later returned through
        /// ReleaseVarDesc.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetVarDesc(uint index, out global::Windows.Win32.System.Com.VARDESC* ppVarDesc)
        {
            fixed (global::Windows.Win32.System.Com.VARDESC** local_ppVarDesc = &ppVarDesc)
            {
                this.GetVarDesc(index, local_ppVarDesc);
            }
        }
        /// <summary>
        /// The span length becomes cMaxNames, so a span of 4 lets the call write up to 4 names, and
        /// pcNames receives how many it filled. The BSTRs written into the span stay raw and are
        /// not wrapped in safe handles, unlike GetDocumentation's outputs, so freeing them is up to
        /// the caller.
        /// </summary>
        internal unsafe void GetNames(int memid, global::System.Span<global::Windows.Win32.Foundation.BSTR> rgBstrNames, out uint pcNames)
        {
            fixed (uint* local_pcNames = &pcNames)
            fixed (global::Windows.Win32.Foundation.BSTR* local_rgBstrNames = &rgBstrNames.GetPinnableReference())
            {
                this.GetNames(memid, local_rgBstrNames, (uint)(rgBstrNames.Length), local_pcNames);
            }
        }

        /// <summary>
        /// Pins the out value so the reference-type handle for the implemented type at index is
        /// written into it. That handle can then be passed to GetRefTypeInfo.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetRefTypeOfImplType(uint index, out uint pRefType)
        {
            fixed (uint* local_pRefType = &pRefType)
            {
                this.GetRefTypeOfImplType(index, local_pRefType);
            }
        }

        /// <summary>
        /// Pins the out flags so the native call writes the IMPLTYPEFLAGS for the implemented type
        /// at index.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetImplTypeFlags(uint index, out global::Windows.Win32.System.Com.IMPLTYPEFLAGS pImplTypeFlags)
        {
            fixed (global::Windows.Win32.System.Com.IMPLTYPEFLAGS* local_pImplTypeFlags = &pImplTypeFlags)
            {
                this.GetImplTypeFlags(index, local_pImplTypeFlags);
            }
        }
        /// <summary>
        /// Pins the array of name pointers and the id buffer, then asks the type to map the names
        /// to member ids, which are written into pMemId.
        /// </summary>
        internal unsafe void GetIDsOfNames(global::System.ReadOnlySpan<global::Windows.Win32.Foundation.PWSTR> rgszNames, global::System.Span<int> pMemId)
        {
            fixed (int* local_pMemId = &pMemId.GetPinnableReference())
            fixed (global::Windows.Win32.Foundation.PWSTR* local_rgszNames = &rgszNames.GetPinnableReference())
            {
                // Both spans must be the same length, or ArgumentException is thrown before the
                // native call, since an empty span pins as null. Two names with two ids pass
                // cNames 2; two names with three ids, or with none, throw.
                if (rgszNames.Length != pMemId.Length) throw new ArgumentException();
                this.GetIDsOfNames(local_rgszNames, (uint)pMemId.Length, local_pMemId);
            }
        }

        /// <summary>
        /// Pins all four structs. DISPPARAMS is taken by ref, so the native call reads the caller's
        /// argument block in place. The result VARIANT, the exception info and the argument-error
        /// index are outputs written through the pinned pointers.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void Invoke(void* pvInstance, int memid, global::Windows.Win32.System.Com.DISPATCH_FLAGS wFlags, ref global::Windows.Win32.System.Com.DISPPARAMS pDispParams, out global::Windows.Win32.System.Variant.VARIANT pVarResult, out global::Windows.Win32.System.Com.EXCEPINFO pExcepInfo, out uint puArgErr)
        {
            fixed (uint* local_puArgErr = &puArgErr)
            fixed (global::Windows.Win32.System.Com.EXCEPINFO* local_pExcepInfo = &pExcepInfo)
            fixed (global::Windows.Win32.System.Variant.VARIANT* local_pVarResult = &pVarResult)
            fixed (global::Windows.Win32.System.Com.DISPPARAMS* local_pDispParams = &pDispParams)
            {
                this.Invoke(pvInstance, memid, wFlags, local_pDispParams, local_pVarResult, local_pExcepInfo, local_puArgErr);
            }
        }

        /// <summary>
        /// Fetches the three documentation strings and the help context, then wraps each returned
        /// BSTR in a SysFreeStringSafeHandle constructed with true, so each handle owns its string
        /// and releases it through SafeHandle disposal or finalization.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetDocumentation(int memid, out SysFreeStringSafeHandle pBstrName, out SysFreeStringSafeHandle pBstrDocString, out uint pdwHelpContext, out SysFreeStringSafeHandle pBstrHelpFile)
        {
            fixed (uint* local_pdwHelpContext = &pdwHelpContext)
            {
                // The locals start as default BSTRs, so any string the native call does not set is
                // wrapped as a zero handle rather than as leftover stack data.
                global::Windows.Win32.Foundation.BSTR local_pBstrName = default;
                global::Windows.Win32.Foundation.BSTR local_pBstrDocString = default;
                global::Windows.Win32.Foundation.BSTR local_pBstrHelpFile = default;
                this.GetDocumentation(memid, &local_pBstrName, &local_pBstrDocString, local_pdwHelpContext, &local_pBstrHelpFile);
                // Wrapping happens only after the native call returns, so the handles capture the
                // filled values rather than the defaults.
                pBstrName = new SysFreeStringSafeHandle((global::System.IntPtr)(void*)local_pBstrName.Value, true);
                pBstrDocString = new SysFreeStringSafeHandle((global::System.IntPtr)(void*)local_pBstrDocString.Value, true);
                pBstrHelpFile = new SysFreeStringSafeHandle((global::System.IntPtr)(void*)local_pBstrHelpFile.Value, true);
            }
        }
        /// <summary>
        /// Passes null for all three optional string pointers, so only the help context is
        /// retrieved and no strings are allocated to free.
        /// </summary>
        internal unsafe void GetDocumentation(int memid, out uint pdwHelpContext)
        {
            fixed (uint* local_pdwHelpContext = &pdwHelpContext)
            {
                this.GetDocumentation(memid, null, null, local_pdwHelpContext, null);
            }
        }

        /// <summary>
        /// Retrieves the entry point's DLL name and function name as owning SysFreeStringSafeHandle
        /// values, plus the ordinal through the pinned ushort, using the same wrap-after-call
        /// pattern as GetDocumentation.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetDllEntry(int memid, global::Windows.Win32.System.Com.INVOKEKIND invKind, out SysFreeStringSafeHandle pBstrDllName, out SysFreeStringSafeHandle pBstrName, out ushort pwOrdinal)
        {
            fixed (ushort* local_pwOrdinal = &pwOrdinal)
            {
                global::Windows.Win32.Foundation.BSTR local_pBstrDllName = default;
                global::Windows.Win32.Foundation.BSTR local_pBstrName = default;
                this.GetDllEntry(memid, invKind, &local_pBstrDllName, &local_pBstrName, local_pwOrdinal);
                pBstrDllName = new SysFreeStringSafeHandle((global::System.IntPtr)(void*)local_pBstrDllName.Value, true);
                pBstrName = new SysFreeStringSafeHandle((global::System.IntPtr)(void*)local_pBstrName.Value, true);
            }
        }
        /// <summary>
        /// Passes null for both optional string pointers and returns only the ordinal.
        /// </summary>
        internal unsafe void GetDllEntry(int memid, global::Windows.Win32.System.Com.INVOKEKIND invKind, out ushort pwOrdinal)
        {
            fixed (ushort* local_pwOrdinal = &pwOrdinal)
            {
                this.GetDllEntry(memid, invKind, null, null, local_pwOrdinal);
            }
        }

        /// <summary>
        /// Pins the caller's void* so the native call can store the member's address in it. ppv is
        /// pinned as a void** for that reason.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void AddressOfMember(int memid, global::Windows.Win32.System.Com.INVOKEKIND invKind, out void* ppv)
        {
            fixed (void** local_ppv = &ppv)
            {
                this.AddressOfMember(memid, invKind, local_ppv);
            }
        }

        /// <summary>
        /// Builds the requested identifier from T's Guid attribute, passes pUnkOuter through, and
        /// casts the created object's void* to T*. For example, CreateInstance&lt;IStream&gt;(null,
        /// out IStream* s) asks for an IStream with no outer object.
        /// </summary>
        internal unsafe void CreateInstance<T>(global::Windows.Win32.System.Com.IUnknown* pUnkOuter, out T* ppvObj)
            where T : unmanaged
        {
            Guid riid = typeof(T).GUID;
            void* local_ppvObj;
            this.CreateInstance(pUnkOuter, &riid, &local_ppvObj);
            ppvObj = (T*)local_ppvObj;
        }

        /// <summary>
        /// Wraps the single BSTR output in an owning SysFreeStringSafeHandle, as GetDocumentation
        /// does.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetMops(int memid, out SysFreeStringSafeHandle pBstrMops)
        {
            global::Windows.Win32.Foundation.BSTR local_pBstrMops = default;
            this.GetMops(memid, &local_pBstrMops);
            pBstrMops = new SysFreeStringSafeHandle((global::System.IntPtr)(void*)local_pBstrMops.Value, true);
        }

        /// <summary>
        /// ppTLib is forwarded raw for the caller to supply. Only pIndex is pinned so that the
        /// type's index within its library is written into it.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void GetContainingTypeLib(global::Windows.Win32.System.Com.ITypeLib** ppTLib, out uint pIndex)
        {
            fixed (uint* local_pIndex = &pIndex)
            {
                this.GetContainingTypeLib(ppTLib, local_pIndex);
            }
        }

        /// <summary>
        /// Takes the descriptor by in and pins its address. The caller must pass the pointee of the
        /// pointer received from GetTypeAttr, as in ReleaseTypeAttr(*p), so that the original
        /// address is forwarded. A copy held in a local would hand the native call the local's
        /// address instead.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void ReleaseTypeAttr(in global::Windows.Win32.System.Com.TYPEATTR pTypeAttr)
        {
            fixed (global::Windows.Win32.System.Com.TYPEATTR* local_pTypeAttr = &pTypeAttr)
            {
                this.ReleaseTypeAttr(local_pTypeAttr);
            }
        }

        /// <summary>
        /// Same by-in rule as ReleaseTypeAttr: pass *p for the FUNCDESC* obtained from GetFuncDesc
        /// so that the address forwarded is the one the native side gave out.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void ReleaseFuncDesc(in global::Windows.Win32.System.Com.FUNCDESC pFuncDesc)
        {
            fixed (global::Windows.Win32.System.Com.FUNCDESC* local_pFuncDesc = &pFuncDesc)
            {
                this.ReleaseFuncDesc(local_pFuncDesc);
            }
        }

        /// <summary>
        /// Same by-in rule: pass the pointee of the VARDESC* from GetVarDesc, not a copy.
        /// </summary>
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal unsafe void ReleaseVarDesc(in global::Windows.Win32.System.Com.VARDESC pVarDesc)
        {
            fixed (global::Windows.Win32.System.Com.VARDESC* local_pVarDesc = &pVarDesc)
            {
                this.ReleaseVarDesc(local_pVarDesc);
            }
        }

        /// <summary>
        /// Same identifier as the struct's Guid attribute, available without reflection.
        /// </summary>
        internal static readonly global::System.Guid IID_Guid = new global::System.Guid(0x00020401, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46);

        /// <summary>
        /// Like ITypeComp.Interface, this has no base interface, so its members occupy slots 4 to
        /// 22 in declaration order. That order must match the Vtbl fields one for one.
        /// </summary>
        [global::System.Runtime.InteropServices.ComImportAttribute()]
        [global::System.Runtime.InteropServices.GuidAttribute("00020401-0000-0000-C000-000000000046")]
        [global::System.Runtime.InteropServices.InterfaceTypeAttribute(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        internal interface Interface
        {
            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetTypeAttr(global::Windows.Win32.System.Com.TYPEATTR** ppTypeAttr);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetTypeComp(global::Windows.Win32.System.Com.ITypeComp** ppTComp);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetFuncDesc(uint index, global::Windows.Win32.System.Com.FUNCDESC** ppFuncDesc);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetVarDesc(uint index, global::Windows.Win32.System.Com.VARDESC** ppVarDesc);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetNames(int memid, global::Windows.Win32.Foundation.BSTR* rgBstrNames, uint cMaxNames, uint* pcNames);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetRefTypeOfImplType(uint index, uint* pRefType);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetImplTypeFlags(uint index, global::Windows.Win32.System.Com.IMPLTYPEFLAGS* pImplTypeFlags);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetIDsOfNames(global::Windows.Win32.Foundation.PWSTR* rgszNames, uint cNames, int* pMemId);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT Invoke(void* pvInstance, int memid, global::Windows.Win32.System.Com.DISPATCH_FLAGS wFlags, global::Windows.Win32.System.Com.DISPPARAMS* pDispParams, global::Windows.Win32.System.Variant.VARIANT* pVarResult, global::Windows.Win32.System.Com.EXCEPINFO* pExcepInfo, uint* puArgErr);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetDocumentation(int memid, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.BSTR* pBstrName, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.BSTR* pBstrDocString, uint* pdwHelpContext, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.BSTR* pBstrHelpFile);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetDllEntry(int memid, global::Windows.Win32.System.Com.INVOKEKIND invKind, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.BSTR* pBstrDllName, [global::System.Runtime.InteropServices.Optional] global::Windows.Win32.Foundation.BSTR* pBstrName, ushort* pwOrdinal);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetRefTypeInfo(uint hRefType, global::Windows.Win32.System.Com.ITypeInfo** ppTInfo);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT AddressOfMember(int memid, global::Windows.Win32.System.Com.INVOKEKIND invKind, void** ppv);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT CreateInstance(global::Windows.Win32.System.Com.IUnknown* pUnkOuter, global::System.Guid* riid, void** ppvObj);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetMops(int memid, global::Windows.Win32.Foundation.BSTR* pBstrMops);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe global::Windows.Win32.Foundation.HRESULT GetContainingTypeLib(global::Windows.Win32.System.Com.ITypeLib** ppTLib, uint* pIndex);

            /// <summary>
            /// The three Release methods return void, not an HRESULT, so PreserveSig only stops the
            /// runtime from expecting an HRESULT return.
            /// </summary>
            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe void ReleaseTypeAttr(global::Windows.Win32.System.Com.TYPEATTR* pTypeAttr);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe void ReleaseFuncDesc(global::Windows.Win32.System.Com.FUNCDESC* pFuncDesc);

            [global::System.Runtime.InteropServices.PreserveSig]
            unsafe void ReleaseVarDesc(global::Windows.Win32.System.Com.VARDESC* pVarDesc);
        }
        /// <summary>
        /// Function table in slot order from QueryInterface_1 to ReleaseVarDesc_22. On a 64-bit
        /// process, Invoke_12 sits at byte offset 11 * 8 = 88.
        /// </summary>
        internal struct Vtbl
        {
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, Guid*, void**, global::Windows.Win32.Foundation.HRESULT> QueryInterface_1;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, uint> AddRef_2;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, uint> Release_3;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, global::Windows.Win32.System.Com.TYPEATTR**, global::Windows.Win32.Foundation.HRESULT> GetTypeAttr_4;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, global::Windows.Win32.System.Com.ITypeComp**, global::Windows.Win32.Foundation.HRESULT> GetTypeComp_5;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, uint, global::Windows.Win32.System.Com.FUNCDESC**, global::Windows.Win32.Foundation.HRESULT> GetFuncDesc_6;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, uint, global::Windows.Win32.System.Com.VARDESC**, global::Windows.Win32.Foundation.HRESULT> GetVarDesc_7;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, int, global::Windows.Win32.Foundation.BSTR*, uint, uint*, global::Windows.Win32.Foundation.HRESULT> GetNames_8;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, uint, uint*, global::Windows.Win32.Foundation.HRESULT> GetRefTypeOfImplType_9;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, uint, global::Windows.Win32.System.Com.IMPLTYPEFLAGS*, global::Windows.Win32.Foundation.HRESULT> GetImplTypeFlags_10;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, global::Windows.Win32.Foundation.PWSTR*, uint, int*, global::Windows.Win32.Foundation.HRESULT> GetIDsOfNames_11;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, void*, int, global::Windows.Win32.System.Com.DISPATCH_FLAGS, global::Windows.Win32.System.Com.DISPPARAMS*, global::Windows.Win32.System.Variant.VARIANT*, global::Windows.Win32.System.Com.EXCEPINFO*, uint*, global::Windows.Win32.Foundation.HRESULT> Invoke_12;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, int, global::Windows.Win32.Foundation.BSTR*, global::Windows.Win32.Foundation.BSTR*, uint*, global::Windows.Win32.Foundation.BSTR*, global::Windows.Win32.Foundation.HRESULT> GetDocumentation_13;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, int, global::Windows.Win32.System.Com.INVOKEKIND, global::Windows.Win32.Foundation.BSTR*, global::Windows.Win32.Foundation.BSTR*, ushort*, global::Windows.Win32.Foundation.HRESULT> GetDllEntry_14;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, uint, global::Windows.Win32.System.Com.ITypeInfo**, global::Windows.Win32.Foundation.HRESULT> GetRefTypeInfo_15;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, int, global::Windows.Win32.System.Com.INVOKEKIND, void**, global::Windows.Win32.Foundation.HRESULT> AddressOfMember_16;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, global::Windows.Win32.System.Com.IUnknown*, Guid*, void**, global::Windows.Win32.Foundation.HRESULT> CreateInstance_17;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, int, global::Windows.Win32.Foundation.BSTR*, global::Windows.Win32.Foundation.HRESULT> GetMops_18;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, global::Windows.Win32.System.Com.ITypeLib**, uint*, global::Windows.Win32.Foundation.HRESULT> GetContainingTypeLib_19;
            /// <summary>
            /// The last three entries return void, matching the Release methods in Interface, so
            /// nothing reports whether a release worked.
            /// </summary>
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, global::Windows.Win32.System.Com.TYPEATTR*, void> ReleaseTypeAttr_20;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, global::Windows.Win32.System.Com.FUNCDESC*, void> ReleaseFuncDesc_21;
            internal unsafe delegate* unmanaged[Stdcall]<global::Windows.Win32.System.Com.ITypeInfo*, global::Windows.Win32.System.Com.VARDESC*, void> ReleaseVarDesc_22;
        }
    }
}
