/*
 * Declares the settings and status values of the deflate codec: which stream format to wrap, how
 * hard to compress, whether to compress or decompress, which strategy and which flush to apply,
 * plus internal block states and fixed limits. CompressionLevel gives several names to one number:
 * Level0 equals None, Level1 BestSpeed, Level6 Default and Level9 BestCompression, and any int
 * from 0 to 9 casts onto a named level. ZlibConstants sets the window to 15 bits, a 32768-byte
 * window, and a default working buffer of 16384 bytes, sixteen times the 1024-byte minimum. The
 * three error codes are negative; the other status codes are zero or above.
 */
namespace Ionic.Zlib
{
    /// <summary>
    /// The three values are consecutive but start far from 0, so default(ZlibStreamFlavor) is 0 and
    /// matches none of them.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952
    }

    /// <summary>
    /// A number indicating the relative "effort" the library should use when using Deflate for compression.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary> None means that the data will be simply stored, with no change at all. </summary>
        None = 0,
        /// <summary> Same as None. </summary>
        Level0 = 0,

        /// <summary> The fastest compression (Same as BestSpeed). This is the recommened setting if you prefer speed over size.</summary>
        BestSpeed = 1,
        /// <summary> The fastest compression. </summary>
        Level1 = 1,

        /// <summary>
        /// Levels 2 to 5 lie between BestSpeed (1) and Default (6) and have no other names.
        /// </summary>
        Level2 = 2,

        Level3 = 3,

        Level4 = 4,

        /// <summary>
        /// One step below Default (6); casting the int 5 to CompressionLevel yields this member.
        /// </summary>
        Level5 = 5,

        /// <summary> The default compression level. This level is suitable for general-purpose compression. </summary>
        Default = 6,
        /// <summary> The default compression level. </summary>
        Level6 = 6,

        /// <summary>
        /// Levels 7 and 8 lie between Default (6) and BestCompression (9) and have no alias names.
        /// </summary>
        Level7 = 7,

        Level8 = 8,

        /// <summary> The highest compression. This setting tells the compressor it is OK to take as long as needed to compress the file,
        /// as small as possible. This is the recommended setting if you are looking for the most compressed file.</summary>
        BestCompression = 9,
        /// <summary> The highest compression. </summary>
        Level9 = 9
    }

    /// <summary>
    /// An enum to specify the direction of transcoding - whether to compress or decompress.
    /// </summary>
    public enum CompressionMode
    {
        /// <summary>
        /// The codec will be used for compression. 
        /// </summary>
        Compress,
        /// <summary>
        /// The codec will be used for decompression.
        /// </summary>
        Decompress
    }

    /// <summary>
    /// The strategy the compressor uses when compressing.
    /// </summary>
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for general-purpose compression.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Filtered strategy.
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// Use Huffman encoding only (no string match) when compressing.
        /// </summary>
        HuffmanOnly = 2
    }

    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    public enum FlushType
    {
        /// <summary>No flush at all.</summary>
        None,

        /// <summary>Closes the current block, but doesn't flush it to
        /// the output.
        /// </summary>
        Partial,

        /// <summary>
        /// Use this during compression to specify that all pending output should be
        /// flushed to the output buffer and the output should be aligned on a byte
        /// boundary.
        /// </summary>
        Sync,

        /// <summary>
        /// Use this during compression to specify that all output should be flushed, as
        /// with <c>FlushType.Sync</c>, but also, the compression state should be reset
        /// so that decompression can restart from this point.
        /// </summary>
        Full,

        /// <summary>Signals the end of the compression/decompression stream.</summary>
        Finish,
    }

    /// <summary>
    /// Three implicit values, Store 0, Fast 1 and Slow 2, so default(DeflateFlavor) is Store.
    /// </summary>
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }

    /// <summary>
    /// NeedMore is set to 0 and the rest follow as 1, 2 and 3, so an unset BlockState reads as
    /// NeedMore.
    /// </summary>
    internal enum BlockState
    {
        /// <summary>
        /// Block is not completed, need more input or more output. 
        /// </summary>
        NeedMore = 0,

        /// <summary>
        /// Block is finished and flushed.
        /// </summary>
        BlockDone,

        /// <summary>
        /// FinishStarted and Finish not done, need more output
        /// </summary>
        FinishStarted,

        /// <summary>
        /// Finish done. Accept no more input or output.
        /// </summary>
        FinishDone
    }

    /// <summary>
    /// Constants used by the Zlib implementation.
    /// </summary>
    public static class ZlibConstants
    {
        /// <summary>
        /// The maximum number of window bits for the Deflate algorithm.
        /// </summary>
        public const int WindowBitsMax = 15;    // 32K LZ77 window

        /// <summary>
        /// The default number of window bits for the Deflate algorithm.
        /// </summary>
        public const int WindowBitsDefault = WindowBitsMax;

        /// <summary>indicates everything is A-OK</summary>
        public const int Z_OK = 0;

        /// <summary>Indicates that the last operation reached the end of the stream.</summary>
        public const int Z_STREAM_END = 1;

        /// <summary>The operation ended in need of a dictionary.</summary>
        public const int Z_NEED_DICT = 2;

        /// <summary>There was an error with the stream - not enough data, not open and readable, etc.</summary>
        public const int Z_STREAM_ERROR = -2;

        /// <summary>There was an error with the data - not enough data, bad data, etc.</summary>
        public const int Z_DATA_ERROR = -3;

        /// <summary>There was an error with the working buffer.</summary>
        public const int Z_BUF_ERROR = -5;

        /// <summary>The size of the working buffer used in the streams.</summary>
        public const int WorkingBufferSizeDefault = 16384;

        /// <summary>The minimum size of the working buffer used in the streams.</summary>
        public const int WorkingBufferSizeMin = 1024;
    }
}
