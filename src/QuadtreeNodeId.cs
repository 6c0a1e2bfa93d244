namespace RimeLib.Terrain.Frostbite3;

/// <summary>
/// Identifies a quadtree node by its level and its indices within that level.
/// </summary>
public class QuadtreeNodeId
{
    /// <summary>
    /// The offsets of the four children within their parent's doubled indices.
    /// </summary>
    public static readonly int[] m_QuadtreeNodeChildOffsetX = { 0, 1, 0, 1 };
    public static readonly int[] m_QuadtreeNodeChildOffsetY = { 0, 0, 1, 1 };

    public ushort Level { get; set; }
    public ushort IndexX { get; set; }
    public ushort IndexY { get; set; }

    public QuadtreeNodeId()
    {
    }

    public QuadtreeNodeId(QuadtreeNodeId p_Other)
    {
        Level = p_Other.Level;
        IndexX = p_Other.IndexX;
        IndexY = p_Other.IndexY;
    }
}
