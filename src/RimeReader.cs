using System.IO;

namespace RimeLib.IO;

/// <summary>
/// Reads little-endian values from a stream.
/// </summary>
public class RimeReader : BinaryReader
{
    public RimeReader(Stream p_Stream) : base(p_Stream)
    {
    }

    #region Public Methods

    /// <summary>
    /// Reads one byte; any non-zero value is true.
    /// </summary>
    public bool ReadBool() => ReadByte() != 0;

    /// <summary>
    /// Moves the position within the underlying stream.
    /// </summary>
    public void Seek(long p_Offset, SeekOrigin p_Origin) => BaseStream.Seek(p_Offset, p_Origin);

    #endregion
}
