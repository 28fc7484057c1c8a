namespace Ionic.Zip
{
    /// <summary>
    /// Options for using Zip64 extensions when saving zip archives.
    /// </summary>
    public enum Zip64Option
    {
        /// <summary> 
        /// Default behavior. Same as Never.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Do not use Zip64 extensions when writing zip archives.
        /// </summary>
        Never = 0,

        /// <summary>
        /// Use Zip64 extensions as necessary.
        /// </summary>
        AsNecessary = 1,

        /// <summary>
        /// Always use Zip64 extensions when writing zip archives. 
        /// </summary>
        Always = 2
    }

    /// <summary>
    /// An enum that provides the various encryption algorithms supported by this library.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        /// <summary>
        /// No encryption at all.
        /// </summary>
        None = 0,

        /// <summary>
        /// Traditional or Classic pkzip encryption.
        /// </summary>
        PkzipWeak ,

        /// <summary>
        /// WinZip AES encryption (128 key bits).
        /// </summary>
        WinZipAes128,

        /// <summary>
        /// WinZip AES encryption (256 key bits).
        /// </summary>
        WinZipAes256,

        /// <summary>
        /// An encryption algorithm that is not supported by DotNetZip.
        /// </summary>
        Unsupported = 4,
    }

    /// <summary>
    /// An enum that specifies the source of the ZipEntry.
    /// </summary>
    public  enum ZipEntrySource
    {
        /// <summary>
        /// No source has been set for the ZipEntry.
        /// </summary>
        None,

        /// <summary>
        /// The entry data originated from the filesystem.
        /// </summary>
        FileSystem,

        /// <summary>
        /// The entry data originated from a stream.
        /// </summary>
        Stream,

        /// <summary>
        /// The entry data originated from a zip archive.
        /// </summary>
        ZipFile,

        /// <summary>
        /// The entry data is written by a <c>WriteDelegate</c>.
        /// </summary>
        WriteDelegate,

        /// <summary>
        /// The entry data is read from a stream opened and closed on demand.
        /// </summary>
        JitStream,

        /// <summary>
        /// The entry data is written through a zip output stream.
        /// </summary>
        ZipOutputStream,
    }


    /// <summary>
    /// An enum that indicates the action to take if an extracted file
    /// already exists. 
    /// </summary>
    public enum ExtractExistingFileAction
    {
        /// <summary>
        /// Throw an exception when extracting an entry would overwrite an
        /// existing file.
        /// </summary>
        Throw ,

        /// <summary>
        /// Overwrite the existing file silently. 
        /// </summary>
        OverwriteSilently,

        /// <summary>
        /// Do not overwrite the existing file. The existing file remains
        /// intact.
        /// </summary>
        DoNotOverwrite,

        /// <summary>
        /// Invoke the extract progress event for each entry that would
        /// overwrite an existing file.
        /// </summary>
        InvokeExtractProgressEvent,
    }

    /// <summary>
    /// An enum that indicates the action to take when an error is encountered
    /// while saving. 
    /// </summary>
    public enum ZipErrorAction
    {
        /// <summary>
        /// Throw an exception.
        /// </summary>
        Throw,

        /// <summary>
        /// Skip the file or directory that encountered the error, and
        /// continue saving.
        /// </summary>
        Skip,

        /// <summary>
        /// Try the operation again.
        /// </summary>
        Retry,
        
        /// <summary>
        /// Invokes the ZipError event. 
        /// </summary>
        InvokeErrorEvent,
    }
}
