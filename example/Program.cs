/*
 * Opens the file named by the first argument, reads it as a TerrainStreamingTree and prints every
 * public property through reflection. Each non-null raster tree is then printed the same way under
 * its type name, followed by the bytes read against the file length.
 */
using RimeLib.IO;
using RimeLib.Terrain.Frostbite3;
using System;
using System.IO;
using System.Reflection;

// Reads the terrain streaming tree file named by the first argument and prints what it holds.
using FileStream _Stream = File.OpenRead(args[0]);
TerrainStreamingTree _Tree = new TerrainStreamingTree();
_Tree.Deserialize(new RimeReader(_Stream));

Print(_Tree);

foreach (RasterTree? _RasterTree in _Tree.RasterTrees)
{
    if (_RasterTree == null)
        continue;

    Console.WriteLine();
    Console.WriteLine(_RasterTree.GetType().Name);
    Print(_RasterTree);
}

Console.WriteLine();
Console.WriteLine($"Read {_Stream.Position} of {_Stream.Length} bytes.");

static void Print(object p_Object)
{
    foreach (PropertyInfo _Property in p_Object.GetType().GetProperties())
    {
        // The raster trees are printed one by one below, so the list itself is skipped.
        if (_Property.Name != nameof(TerrainStreamingTree.RasterTrees))
            Console.WriteLine($"  {_Property.Name} = {_Property.GetValue(p_Object)}");
    }
}
