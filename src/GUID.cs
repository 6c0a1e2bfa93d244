using RimeLib.IO;

namespace RimeLib.Frostbite;

/// <summary>
/// Represents a 16-byte identifier as it is stored in a stream.
/// </summary>
public class GUID
{
    private readonly byte[] m_Data;

    public GUID(RimeReader p_Reader)
    {
        m_Data = p_Reader.ReadBytes(16);
    }
}
