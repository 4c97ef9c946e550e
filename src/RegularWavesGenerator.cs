/*
 * Builds a map of smooth sine and cosine waves across the rect, rescales it between low and high,
 * clamps it to 0..1 and optionally masks it. When the input map is connected, its value at each
 * cell shifts the phase of both waves; without it a fresh matrix stands in. A disabled node
 * outputs an empty matrix for the rect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MapMagic;


[Serializable]
[GeneratorMenu (menu="CS", name = "Regular Waves", disengageable = true, helpLink = "https://gitlab.com/denispahunov/mapmagic/wikis/map_generators/noise" )]
public class RegularWavesGenerator : Generator
{
	public int seed = 12345;
	public float high = 1;
	public float low = 0;
	public float size = 200;
	public Type type = Type.Unity;
	public float detail = 0.5f;
	public float turbulence = 0;

	public Coord offset = new Coord(0,0);
	public Input input = new Input(InoutType.Map);
	public Input maskIn = new Input(InoutType.Map);
	public Output output = new Output(InoutType.Map);

	public enum Type { Unity, Linear, Perlin, Simplex }

	public override IEnumerable<Input> Inputs() { yield return input; yield return maskIn; }
	public override IEnumerable<Output> Outputs () { yield return output; }

    public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, Func<float, bool> stop = null)
    {
    	//get input matrix
    	Matrix inputMatrix = (Matrix)input.GetObject(results);
		if (inputMatrix != null) inputMatrix = inputMatrix.Copy();
		else inputMatrix = new Matrix(rect);

		//creating the result matrix
		Matrix resMatrix = new Matrix(rect);
		Matrix maskMatrix = (Matrix)maskIn.GetObject(results);
		
		//if not enabled - returning the empty result matrix
        if (!enabled) { output.SetObject(results, resMatrix); return; }
			

		if (stop != null && stop(0)) return;

        float lowHigh = high - low;
        
        

        Coord min = resMatrix.rect.Min;
        Coord max = resMatrix.rect.Max;

        // x and z run over the rect's own coordinates rather than from zero, so the waves continue
        // across neighbouring rects.
        for (int x = min.x; x < max.x; x++)
            for (int z = min.z; z < max.z; z++)
            {
                // Each wave adds up to ±0.25 around 0.25, so val spans -0.25 to 0.75 before
                // scaling. At x = z = 0 with no offset or input it is 0.25·sin 0 + 0.25·cos 0 +
                // 0.25 = 0.5. One full wave spans 2π·size cells, about 1257 for size 200.
                float val = Mathf.Sin((x + offset.x + inputMatrix[x,z]) / size) * 0.25f +
                    Mathf.Cos((z + offset.z + inputMatrix[x,z]) / size) * 0.25f +
                    0.25f;
                
                // With the defaults high 1 and low 0 this leaves val unchanged; high 2 and low 0
                // double it to -0.5..1.5.
                val = val * lowHigh + low;

                // Clamping comes before masking, so the mask only scales values already in 0..1.
                if (val < 0) val = 0f;
                if (val > 1f) val = 1f;

                if (maskMatrix != null) val *= maskMatrix[x,z];

                resMatrix[x,z] += val;
            }

        if (stop != null && stop(0)) return;
		output.SetObject(results, resMatrix); //assigning resulting matrix to output
    }


    public override void OnGUI (MapMagic.GeneratorsAsset gens)
    {
		//top buttons
		layout.Par(20);
		input.DrawIcon(layout);
		output.DrawIcon(layout);
        layout.Par(20);
        maskIn.DrawIcon(layout, label: "Mask");

		layout.Par(5);
        layout.fieldSize = 0.6f;

        layout.Field(ref type, label: "Type");
        layout.Field(ref seed, label: "Seed");
		layout.Field(ref high, label: "High (Intensity)");
		layout.Field(ref low, label: "Low");
		// min 1 keeps the wave divisor from reaching zero in the editor.
		layout.Field(ref size, label: "Size", min:1);
		layout.Field(ref detail, label: "Detail", min: 0f, max: 0.8f);
		layout.Field(ref turbulence, label: "Turbulence");
		layout.Field(ref offset, label: "Offset");

    }
}
