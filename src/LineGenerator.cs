/*
 * Draws a number of straight or wavy dotted lines of objects inside a terrain rect and outputs
 * them as a SpatialHash. Generate reads the optional probability map and makes a hash for the rect
 * and a random source seeded per node and rect. LineGeneratorAlgorithm then places the dots into
 * that hash. Every position and filter decision comes from rnd in a fixed order, so the same seeds
 * and settings repeat the same lines, and changing the order of draws changes the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MapMagic;

[Serializable]
[GeneratorMenu(menu="CS", name = "LineGenerator", disengageable = true)]
public class LineGenerator : Generator
{
	
	public Transform prefab;
	
	public int seed = 12345;
	public float candidatesNum = 10f;
	public int number = 10;
	public float density = 1f;
	public int safeBorders = 2; //(in cells)

	public Input probability = new Input(InoutType.Map); //if no input connected, will be ignored
	public Output output = new Output(InoutType.Objects);
	
	public Coord resolution = new Coord(0, 0);

    SpatialHash spatialHash;
    public float wavyness = 0f;

    
	public override IEnumerable<MapMagic.Generator.Input> Inputs () { yield return probability; }
	public override IEnumerable<MapMagic.Generator.Output> Outputs () { yield return output; }

    public override void Generate(CoordRect rect, Chunk.Results results, Chunk.Size terrainSize, int seed, System.Func<float,bool> stop = null)
    {
        Matrix probMatrix = (Matrix)probability.GetObject(results);

        if (!enabled || (stop != null && stop(0))) return;

        // This local hash, not the spatialHash field, is the one filled and output.
        SpatialHash spatialHash = new SpatialHash(new Vector2(rect.offset.x, rect.offset.z), rect.size.x, resolution:16);
        InstanceRandom rnd = new InstanceRandom(seed + this.seed + terrainSize.Seed(rect), 100);

        //randomizing positions, storing instances in SpatialHash
        LineGeneratorAlgorithm(number, spatialHash, rnd, probMatrix, stop);
                
        if (stop != null && stop(0)) return;
        output.SetObject(results, spatialHash);
    }

    
    public void LineGeneratorAlgorithm(int count, SpatialHash spatialHash, InstanceRandom rnd, Matrix probMatrix, System.Func<float, bool> stop = null)
    {
    	Debug.Log(count);
    	
        for (int z = 0; z < count; z++)
        {
            // Start points lie between offset+1 and about offset+size-1.01 on each axis, kept off
            // the rect's outer cell.
            Vector2 posA = new Vector2(
                spatialHash.offset.x + 1 + rnd.Random() * (spatialHash.size - 2.01f),
                spatialHash.offset.y + 1 + rnd.Random() * (spatialHash.size - 2.01f));
            
            float randomDirection = rnd.Random() * Mathf.PI * 2;
            
            // Each line is one fifth of the rect size long and points in a random direction, so
            // its end may fall outside the rect.
            Vector2 randomDirectionVector = new Vector2( Mathf.Sin( randomDirection ), Mathf.Cos( randomDirection ) ) * spatialHash.size * 0.2f;
            
            Vector2 posB = posA + randomDirectionVector;
            
            // Dots are spaced about two units apart, scaled by density: a 512 rect gives
            // 102.4-long lines and, with density 1, floor(51.2) = 51 dots. With zero dots the
            // inner loop never runs, so numberOfDots is never used as a divisor.
            int numberOfDots = Mathf.FloorToInt(Vector2.Distance(posA, posB)*density * 0.5f);
            
           
            // Turning the unit direction a quarter turn gives the sideways axis used for waviness.
            Vector2 perpendicularVector = (posA - posB).normalized;
            perpendicularVector = new Vector2(perpendicularVector.y, -perpendicularVector.x);
            

            // Carries over from dot to dot, so the sideways shift is a random walk rather than
            // independent jitter.
            float newVectorMultiplier = 0;
            
            for (int i = 0; i < numberOfDots; i++)
			{
            	// Interpolates from posA at i = 0 toward posB; the last dot sits at (n-1)/n of the
            	// way, so posB itself is never placed.
            	Vector2 newPos = (float)(numberOfDots - i)/numberOfDots * posA + (float)i/numberOfDots * posB;
            	

            	newVectorMultiplier += rnd.Random(-1f, 1f);
            	
            	// With wavyness 0 the dots stay on the straight segment, but the walk draws are
            	// still taken, which keeps the random sequence the same.
            	newPos += perpendicularVector * newVectorMultiplier * wavyness;
            	
            	
            	// Dots within safeBorders of an edge are skipped one by one, so lines that run
            	// past the rect are cut off there.
            	if (newPos.x < spatialHash.offset.x + safeBorders || newPos.y < spatialHash.offset.y + safeBorders || newPos.x > spatialHash.offset.x + spatialHash.size - safeBorders || newPos.y > spatialHash.offset.y + spatialHash.size - safeBorders)
					continue;
				
            	// As in GridGenerator, a connected map keeps a dot only where its value beats a
            	// random draw.
            	if (probMatrix != null && probMatrix[newPos] < rnd.Random() + 0.0001f)
            		continue;
            	
            	spatialHash.Add(newPos, 
            	                height: 0,  
            	                rotation: 0, 
            	                size: 1,
            	                id: -1);
            }
        }
    }



	public override void OnGUI(GeneratorsAsset gens)
    {
        layout.Par(20);
        probability.DrawIcon(layout);
        output.DrawIcon(layout);
		layout.Par(5);

		layout.Field(ref seed, label:"Seed");
		layout.Field(ref number, label:"Number of Lines");
		layout.Field(ref wavyness, label:"Wavyness");
		layout.Field(ref density, label:"Density Multiplier");
		layout.Field(ref safeBorders, label: "Safe Borders", min:0);
		layout.Field(ref resolution, label: "Resolution");
	}
}
