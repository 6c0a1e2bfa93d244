using RimeLib.IO;

namespace RimeLib.Frostbite.Core;

/// <summary>
/// Represents an object that is read from a stream.
/// </summary>
public interface IFbSerializable
{
    void Deserialize(RimeReader p_Reader);
}
