/*
 * Replaces every object of the input SpatialHash with a square grid of copies around it and
 * outputs the result as a new hash for the rect. A disabled node, or one with no input, passes the
 * input through unchanged, possibly null. Copies keep the source's height, rotation and size and
 * get ids counting up from the source id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MapMagic;

[Serializable]
[GeneratorMenu(menu="CS", name = "LocalGridGenerator", disengageable = true)]
public class PropagateGenerator : Generator
{
	public int seed = 12345;
	public float sizeFactor;
	public float num = 10f;
	public float distance = 2f;


	public Input input = new Input(InoutType.Objects);
	public Output output = new Output(InoutType.Objects);

	
	public override IEnumerable<MapMagic.Generator.Input> Inputs () { yield return input; }
	public override IEnumerable<MapMagic.Generator.Output> Outputs () { yield return output; }

    public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, System.Func<float,bool> stop = null)
    {


        SpatialHash inputSpatialHash = (SpatialHash)input.GetObject(results);

        if (stop != null && stop(0)) return;

        if (!enabled || inputSpatialHash == null)
        {
        	output.SetObject(results, inputSpatialHash);
        	return;
        }

        SpatialHash spatialHash = new SpatialHash(new Vector2(rect.offset.x, rect.offset.z), rect.size.x, 16);


        int multiplierId = 0;

        // multiplierId is not reset per object, so with num 10 the first source yields ids s.id+0
        // to s.id+99 and the second s.id+100 to s.id+199.
        foreach (SpatialObject s in inputSpatialHash.AllObjs())
        {
            // The loops compare an int against a float, so a fractional num rounds up: 2.5 gives 3
            // by 3 copies.
            for (int x = 0; x < num; x++)
            	for (int y = 0; y < num; y++)
	            {
            		
	                // Offsets start at -num*distance/2 and step by distance; with num 10 and
	                // distance 2 they span -10 to 8, so the grid sits half a step toward the
	                // negative side.
	                Vector2 pos = s.pos + new Vector2(x * distance - num * 0.5f * distance, y * distance - num * 0.5f * distance);

	                // Positions outside the rect are clamped to 1.01 inside the edge rather than
	                // dropped, so copies that fall past a border pile up along it.
	                if (pos.x <= spatialHash.offset.x + 1.01f)
	                    pos.x = spatialHash.offset.x + 1.01f;

	                if (pos.y <= spatialHash.offset.y + 1.01f)
	                    pos.y = spatialHash.offset.y + 1.01f;

	                if (pos.x >= spatialHash.offset.x + spatialHash.size - 1.01f)
	                    pos.x = spatialHash.offset.x + spatialHash.size - 1.01f;

	                if (pos.y >= spatialHash.offset.y + spatialHash.size - 1.01f)
	                    pos.y = spatialHash.offset.y + spatialHash.size - 1.01f;


	
	                spatialHash.Add(pos,
	                    height: s.height,  
	                    rotation: s.rotation, 
	                    size: s.size,
	                    id: s.id + multiplierId);
	                    
	                 multiplierId++;
	            }
        }

        if (stop != null && stop(0)) return;
        output.SetObject(results, spatialHash);
    }




	public override void OnGUI(GeneratorsAsset gens)
    {
        layout.Par(20);
        input.DrawIcon(layout);
        output.DrawIcon(layout);
		layout.Par(5);

		layout.fieldSize = 0.65f;
		layout.Field(ref seed, label:"Seed");
		layout.Field(ref num, label:"Number");
		layout.Field(ref distance, label:"Distance");
		layout.Field(ref sizeFactor, label: "Size Factor");
	}
}
