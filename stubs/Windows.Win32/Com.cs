// Stands in for the CsWin32 source generator's output (Microsoft.Windows.CsWin32), which is not available here.
// Holds only the raw members and types that src/Windows/Win32/System/Com/Native.cs calls or names.
// Raw members whose friendly callers drop the result throw on a failing HRESULT instead.

using global::System.Runtime.CompilerServices;
using global::System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using ComTypes = global::System.Runtime.InteropServices.ComTypes;

namespace Windows.Win32.System.Com
{
    /// <summary>Marks a struct that stands for a COM interface; its IID is the struct's [Guid].</summary>
    internal interface IComIID { }

    internal unsafe partial struct IStream
    {
        private IStream* Self => (IStream*)Unsafe.AsPointer(ref this);

        internal HRESULT QueryInterface(global::System.Guid* riid, void** ppvObject)
            => ((Vtbl*)lpVtbl)->QueryInterface_1(Self, riid, ppvObject);

        internal HRESULT Read(void* pv, uint cb, uint* pcbRead)
            => ((Vtbl*)lpVtbl)->Read_4(Self, pv, cb, pcbRead);

        internal HRESULT Write(void* pv, uint cb, uint* pcbWritten)
            => ((Vtbl*)lpVtbl)->Write_5(Self, pv, cb, pcbWritten);

        internal void Seek(long dlibMove, global::System.IO.SeekOrigin dwOrigin, ulong* plibNewPosition)
            => ((Vtbl*)lpVtbl)->Seek_6(Self, dlibMove, dwOrigin, plibNewPosition).ThrowOnFailure();

        internal void CopyTo(IStream* pstm, ulong cb, ulong* pcbRead, ulong* pcbWritten)
            => ((Vtbl*)lpVtbl)->CopyTo_8(Self, pstm, cb, pcbRead, pcbWritten).ThrowOnFailure();

        internal void Stat(STATSTG* pstatstg, uint grfStatFlag)
            => ((Vtbl*)lpVtbl)->Stat_13(Self, pstatstg, grfStatFlag).ThrowOnFailure();
    }

    internal unsafe partial struct ITypeComp
    {
        private ITypeComp* Self => (ITypeComp*)Unsafe.AsPointer(ref this);

        internal HRESULT QueryInterface(global::System.Guid* riid, void** ppvObject)
            => ((Vtbl*)lpVtbl)->QueryInterface_1(Self, riid, ppvObject);

        internal void Bind(PWSTR szName, uint lHashVal, ushort wFlags, ITypeInfo** ppTInfo, DESCKIND* pDescKind, BINDPTR* pBindPtr)
            => ((Vtbl*)lpVtbl)->Bind_4(Self, szName, lHashVal, wFlags, ppTInfo, pDescKind, pBindPtr).ThrowOnFailure();
    }

    internal unsafe partial struct ITypeInfo
    {
        private ITypeInfo* Self => (ITypeInfo*)Unsafe.AsPointer(ref this);
        private Vtbl* V => (Vtbl*)lpVtbl;

        internal HRESULT QueryInterface(global::System.Guid* riid, void** ppvObject) => V->QueryInterface_1(Self, riid, ppvObject);
        internal void GetTypeAttr(TYPEATTR** ppTypeAttr) => V->GetTypeAttr_4(Self, ppTypeAttr).ThrowOnFailure();
        internal void GetFuncDesc(uint index, FUNCDESC** ppFuncDesc) => V->GetFuncDesc_6(Self, index, ppFuncDesc).ThrowOnFailure();
        internal void GetVarDesc(uint index, VARDESC** ppVarDesc) => V->GetVarDesc_7(Self, index, ppVarDesc).ThrowOnFailure();
        internal void GetNames(int memid, BSTR* rgBstrNames, uint cMaxNames, uint* pcNames) => V->GetNames_8(Self, memid, rgBstrNames, cMaxNames, pcNames).ThrowOnFailure();
        internal void GetRefTypeOfImplType(uint index, uint* pRefType) => V->GetRefTypeOfImplType_9(Self, index, pRefType).ThrowOnFailure();
        internal void GetImplTypeFlags(uint index, IMPLTYPEFLAGS* pImplTypeFlags) => V->GetImplTypeFlags_10(Self, index, pImplTypeFlags).ThrowOnFailure();
        internal void GetIDsOfNames(PWSTR* rgszNames, uint cNames, int* pMemId) => V->GetIDsOfNames_11(Self, rgszNames, cNames, pMemId).ThrowOnFailure();

        internal void Invoke(void* pvInstance, int memid, DISPATCH_FLAGS wFlags, DISPPARAMS* pDispParams, Windows.Win32.System.Variant.VARIANT* pVarResult, EXCEPINFO* pExcepInfo, uint* puArgErr)
            => V->Invoke_12(Self, pvInstance, memid, wFlags, pDispParams, pVarResult, pExcepInfo, puArgErr).ThrowOnFailure();

        internal void GetDocumentation(int memid, BSTR* pBstrName, BSTR* pBstrDocString, uint* pdwHelpContext, BSTR* pBstrHelpFile)
            => V->GetDocumentation_13(Self, memid, pBstrName, pBstrDocString, pdwHelpContext, pBstrHelpFile).ThrowOnFailure();

        internal void GetDllEntry(int memid, INVOKEKIND invKind, BSTR* pBstrDllName, BSTR* pBstrName, ushort* pwOrdinal)
            => V->GetDllEntry_14(Self, memid, invKind, pBstrDllName, pBstrName, pwOrdinal).ThrowOnFailure();

        internal void AddressOfMember(int memid, INVOKEKIND invKind, void** ppv) => V->AddressOfMember_16(Self, memid, invKind, ppv).ThrowOnFailure();
        internal void CreateInstance(IUnknown* pUnkOuter, global::System.Guid* riid, void** ppvObj) => V->CreateInstance_17(Self, pUnkOuter, riid, ppvObj).ThrowOnFailure();
        internal void GetMops(int memid, BSTR* pBstrMops) => V->GetMops_18(Self, memid, pBstrMops).ThrowOnFailure();
        internal void GetContainingTypeLib(ITypeLib** ppTLib, uint* pIndex) => V->GetContainingTypeLib_19(Self, ppTLib, pIndex).ThrowOnFailure();
        internal void ReleaseTypeAttr(TYPEATTR* pTypeAttr) => V->ReleaseTypeAttr_20(Self, pTypeAttr);
        internal void ReleaseFuncDesc(FUNCDESC* pFuncDesc) => V->ReleaseFuncDesc_21(Self, pFuncDesc);
        internal void ReleaseVarDesc(VARDESC* pVarDesc) => V->ReleaseVarDesc_22(Self, pVarDesc);
    }

    [Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
    internal partial struct ISequentialStream
    {
        [ComImport]
        [Guid("0C733A30-2A1C-11CE-ADE5-00AA0044773D")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface Interface
        {
            [PreserveSig] unsafe HRESULT Read(void* pv, uint cb, [Optional] uint* pcbRead);
            [PreserveSig] unsafe HRESULT Write(void* pv, uint cb, [Optional] uint* pcbWritten);
        }
    }

    // Only ever handled through pointers the callee owns, so no fields are declared.
    [Guid("00000000-0000-0000-C000-000000000046")] internal struct IUnknown { }
    /// <summary>
    /// Declared with only its IID and no methods, unlike the real ITypeLib interface, so code built
    /// against this stub can only pass its pointer along.
    /// </summary>
    [Guid("00020402-0000-0000-C000-000000000046")] internal struct ITypeLib { }
    /// <summary>
    /// Empty, unlike the SDK's TYPEATTR with its fields, so sizeof gives 1 here and nothing can be
    /// read through a pointer to it; FUNCDESC and VARDESC below are empty in the same way.
    /// </summary>
    internal struct TYPEATTR { }
    internal struct FUNCDESC { }
    internal struct VARDESC { }

    /// <summary>objidl.h layout: 80 bytes on 64-bit, 72 on 32-bit.</summary>
    internal struct STATSTG
    {
        internal PWSTR pwcsName;   // CoTaskMemAlloc'ed by the callee unless STATFLAG_NONAME; the caller frees it.
        internal uint type;
        internal ulong cbSize;
        internal ComTypes.FILETIME mtime;
        internal ComTypes.FILETIME ctime;
        internal ComTypes.FILETIME atime;
        internal uint grfMode;
        internal uint grfLocksSupported;
        internal global::System.Guid clsid;
        internal uint grfStateBits;
        internal uint reserved;
    }

    /// <summary>
    /// DESCKIND_MAX, the last member of the SDK enum, is not declared in this stub.
    /// </summary>
    internal enum DESCKIND
    {
        DESCKIND_NONE = 0,
        DESCKIND_FUNCDESC = 1,
        DESCKIND_VARDESC = 2,
        DESCKIND_TYPECOMP = 3,
        DESCKIND_IMPLICITAPPOBJ = 4,
    }

    /// <summary>Pointer-sized union; the DESCKIND from Bind says which member is valid.</summary>
    [StructLayout(LayoutKind.Explicit)]
    internal unsafe struct BINDPTR
    {
        [FieldOffset(0)] internal FUNCDESC* lpfuncdesc;
        [FieldOffset(0)] internal VARDESC* lpvardesc;
        [FieldOffset(0)] internal ITypeComp* lptcomp;
    }

    [global::System.Flags]
    internal enum IMPLTYPEFLAGS
    {
        IMPLTYPEFLAG_FDEFAULT = 1,
        IMPLTYPEFLAG_FSOURCE = 2,
        IMPLTYPEFLAG_FRESTRICTED = 4,
        IMPLTYPEFLAG_FDEFAULTVTABLE = 8,
    }

    [global::System.Flags]
    internal enum DISPATCH_FLAGS : ushort
    {
        DISPATCH_METHOD = 1,
        DISPATCH_PROPERTYGET = 2,
        DISPATCH_PROPERTYPUT = 4,
        DISPATCH_PROPERTYPUTREF = 8,
    }

    internal enum INVOKEKIND
    {
        INVOKE_FUNC = 1,
        INVOKE_PROPERTYGET = 2,
        INVOKE_PROPERTYPUT = 4,
        INVOKE_PROPERTYPUTREF = 8,
    }

    /// <summary>oaidl.h layout: 24 bytes on 64-bit, 16 on 32-bit.</summary>
    internal unsafe struct DISPPARAMS
    {
        internal Windows.Win32.System.Variant.VARIANT* rgvarg;   // arguments in reverse order
        internal int* rgdispidNamedArgs;
        internal uint cArgs;
        internal uint cNamedArgs;
    }

    /// <summary>oaidl.h layout: 64 bytes on 64-bit, 32 on 32-bit. The BSTRs are the caller's to free.</summary>
    internal unsafe struct EXCEPINFO
    {
        internal ushort wCode;
        internal ushort wReserved;
        internal BSTR bstrSource;
        internal BSTR bstrDescription;
        internal BSTR bstrHelpFile;
        internal uint dwHelpContext;
        internal void* pvReserved;
        internal delegate* unmanaged[Stdcall]<EXCEPINFO*, HRESULT> pfnDeferredFillIn;
        internal int scode;
    }
}

namespace Windows.Win32.System.Variant
{
    /// <summary>
    /// oaidl.h layout: a VARTYPE and three reserved words, then an 8-aligned union as wide as its
    /// largest member, the BRECORD pair of pointers: 24 bytes on 64-bit, 16 on 32-bit. (DECIMAL,
    /// which overlays the whole 16 bytes, is left out.)
    /// </summary>
    internal unsafe struct VARIANT
    {
        internal ushort vt;
        internal ushort wReserved1;
        internal ushort wReserved2;
        internal ushort wReserved3;
        internal Value data;

        [StructLayout(LayoutKind.Explicit)]
        internal struct Value
        {
            [FieldOffset(0)] internal long llVal;
            [FieldOffset(0)] internal int lVal;
            [FieldOffset(0)] internal double dblVal;
            [FieldOffset(0)] internal short boolVal;
            [FieldOffset(0)] internal BSTR bstrVal;
            [FieldOffset(0)] internal Windows.Win32.System.Com.IUnknown* punkVal;
            [FieldOffset(0)] internal void* byref;
            [FieldOffset(0)] internal Record record;
        }

        internal struct Record
        {
            internal void* pvRecord;
            internal void* pRecInfo;
        }
    }
}
