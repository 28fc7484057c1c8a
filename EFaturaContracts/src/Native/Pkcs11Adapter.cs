// The PKCS#11 layer that NSlot, LibraryInfo and Mechanism use, handed on to the Pkcs11Interop
// package: its enums and low-level structures under the names the files use, and small adapters
// for the session, object handle and object attribute types.
global using CKA = Net.Pkcs11Interop.Common.CKA;
global using CKC = Net.Pkcs11Interop.Common.CKC;
global using CKK = Net.Pkcs11Interop.Common.CKK;
global using CKO = Net.Pkcs11Interop.Common.CKO;
global using CKM = Net.Pkcs11Interop.Common.CKM;
global using Memory = Net.Pkcs11Interop.Common.UnmanagedMemory;
global using CK_INFO = Net.Pkcs11Interop.LowLevelAPI80.CK_INFO;
global using CK_MECHANISM = Net.Pkcs11Interop.LowLevelAPI41.CK_MECHANISM;
global using CkmUtils = Net.Pkcs11Interop.LowLevelAPI41.CkmUtils;

using System;
using System.Collections.Generic;
using System.Linq;
using Net.Pkcs11Interop.HighLevelAPI;

namespace EFaturaContracts.Native
{
    /// <summary>
    /// An open PKCS#11 session; the package's session it wraps is in Inner.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public Session(ISession inner)
        {
            Inner = inner;
        }

        public ISession Inner { get; private set; }

        public List<ObjectHandle> FindAllObjects(List<ObjectAttribute> template)
        {
            var attributes = template.Select(t => t.ToPackage(Inner)).ToList();
            return Inner.FindAllObjects(attributes).Select(h => new ObjectHandle((uint)h.ObjectId)).ToList();
        }

        public List<ObjectAttribute> GetAttributeValue(ObjectHandle handle, List<CKA> attributes)
        {
            var packageHandle = Inner.Factories.ObjectHandleFactory.Create(handle.ObjectId);
            return Inner.GetAttributeValue(packageHandle, attributes).Select(a => new ObjectAttribute(a)).ToList();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    /// <summary>
    /// A token object handle.
    /// </summary>
    public sealed class ObjectHandle
    {
        public ObjectHandle(uint objectId)
        {
            ObjectId = objectId;
        }

        public uint ObjectId { get; private set; }
    }

    /// <summary>
    /// An attribute: a search template entry (numeric or boolean value) or a value read back.
    /// </summary>
    public sealed class ObjectAttribute
    {
        private readonly ulong _type;
        private readonly ulong? _number;
        private readonly bool? _flag;
        private readonly IObjectAttribute _read;

        public ObjectAttribute(CKA type, uint value) : this((uint)type, value) { }

        public ObjectAttribute(CKA type, bool value)
        {
            _type = (ulong)type;
            _flag = value;
        }

        public ObjectAttribute(uint type, uint value)
        {
            _type = type;
            _number = value;
        }

        internal ObjectAttribute(IObjectAttribute read)
        {
            _read = read;
        }

        /// <summary>
        /// Null when the token could not give the value.
        /// </summary>
        public string GetValueAsString()
        {
            return _read == null || _read.CannotBeRead ? null : _read.GetValueAsString();
        }

        /// <summary>
        /// Null when the token could not give the value.
        /// </summary>
        public byte[] GetValueAsByteArray()
        {
            return _read == null || _read.CannotBeRead ? null : _read.GetValueAsByteArray();
        }

        internal IObjectAttribute ToPackage(ISession session)
        {
            var factory = session.Factories.ObjectAttributeFactory;
            return _flag.HasValue ? factory.Create(_type, _flag.Value) : factory.Create(_type, _number.Value);
        }
    }

    /// <summary>
    /// Text conversions of the low-level structures.
    /// </summary>
    internal static class ConvertUtils
    {
        internal static string CkVersionToString(Net.Pkcs11Interop.LowLevelAPI80.CK_VERSION version)
        {
            return version.ToString();
        }

        internal static string BytesToUtf8String(byte[] value, bool trimEnd)
        {
            return Net.Pkcs11Interop.Common.ConvertUtils.BytesToUtf8String(value, trimEnd);
        }
    }
}
