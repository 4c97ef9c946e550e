/*
 * Runs the game's MapMagic generators on one 128×128 chunk and reads their output objects from a
 * fresh results store. The flag generator has fixed layouts for the first-level seed and the last
 * path seed. For other seeds it places 3 to 5 flags that repeat for the same seed, and it places
 * none while generating infinitely. The point generators keep off the borders and follow a
 * probability map. Propagation copies points with new ids, or passes its input through when
 * disabled. Waves are clamped to 0..1 and cleared by a zero mask.
 */
using System.Linq;
using MapMagic;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's terrain generators, run as MapMagic runs them for one chunk.
/// </summary>
public class GeneratorTests
{
    static readonly CoordRect rect = new CoordRect(0, 0, 128, 128);
    static readonly Chunk.Size size = new Chunk.Size(128, 256f, 60f);

    /// <summary>
    /// Builds a map covering the whole test chunk with every cell set to the value, used below as a
    /// probability or mask input.
    /// </summary>
    static Matrix Flat(float value)
    {
        Matrix map = new Matrix(rect);
        for (int i = 0; i < map.array.Length; i++) map.array[i] = value;
        return map;
    }

    /// <summary>
    /// Links a new output of the input's type to the generator's input and stores the given object
    /// under it, so the generator reads it. It then generates with seed 7 and returns the
    /// generator's first output as a SpatialHash.
    /// </summary>
    static SpatialHash Run(Generator generator, Generator.Input input = null, object given = null)
    {
        Chunk.Results results = new Chunk.Results();
        if (input != null)
        {
            Generator.Output source = new Generator.Output(input.type);
            input.Link(source);
            source.SetObject(results, given);
        }
        generator.Generate(rect, results, size, 7);
        return (SpatialHash)results.Get(generator.Outputs().First());
    }

    [Fact]
    public void FlagsHaveFixedLayoutsOnTheTutorialAndLastAreasAndThreeToFiveElsewhere()
    {
        using (GameRun run = new GameRun())
        {
            MapMagic.MapMagic mapMagic = new GameObject("MapMagic").AddComponent<MapMagic.MapMagic>();
            // The flag generator reads the area from TerrainLoader.seed, so each case sets it
            // before running.
            TerrainLoader.seed = Settings.FIRST_LEVEL_SEED;
            FlagGenerator.FlagsForThiAreaGenerated = false;
            SpatialHash tutorial = Run(new FlagGenerator());
            Assert.Equal(new[] { new Vector2(65, 33), new Vector2(65, 97) }, tutorial.AllObjs().Select(o => o.pos));
            // The same flags are also written to TerrainLoader.flagPositions, with the 2D x and y
            // becoming x and z at height 0.
            Assert.Equal(new[] { new Vector3(65, 0, 33), new Vector3(65, 0, 97) }, TerrainLoader.flagPositions);

            TerrainLoader.seed = Settings.PATH_LEVEL_SEEDS[Settings.PATH_LEVEL_SEEDS.Length - 1];
            // The last path seed places its flag at the chunk centre, (65, 65).
            Assert.Equal(new Vector2(65, 65), Run(new FlagGenerator()).AllObjs().First().pos);

            // Seeds 501 to 539 with generator seeds 1 to 39 must give 3 to 5 flags strictly inside
            // the chunk. A second run with the same seed must give the same positions.
            for (int seed = 1; seed < 40; seed++)
            {
                TerrainLoader.seed = 500 + seed;
                FlagGenerator generator = new FlagGenerator { seed = seed };
                SpatialObject[] flags = Run(generator).AllObjs().ToArray();
                Assert.InRange(flags.Length, 3, 5);
                Assert.All(flags, f => Assert.True(f.pos.x > 0 && f.pos.x < 128 && f.pos.y > 0 && f.pos.y < 128));
                Assert.Equal(flags.Select(f => f.pos), Run(new FlagGenerator { seed = seed }).AllObjs().Select(f => f.pos));
            }

            // Infinite generation does not place the area's flags again.
            mapMagic.generateInfinite = true;
            // With generateInfinite on, the generator's output is null.
            Assert.Null(Run(new FlagGenerator()));
        }
    }

    [Fact]
    public void PointGeneratorsKeepInsideTheChunkAndFollowTheirProbabilityMap()
    {
        GridGenerator grid = new GridGenerator { number = 4, safeBorders = 2 };
        // Four per side with borders of 2 yields 9 points; an all-zero probability map yields none
        // and an all-one map keeps the same 9.
        Assert.Equal(9, Run(grid).Count);
        GridGenerator empty = new GridGenerator { number = 4 }, full = new GridGenerator { number = 4 };
        Assert.Equal(0, Run(empty, empty.probability, Flat(0f)).Count);
        Assert.Equal(9, Run(full, full.probability, Flat(1f)).Count);

        LineGenerator lines = new LineGenerator { number = 6, density = 0.5f, wavyness = 2f, safeBorders = 5 };
        SpatialObject[] dots = Run(lines).AllObjs().ToArray();
        Assert.NotEmpty(dots);
        // With safeBorders 5 every dot lies within 5..123, five cells from each edge of the
        // 128-wide chunk.
        Assert.All(dots, d => Assert.True(d.pos.x >= 5 && d.pos.x <= 123 && d.pos.y >= 5 && d.pos.y <= 123));
        LineGenerator nowhere = new LineGenerator { number = 6, density = 0.5f, safeBorders = 5 };
        Assert.Equal(0, Run(nowhere, nowhere.probability, Flat(0f)).Count);

        SpatialHash source = new SpatialHash(Vector2.zero, 128, 16);
        source.Add(new Vector2(2, 64), 0, 0, 1, 10);
        PropagateGenerator propagate = new PropagateGenerator { num = 3, distance = 2f };
        SpatialObject[] copies = Run(propagate, propagate.input, source).AllObjs().ToArray();
        Assert.Equal(9, copies.Length);
        // The source sits 2 cells from the left edge and copies spread up to distance 2, yet none
        // falls below x = 1.01.
        Assert.All(copies, c => Assert.True(c.pos.x >= 1.01f));
        // The nine copies get consecutive ids starting at 10.
        Assert.Equal(Enumerable.Range(10, 9), copies.Select(c => c.id));
        PropagateGenerator off = new PropagateGenerator { enabled = false };
        // When disabled, the generator passes the very same input hash through as its output.
        Assert.Same(source, Run(off, off.input, source));
    }

    [Fact]
    public void WavesStayBetweenZeroAndOneAndAMaskTakesThemAway()
    {
        RegularWavesGenerator waves = new RegularWavesGenerator { size = 10, high = 2f, low = -0.5f };
        Chunk.Results results = new Chunk.Results();
        waves.Generate(rect, results, size, 3);
        Matrix map = (Matrix)results.Get(waves.output);
        // Although high is 2 and low is −0.5, every value is clamped to 0..1 and both ends are
        // reached.
        Assert.All(map.array, v => Assert.InRange(v, 0f, 1f));
        Assert.Contains(map.array, v => v == 1f);
        Assert.Contains(map.array, v => v == 0f);

        Generator.Output maskSource = new Generator.Output(InoutType.Map);
        waves.maskIn.Link(maskSource);
        // An all-zero mask turns every wave value to 0 on the next run.
        maskSource.SetObject(results, Flat(0f));
        waves.Generate(rect, results, size, 3);
        Assert.All(((Matrix)results.Get(waves.output)).array, v => Assert.Equal(0f, v));
    }
}
