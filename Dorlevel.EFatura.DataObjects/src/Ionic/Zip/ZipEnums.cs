/*
 * Declares the delegates and enums through which callers shape archive entries. They set where
 * entry content comes from (a stream opened by OpenDelegate and closed by CloseDelegate, or one
 * written by WriteDelegate), how each entry is compressed, which timestamps are stored and which
 * optional features are used. SetCompressionCallback links the zip layer to Ionic.Zlib by
 * returning a CompressionLevel for each file. In ZipOption, Default and Never both equal 0, so
 * they are the same value and cannot be told apart at run time.
 */
using System;

namespace Ionic.Zip
{
    /// <summary>
    /// AddOnly is 0, so a field of this type defaults to it; AddOrUpdate takes the next value, 1.
    /// </summary>
    internal enum AddOrUpdateAction
    {
        AddOnly = 0,
        AddOrUpdate
    }

    /// <summary>
    /// Closes the stream that was opened for an entry.
    /// </summary>
    public delegate void CloseDelegate(string entryName, System.IO.Stream stream);

    /// <summary>
    /// Opens a stream that supplies the content of an entry.
    /// </summary>
    public delegate System.IO.Stream OpenDelegate(string entryName);

    /// <summary>
    /// Writes the content of an entry to the given stream.
    /// </summary>
    public delegate void WriteDelegate(string entryName, System.IO.Stream stream);

    /// <summary>
    /// Chooses the compression level for a file being added to an archive.
    /// </summary>
    public delegate Ionic.Zlib.CompressionLevel SetCompressionCallback(string localFileName, string fileNameInArchive);

    /// <summary>
    /// The compression method used for an entry.
    /// </summary>
    public enum CompressionMethod
    {
        /// <summary>
        /// The data is stored without compression.
        /// </summary>
        None = 0,

        /// <summary>
        /// The data is compressed with Deflate.
        /// </summary>
        Deflate = 8,

        /// <summary>
        /// The data is compressed with BZip2.
        /// </summary>
        BZip2 = 12
    }

    /// <summary>
    /// Two implicit values, Encrypt 0 and Decrypt 1, so default(CryptoMode) is Encrypt.
    /// </summary>
    internal enum CryptoMode
    {
        Encrypt,
        Decrypt
    }

    /// <summary>
    /// The kind of self-extracting archive to produce.
    /// </summary>
    public enum SelfExtractorFlavor
    {
        /// <summary>
        /// A console application.
        /// </summary>
        ConsoleApplication = 0,

        /// <summary>
        /// A Windows Forms application.
        /// </summary>
        WinFormsApplication
    }

    /// <summary>
    /// The timestamp formats stored for an entry.
    /// </summary>
    [Flags]
    public enum ZipEntryTimestamp
    {
        /// <summary>
        /// No timestamp.
        /// </summary>
        None = 0,

        /// <summary>
        /// DOS timestamp.
        /// </summary>
        DOS = 1,

        /// <summary>
        /// Windows timestamp.
        /// </summary>
        Windows = 2,

        /// <summary>
        /// Unix timestamp.
        /// </summary>
        Unix = 4,

        /// <summary>
        /// InfoZip timestamp.
        /// </summary>
        InfoZip1 = 8
    }

    /// <summary>
    /// Options for using optional zip features when saving.
    /// </summary>
    public enum ZipOption
    {
        /// <summary>
        /// Default behavior. Same as Never.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Never use the option.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Use the option as necessary.
        /// </summary>
        AsNecessary = 1,

        /// <summary>
        /// Always use the option.
        /// </summary>
        Always = 2
    }
}
