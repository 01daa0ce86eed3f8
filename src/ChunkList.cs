/*
 * Turns a fixed table of chunk layout strings into Chunk objects grouped by difficulty. Each
 * string is a grid chunkWidth cells wide, row after row, followed by metadata characters.
 * ProcessChunks runs once: it re-encodes runs of '.' into width and height codes and copies
 * per-difficulty leeway settings onto each Chunk. Chunk's GetObstacleWidth and GetObstacleHeight
 * then read those codes back by row and column, and Used lowers a chunk's leeway toward its floor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one encoded grid, read row-major with ChunkList.chunkWidth cells per row, plus its jump
/// and coin flags and its leeway state.
/// </summary>
public class Chunk
{
    string chunk;
    public bool needsJump = false;
    public bool hasCoins = false;

    /// <summary>
    /// Set to the difficulty's maxLeeWay by ProcessChunks, then lowered by Used.
    /// </summary>
    public float leeway = 0f;
    public int minLeeway;
    public float leewayFactor;

    public Chunk(string str, bool needsJump = false, bool hasCoins = false)
    {
        this.chunk = str;
        this.needsJump = needsJump;
        this.hasCoins = hasCoins;
    }

    public override string ToString()
    {
        return chunk;
    }

    /// <summary>
    /// With leeway 5, leewayFactor 0.3 and minLeeway 2, successive calls give 4.7, 4.4 and so on,
    /// holding at 2.
    /// </summary>
    public void Used()
    {
        leeway = Mathf.Max(minLeeway, leeway - leewayFactor);
    }

    public bool Find(char c)
    {
        return chunk.IndexOf(c) != -1;
    }

    public int IndexOf(char c)
    {
        return chunk.IndexOf(c);
    }

    /// <summary>
    /// Positions past the end read as '-', which ends the downward scan in GetObstacleHeight at the
    /// last row.
    /// </summary>
    public char Get(int pos)
    {
        if (pos >= chunk.Length) return '-';
        
        return chunk[pos];
    }

    /// <summary>
    /// j is not limited to chunkWidth: (1, 7) reads the same cell as (2, 0).
    /// </summary>
    public char Get(int i, int j)
    {
        return Get(ChunkList.chunkWidth * i + j);
    }

    /// <summary>
    /// Splits a flat index into row and column, e.g. 16 is row 2, column 2.
    /// </summary>
    public int GetObstacleWidth(int pos)
    {
        return GetObstacleWidth(pos / ChunkList.chunkWidth, pos % ChunkList.chunkWidth);
    }

	public int GetObstacleHeight(int pos)
	{
		return GetObstacleHeight(pos / ChunkList.chunkWidth, pos % ChunkList.chunkWidth);
	}

    /// <summary>
    /// Letters '@' to 'J' mark vertical runs one cell wide; a digit marks a horizontal run whose
    /// width is the digit; ',' and any other character give 0.
    /// </summary>
    public int GetObstacleWidth(int i, int j)
    {
        char c = Get(i, j);
        if (c >= '@' && c <= 'J') return 1;
        else if (c >= '0' && c <= '9') return c - '0';
        else
           return 0;
    }

	/// <summary>
	/// A letter gives its distance from '@', so 'C' is 3; a digit counts how many rows from here
	/// down repeat it in this column, so "2," above "2," gives 2.
	/// </summary>
	public int GetObstacleHeight(int i, int j)
	{
		char c = Get(i, j);
		if (c >= '@' && c <= 'J') return c - '@';
        else if (c >= '0' && c <= '9')
        {
            int v = 1;
            while (Get(i + v, j) == c) v++;
            return v;
        }
		else
			return 0;
	}
}

public class ChunkList : MonoBehaviour
{
    [System.Serializable]
    public class ChunkLeeWayControl
    {
        public int minLeeWay = 2;
        public int maxLeeWay = 5;

        public float leeWayFallFactor = 0.3f;
    }

    /* 
     * J - jump above
     * $ - has shiny coin (used for courses)
     * 
     * . - free space
     * X - obstacle
     */
    // has 10 difficulty segments
    public List<Chunk>[] chunksByDifficulty;

    /// <summary>
    /// Needs an entry at every difficulty digit that appears in the table, since ProcessChunks
    /// indexes it directly.
    /// </summary>
    public ChunkLeeWayControl[] leewaysByDifficulty;

    public const int chunkWidth = 7; // chunk width in road squares

    /// <summary>
    /// Each entry holds whole rows of chunkWidth cells, then trailing characters carrying a
    /// difficulty digit and optionally 'J' or '$'.
    /// </summary>
    private string[] chunks = {
                                "XXXXXXXXXXXX..XXXXX..XXXXXXX1",
                                "XXXXXXX..XXXXX..XXXXXXXXXXXX1",
                                "XXXXXXXXXXX###XXXX#..XXXX#..XXXX###1",
                                "XXXXXXX###XXXX..#XXXX..#XXXX###XXXX1",
                                "XXXXXXX#XXXXX##XXXXX##XXXXX#1",
                                "XXXXXXX#XXXXX#X#XXXX##XXXXX##XXXX#X#XXXXX#1",
                                "XXXXXXXXX#XX#XXXXXXXX1",
                                "XXXXXXXXXXXXXX...XXXXXXXXXXX1",
                                "XXXXXXXXXXXXXXXXXX...XXXXXXX1",
                                "XXXXXXXXXXXXXX####XXXXXXXXXX1",
                                "XXXXXXXXXXXXXXXXX####XXXXXXX1",
                                "XXXXXX.XXXXXXX..XXXXXXXXXXXX1",
                                "XXXXXX.XXXXXXXXXXXXXXXXX.XX.XXXXXXX1",
                                ".XXXXXXXXXXXXXXXXXXXX.XX.XXXXXXXXXX1",
                                "XXXXXX.XXXXXXXXXXXXXXXXX.XX.XXXXXXX1",
                                ".XXXXX.XXXXXXXXXXXXXXXXX#XX#XXXXXXX1",
                                "#XXXXX#XXX#XXXXXXXXXXXXXXXXXXXXXX##1",
                                "##XXXX#XXX#XXXXXXXXXXXXXXXXX##XXXXX1",
                                "XXXXXXXXXXXXXX...XXXX...XXXX...XXXX1",
                                "XXXXXXXXXXXXXX.XX#XX..XX#XX..XX#XX..XX#XX..XX#XX.XXXXXXX1",
                                "XXXXXXX###XXXXX##XXXX##XXXXXXXXXXXX1",
                                "XXXXXXXXXXX###XXXX###XXXXX##XXXXXXX1",
                                "XXXXXXXXXX####XXX#..#XXX#..#XXX####2",
                                "XXXXXXX####XXX#..#XXX#..#XXX####XXX2",
                                "XXXXXXX.XXX###.XXX..#.XXX..#.XXX###2",
                                "XXXXXXX###XXX.#..XXX.#..XXX.###XXX.2",
                                "XXXXXX.X#XX#XXXXXXXXXXXXXXXXXXX.XX.XXXXXXX2",
                                "XXXXXXXX#X#XXX.X.XXXXX.XXXXXXXXXXXX2",
                                "XXXXXXXXXXXXXXXXXXXXX#X#X#X#XXXXXXX2",
                                "XXXXXXX##XXX##XXXXXXXXXXXXXXXXXXXXX#X#X#X#XXXXXXXXXXXXXX2",
                                "XXXXXXX####XXXXXXXXXX2",
                                "XXXXXXXXXX####XXXXXXX2",
                                "XXXXXXXXXXXXXXXXXXXXX###XX##XXXXXXXXXXXXXX2",
                                "XXXXXXXXXXXXXXXXXXXXX##XX###XXXXXXXXXXXXXX2",
                                "XXXXXXXXXXXXXX.XX####.XX#..#.XX#..#.XX####XXXXXXX3",
                                "XXXXXXXXXXXXXX####XX.#..#XX.#..#XX.####XX.XXXXXXX3",
                                "XXXXXXXXXXXXXX#X###X#XXXXXXXXXXXXXX3",
                                "XX#####XXXXXXXXXXXXXXXXXXXXXX##X###XXXXXXXXXXXXXX3",
                                "XX###XXXXXXXXXXXXXXXX###X##XXXXXXXXXXXXXXX3",
                                "XXXXXXXXXX..XXXXXXXXXX##XXXXXXXXXXX3",
                                "XXXXXXXXXXXXXX##XX#X#XXXXXXXXXXXXXX3",
                                "XXXXXXXXXXXXXX#X#X###XXXXXXXXXXXXXX3",
                                "XXXXXXXXXXXXXX##X##X#XXXXXXXXXXXXXX3",
                                "XXXXXXXXXXXXXX#X###X#XXXXXXXXXXXXXXXXXXXXX##X###XXXXXXXXXXXXXXX3",
                                "XXXXXXXXXXXXXXXXX....XXXXXXXXXXXXXXXXXXXXX....XXXXXXXXXXXXXXXXXXXXXXXXXXX....XXXXXXXXXXXXXXXXXXXXX....XXXXXXXXXX3",
                                ".XXXXXX.XXXXXX.XXXXXX.XXX###XXXX#..XXX.#..XXX.###XXX.XXXXXX.XXX4",
                                "XXXXXX.XXXXXX.###XXX...#XXXX..#.XXX..#.XXX###.XXXXXX.XXX4",
                                "XXXXXXXXXXXXXXXX#####XXXXXXXXXXXXXX#####XXXXXXXXXXXXXXXXXX#####XXXXXXXXXXXXXX#####XXXXXXXXX4J",
                                "XXXXXXXXXXXXXXXXX....XXXXXXX....XXXXXXXXXXXXX....XXXXXXX....XXXXXXXXXX4J",
                                "XXXXXXXX..XXX.XXXXXXXXXXX##XXXX#XXX4",
                                "XXXXXXXXXXXXXX.##XXX..XXXXX..XX###..XXXXX..###XX.XXXXXXX4"
        };

    /// <summary>
    /// Enumerates the raw table strings, not the processed Chunk objects.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return chunks.GetEnumerator();
    }

    public string GetChunk(int difficulty, bool canJump = false)
    {
        return string.Empty;
    }

    bool chunksProcessed = false;
    public void ProcessChunks()
    {
        // Later calls return at once, so calling it again from other code before or after Start
        // adds no duplicates.
        if (chunksProcessed) return;

        const int num_difficulties = 10;

        chunksByDifficulty = new List<Chunk>[num_difficulties];
        for (int i = 0; i < num_difficulties; i++)
        {
            chunksByDifficulty[i] = new List<Chunk>();
        }

        // Only '1' to '6' are recognised, so slots 0 and 7 to 9 stay empty.
        char[] diffChars = new char[] {'1', '2', '3', '4', '5', '6'};

        for (int i = 0; i < chunks.Length; i++)
        {
            string chunk = chunks[i];
            string newChunk = string.Empty;
            // Per column, how many rows below are still covered by a vertical run started higher
            // up; those cells emit ','.
            int[] skipCount = new int[chunkWidth];
            // Integer division: a 29-character string gives 4 rows of 7 and leaves 1 character for
            // chunkData.
            int chunkDepth = chunk.Length / chunkWidth;

            for (int j = 0; j < chunkDepth; j++)
            {
                for (int k = 0; k < chunkWidth; k++)
                {
                    // The rest of row j from column k, so row[w] never runs into the next row.
                    string row = chunk.Substring(j * chunkWidth + k, chunkWidth - k);
                    if (skipCount[k] > 0)
                    {
                        newChunk += ',';
                    }
                    else
                    {
                        int w;
                        // w counts '.' to the right, h counts '.' downward in this column.
                        for (w = 0; k + w < chunkWidth && row[w] == '.'; w++);
                        int h;
                        for (h = 0; j + h < chunkDepth && chunk[(j + h) * chunkWidth + k] == '.'; h++);

                        // Horizontal runs win: three '.' in a row become "3,," and k jumps to the
                        // run's last column; a 2×2 block becomes "2," on both of its rows.
                        if (w > 1)
                        {
                            newChunk += (char)('0' + w);
                            for (int l = 0; l < w - 1; l++)
                            {
                                    newChunk += ',';
                            }
                            k += w - 1;
						}
                        else if (h > 1)
                        {
                            newChunk += (char)('@' + h);
                            skipCount[k] = h;
                        }
                        else if (skipCount[k] == 0 && row[0] == '.')
                        {
                            newChunk += '1';
                        }
                        else
                        {
                            newChunk += row[0];
                        }
                    }
                    if (skipCount[k] > 0)
                        skipCount[k]--;
                }
            }

            string chunkData = chunk.Substring(chunkWidth * chunkDepth);

            // With no metadata the error is logged and the indexing below throws; metadata without
            // any '1' to '6' throws there too.
            if (chunkData.Length == 0) Debug.LogError("[ProcessChunks] chunkData is empty for " + chunk + "! (len=" + chunk.Length + " w=" + chunkWidth + " h=" + chunkDepth + ")");

            // Takes the first difficulty digit in the metadata, e.g. '3' gives index 3.
            int difficulty = chunkData[chunkData.IndexOfAny(diffChars)] - '0';
            bool needsJump = chunkData.IndexOf('J') != -1;
            bool hasCoins = chunkData.IndexOf('$') != -1;
            Chunk processedChunk = new Chunk(newChunk, needsJump, hasCoins);
            chunksByDifficulty[difficulty].Add(processedChunk);

            processedChunk.minLeeway = leewaysByDifficulty[difficulty].minLeeWay;
            processedChunk.leewayFactor = leewaysByDifficulty[difficulty].leeWayFallFactor;
            processedChunk.leeway = leewaysByDifficulty[difficulty].maxLeeWay;
        }

        chunksProcessed = true;
    }

    void Start()
    {
        ProcessChunks();
    }
}
