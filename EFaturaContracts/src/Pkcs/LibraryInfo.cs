using System;
using EFaturaContracts.Native;

namespace EFaturaContracts.Pkcs
{
    /// <summary>
    /// Contains general information about Cryptoki.
    /// </summary>
    public class LibraryInfo
    {
        /// <summary>
        /// Contains the Cryptoki version - 2.20, 3.30 etc.
        /// </summary>
        public string CryptokiVersion
        {
            get { return _cryptokiVersion; }
        }
        private string _cryptokiVersion = null;

        /// <summary>
        /// Contains the Cryptoki manufacturer.
        /// </summary>
        public string ManufacturerId
        {
            get { return _manufacturerId; }
        }
        private string _manufacturerId = null;

        /// <summary>
        /// Contains the library flags.
        /// </summary>
        public uint Flags
        {
            get { return _flags; }
        }
        private uint _flags = 0;

        /// <summary>
        /// Contains the library description.
        /// </summary>
        public string LibraryDescription
        {
            get { return _libraryDescription; }
        }
        private string _libraryDescription = null;

        /// <summary>
        /// Contains the library version - 2.20, 3.30 etc..
        /// </summary>
        public string LibraryVersion
        {
            get { return _libraryVersion; }
        }
        private string _libraryVersion = null;

        /// <summary>
        /// Internal, so instances are built only inside this assembly from native CK_INFO data.
        /// Versions are turned into text such as 2.20. Manufacturer and description bytes are
        /// decoded as UTF-8.
        /// </summary>
        internal LibraryInfo(CK_INFO ck_info)
        {
            _cryptokiVersion = ConvertUtils.CkVersionToString(ck_info.CryptokiVersion);
            _manufacturerId = ConvertUtils.BytesToUtf8String(ck_info.ManufacturerId, true);            
            _flags = (uint)ck_info.Flags;
            _libraryDescription = ConvertUtils.BytesToUtf8String(ck_info.LibraryDescription, true);
            _libraryVersion = ConvertUtils.CkVersionToString(ck_info.LibraryVersion);
        }
    }
}
