/*
 * Scatters objects on an evenly spaced square lattice over one terrain rect and outputs them as a
 * SpatialHash. Generate reads the optional probability map and builds a fresh hash covering the
 * rect. It seeds a random source from this node, the graph and the rect, then hands all of them to
 * RandomScatter, which fills the hash. Nothing is output when the node is disabled or stop reports
 * cancellation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MapMagic;

[Serializable]
[GeneratorMenu(menu="CS", name = "GridGenerator", disengageable = true)]
public class GridGenerator : Generator
{
	
	public Transform prefab;
	
	public int seed = 12345;
	public float candidatesNum = 10f;
	public float number = 10f;
	public int safeBorders = 2; //(in cells)

    public Input probability = new Input(InoutType.Map); //if no input connected, will be ignored
	public Output output = new Output(InoutType.Objects);

    /// <summary>
    /// Replaced by a new hash on every Generate call; RandomScatter works on whichever hash is
    /// passed to it.
    /// </summary>
    SpatialHash spatialHash;
    
    public Coord resolution = new Coord(0, 0);

	
	public override IEnumerable<MapMagic.Generator.Input> Inputs () { yield return probability; }
	public override IEnumerable<MapMagic.Generator.Output> Outputs () { yield return output; }

    public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, System.Func<float,bool> stop = null)
    {

        Matrix probMatrix = (Matrix)probability.GetObject(results);
        
        if (!enabled || (stop != null && stop(0))) return;

        spatialHash = new SpatialHash(new Vector2(rect.offset.x, rect.offset.z), rect.size.x, 16);
        // Mixing the graph seed, this node's seed and the rect's seed gives each chunk its own
        // repeatable draws.
        InstanceRandom rnd = new InstanceRandom(seed + this.seed + terrainSize.Seed(rect), 100);

        // The cast drops the fraction, so 10.9 gives a 10 by 10 lattice.
        int numberInt = (int)number;


        RandomScatter(numberInt, spatialHash, rnd, probMatrix, stop);


        if (stop != null && stop(0)) return;
        output.SetObject(results, spatialHash);
    }

    public void RandomScatter(int count, SpatialHash spatialHash, InstanceRandom rnd, Matrix probMatrix, System.Func<float,bool> stop = null)
    {
        for (int x = 0; x < count; x++)
            for (int z = 0; z < count; z++)
            {
                // Points step size/count apart on each axis, starting at offset+1; with size 100
                // and count 10 they fall at offset+1, +11, up to +91.
                Vector2 pos = new Vector2(x * spatialHash.size / count, z * spatialHash.size / count);
                pos += new Vector2(spatialHash.offset.x + 1, spatialHash.offset.y + 1);

                // Points within safeBorders of an edge are dropped; with the default 2, the first
                // row and column at offset+1 are always removed.
                if (pos.x < spatialHash.offset.x + safeBorders || pos.y < spatialHash.offset.y + safeBorders || pos.x > spatialHash.offset.x + spatialHash.size - safeBorders || pos.y > spatialHash.offset.y + spatialHash.size - safeBorders)
                    continue;

                // Without a map every point is kept and no random number is drawn. With a map, a
                // point survives only when the map value there reaches a random draw plus 0.0001,
                // so low values keep fewer points.
                if (probMatrix == null || probMatrix[pos] >= rnd.Random() + 0.0001f)
                    spatialHash.Add(pos,
                        height: 0,
                        rotation: 0,
                        size: 1,
                        id: -1);

            }
    }

    

	public override void OnGUI(GeneratorsAsset gens)
    {
        layout.Par(20);
        probability.DrawIcon(layout);
        output.DrawIcon(layout);
		layout.Par(5);

		layout.Field(ref seed, label:"Seed");
		layout.Field(ref number, label:"Number");
		// min 0 keeps the border margin from going negative in the editor.
		layout.Field(ref safeBorders, label: "Safe Borders", min:0);
		layout.Field(ref resolution, label: "Resolution");
	}
}
