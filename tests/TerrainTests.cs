/*
 * Builds terrain streams by hand with a BinaryWriter and checks that TerrainStreamingTree and
 * HeightfieldTree read them back. WriteNode, WriteHeightfield and WriteTree produce the pieces,
 * and WriteStreamingTree wraps them in a header and a closing root node. Each test deserializes
 * through a RimeReader and checks the values read and that the whole stream was consumed.
 */
using RimeLib.IO;
using RimeLib.Terrain.Frostbite3;
using System;
using System.IO;
using Xunit;

namespace RimeLib.Terrain.Tests;

/// <summary>
/// Reads streams built with a <see cref="BinaryWriter"/> through both jobs.
/// </summary>
public class TerrainTests
{
    #region Non-Public Methods

    // A node, optionally with the second id, optionally followed by four leaf children of which
    // the third has the second id.
    private static void WriteNode(BinaryWriter p_Writer, bool p_SecondId, bool p_Children)
    {
        // The node's fixed values and 16-byte blocks are filler that no test asserts; only the
        // reader consuming exactly these bytes is checked.
        p_Writer.Write(7U);
        p_Writer.Write(new byte[16]);
        p_Writer.Write(p_SecondId);

        // The flag just written tells the reader whether the second value and block follow, so
        // writer and reader must agree on it.
        if (p_SecondId)
        {
            p_Writer.Write(8U);
            p_Writer.Write(new byte[16]);
        }

        p_Writer.Write(true);
        p_Writer.Write(p_Children);

        // Children are written with p_Children false, so recursion stops after one level: 1 + 4 =
        // 5 nodes.
        for (int _j = 0; p_Children && _j < 4; ++_j)
            WriteNode(p_Writer, _j == 2, false);
    }

    private static void WriteHeightfield(BinaryWriter p_Writer, uint p_MinMaxStackDepth, uint p_OccluderGridStackDepth)
    {
        p_Writer.Write(65U);
        p_Writer.Write(10U);
        p_Writer.Write(11U);
        // Written as an int rather than a uint; both take four little-endian bytes, and with 3
        // here the test expects ResourceBlurrinessFactor 8.
        p_Writer.Write(3);
        p_Writer.Write(655.35f);
        p_Writer.Write(1.0f);
        p_Writer.Write(2.0f);
        p_Writer.Write(true);
        p_Writer.Write(0.5f);
        p_Writer.Write(p_MinMaxStackDepth);
        p_Writer.Write(p_OccluderGridStackDepth);
        p_Writer.Write(33U);
        p_Writer.Write(2U);
        p_Writer.Write(64U);
        p_Writer.Write(0.25f);
        p_Writer.Write(21U);
        p_Writer.Write(5U);
        p_Writer.Write(2U);
        p_Writer.Write(0U);
        p_Writer.Write(1U);
        WriteNode(p_Writer, false, true);
    }

    private static void WriteTree(BinaryWriter p_Writer, byte p_Type, Action<BinaryWriter> p_Write)
    {
        // The payload goes to its own stream first, so its length is known before it is written as
        // the size prefix.
        MemoryStream _Data = new MemoryStream();
        p_Write(new BinaryWriter(_Data));
        p_Writer.Write(p_Type);
        // Layout of each raster tree: one type byte, a four-byte size, then exactly that many
        // payload bytes.
        p_Writer.Write((uint)_Data.Length);
        p_Writer.Write(_Data.ToArray());
    }

    private static MemoryStream WriteStreamingTree(Action<BinaryWriter> p_WriteTrees)
    {
        MemoryStream _Stream = new MemoryStream();
        BinaryWriter _Writer = new BinaryWriter(_Stream);
        _Writer.Write(128U);
        _Writer.Write(true);
        _Writer.Write(0.5f);
        _Writer.Write(0.75f);
        _Writer.Write(4U);
        _Writer.Write(9U);
        _Writer.Write(85U);
        _Writer.Write(true);
        p_WriteTrees(_Writer);
        // The End type byte closes the list of raster trees, and the streaming tree's root node
        // follows it.
        _Writer.Write((byte)RasterTree.RasterTreeTypes.End);
        WriteNode(_Writer, false, true);
        _Stream.Position = 0;
        return _Stream;
    }

    #endregion

    #region Public Methods

    [Fact]
    public void ReadsTerrainStreamingTreeWithItsRasterTrees()
    {
        MemoryStream _Stream = WriteStreamingTree(p_Writer =>
        {
            WriteTree(p_Writer, 0, p_Tree => WriteHeightfield(p_Tree, 3U, 2U));
            WriteTree(p_Writer, 1, p_Tree => WriteNode(p_Tree, true, true));
            // Type 3 has no enum member, so the reader must pass over its three bytes by the size
            // prefix, as the final position check shows.
            WriteTree(p_Writer, 3, p_Tree => p_Tree.Write(new byte[] { 0xFF, 0xFF, 0xFF }));
            WriteTree(p_Writer, 2, p_Tree => WriteNode(p_Tree, false, false));
        });
        TerrainStreamingTree _Tree = new TerrainStreamingTree();

        _Tree.Deserialize(new RimeReader(_Stream));

        Assert.Equal(128U, _Tree.UnblurredSamplesPerNodeSidePot);
        Assert.True(_Tree.TrackTextureDetailFalloff);
        Assert.Equal(0.5f, _Tree.InvisibleDetailReductionFactor);
        Assert.Equal(0.75f, _Tree.OccludedDetailReductionFactor);
        Assert.Equal(4U, _Tree.ResourceBlurriness);
        Assert.Equal(85U, _Tree.NodeCount);
        Assert.True(_Tree.FreeStreamingEnabled);
        // Four trees are written with types 0 to 3, yet five entries are expected, and the slot of
        // unknown type 3 stays null.
        Assert.Equal(5, _Tree.RasterTrees.Count);
        HeightfieldTree _Heightfield = Assert.IsType<HeightfieldTree>(_Tree.RasterTrees[0]);
        Assert.Equal(65U, _Heightfield.NodeSamplesPerSide);
        Assert.Equal(1U, _Heightfield.NodeBorderWidth);
        Assert.Equal(0.25f, _Heightfield.DensityMapResolutionRatio);
        Assert.Equal(42U, _Heightfield.MinMaxStackSize);
        Assert.IsType<TerrainMaterialTree>(_Tree.RasterTrees[1]);
        Assert.IsType<DestructionDepthTree>(_Tree.RasterTrees[2]);
        Assert.Null(_Tree.RasterTrees[3]);
        // Ending exactly at the stream's length shows that every size prefix and node was read,
        // with nothing over-read.
        Assert.Equal(_Stream.Length, _Stream.Position);
    }

    [Theory]
    [InlineData(3U, 2U, 42U, 13U)]
    [InlineData(0U, 0U, 0U, 0U)]
    public void ReadsHeightfieldTreeAndDerivesItsValues(uint p_MinMaxStackDepth, uint p_OccluderGridStackDepth, uint p_MinMaxStackSize, uint p_OccluderGridStackSize)
    {
        MemoryStream _Stream = new MemoryStream();
        WriteHeightfield(new BinaryWriter(_Stream), p_MinMaxStackDepth, p_OccluderGridStackDepth);
        _Stream.Position = 0;
        HeightfieldTree _Tree = new HeightfieldTree();

        _Tree.Deserialize(new RimeReader(_Stream));

        Assert.Equal(8U, _Tree.ResourceBlurrinessFactor);
        Assert.Equal(0.01f, _Tree.WorldScaleY, 6);
        Assert.Equal(7U, _Tree.PersistentNodeCount);
        Assert.Equal(p_MinMaxStackSize, _Tree.MinMaxStackSize);
        Assert.Equal(p_OccluderGridStackSize, _Tree.OccluderGridStackSize);
        Assert.Equal(_Stream.Length, _Stream.Position);
    }

    [Fact]
    public void RefusesRasterTreeOfSizeZero()
    {
        MemoryStream _Stream = WriteStreamingTree(p_Writer =>
        {
            p_Writer.Write((byte)RasterTree.RasterTreeTypes.TerrainMaterial);
            p_Writer.Write(0U);
        });

        // A raster tree that claims zero payload bytes must throw InvalidDataException rather than
        // be accepted as empty.
        Assert.Throws<InvalidDataException>(() => new TerrainStreamingTree().Deserialize(new RimeReader(_Stream)));
    }

    #endregion
}
