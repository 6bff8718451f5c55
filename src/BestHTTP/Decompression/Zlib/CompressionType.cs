namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Explicit values 0 to 3 track deflate block progress inside the library.
    /// </summary>
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone = 1,
        FinishStarted = 2,
        FinishDone = 3
    }

    /// <summary>
    /// The compression level to be used when using a DeflateStream or GZipStream with CompressionMode.Compress.
    /// </summary>
    public enum CompressionLevel
    {
        /// <summary>
        /// None means that the data will be simply stored, with no change at all.
        /// If you are producing ZIPs for archival purposes, this is the best option, especially for files 
        /// already in a compressed format (like .jpg, .png, .mp3, etc).
        /// </summary>
        None = 0,

        /// <summary>
        /// Same as None.
        /// </summary>
        Level0 = 0,

        /// <summary>
        /// The fastest but least effective compression.
        /// </summary>
        BestSpeed = 1,

        /// <summary>
        /// A synonym for BestSpeed.
        /// </summary>
        Level1 = 1,

        /// <summary>
        /// Levels are the usual zlib range 0 to 9. Pairs such as None and Level0, or BestSpeed and
        /// Level1, share a value, so Enum.ToString may return either name for it.
        /// </summary>
        Level2 = 2,

        Level3 = 3,

        Level4 = 4,

        Level5 = 5,

        /// <summary>
        /// The default compression level, with a good balance of speed and compression efficiency. 
        /// </summary>
        Default = 6,

        /// <summary>
        /// A synonym for Default.
        /// </summary>
        Level6 = 6,

        /// <summary>
        /// Levels 7 and 8 spend more time than Default 6 for more compression.
        /// </summary>
        Level7 = 7,

        Level8 = 8,

        /// <summary>
        /// The "best" compression, where best means greatest compression and optimal speed. 
        /// </summary>
        BestCompression = 9,

        /// <summary>
        /// A synonym for BestCompression.
        /// </summary>
        Level9 = 9
    }


    /// <summary>
    /// An enum indicating the compression action that the CompressionStream will take on behalf of the application. 
    /// </summary>
    /// 
    /// <remarks>
    /// This enum is used when a compression stream is constructed (writing to the stream). 
    /// the indication is either to Compress or Decompress.
    /// </remarks>
    public enum CompressionMode
    {
        /// <summary>
        /// A constant indicating that the underlying CompressionStream will be used for compression.  Choose this value when
        /// writing a compressed stream. 
        /// </summary>
        Compress,

        /// <summary>
        /// A constant indicating that the underlying CompressionStream will be used for decompression.  Choose this value when
        /// Reading a compressed stream. 
        /// </summary>
        Decompress,
    }

    /// <summary>
    /// An enum to specify the compression strategy for the CompressionStream. 
    /// </summary>
    /// 
    /// <remarks>
    /// 
    /// <para>
    /// The <c>CompressionStrategy</c> enum specifies the strategy to be used during compression. 
    /// There is a tradeoff between the degree of compression that is achieved, and the amount of time necessary
    /// to perform the compression.  The <c>CompressionStrategy</c> enum expresses a strategy to 
    /// be used during the compression operation.  The use of different CompressionStrategy values does not affect
    /// the compressed output in any way, as far as can be determined by decompression.  Instead, the use of different
    /// strategy values simply affects the compression ratio, and the speed at which compression can be performed. 
    /// For most situations, the default strategy provides an adequate tradeoff between compression time and the
    /// degree of compression.
    /// </para>
    /// </remarks>
    /// 
    public enum CompressionStrategy
    {
        /// <summary>
        /// The default strategy is probably the best for most situations.
        /// </summary>
        Default = 0,

        /// <summary>
        /// The Filtered strategy is intended to be used most effectively with data produced by a filter or predictor.  By
        /// this definition, filtered data consists mostly of small values with a somewhat random distribution.  In this case, 
        /// the compression algorithm is tuned to compress them better.  The effect of Filtered is to force more Huffman 
        /// coding and less string matching; it is a half-step between Default and HuffmanOnly.
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// Using HuffmanOnly will force the compressor to do Huffman encoding only, with no string matching.
        /// </summary>
        HuffmanOnly = 2,
    }

    /// <summary>
    /// Internal choice of deflate routine, with implicit values 0 to 2.
    /// </summary>
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }

    /// <summary>
    /// Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    /// The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        /// <summary>A flush type that indicates flushing has zero effect.</summary> 
        None,

        /// <summary>A flush type that is used to finish a block of data.</summary>
        Partial,

        /// <summary>
        /// A flush type that is used to flush all pending data.
        /// </summary>
        Sync,

        /// <summary>
        /// Flushing is not currently supported.
        /// </summary>
        Full,

        /// <summary>
        /// A flush type that signals that the end of the data has been reached.  Trying to 
        /// flush with FlushType.Finish may cause an exception in future versions of DotNetZip.
        /// </summary>
        Finish
    }
}
