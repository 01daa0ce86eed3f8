/*
 * Builds a Unity Mesh for one chunk of ground tiles from a string, read as rows of seven
 * characters where '#' marks an empty cell and any other character is a ground tile. GenerateMesh
 * first counts vertices to size static buffers. It then walks the grid and calls the Add helpers,
 * which append vertices, UVs and normals at shared cursors and write quad indices into one index
 * list per material. Each ground tile gets a top quad, plus walls where a neighbouring cell toward
 * the middle column or toward the front is empty. All buffers and cursors are static, so one
 * GenerateMesh call must finish before the next begins; each call reallocates and resets them.
 */
using UnityEngine;

public class MeshGenerator : MonoBehaviour {
	static int numVertices = 0;
	/// <summary>
	/// Lookup filled by getVertex, where -1 means no id has been handed out yet for that slot;
	/// GenerateMesh refills it with -1 on every call.
	/// </summary>
	static int[] idToVertex;
	/// <summary>
	/// One index list per submesh: the first theme.groundTiles.Length lists belong to the current
	/// theme, the rest to the next theme.
	/// </summary>
	static int[][] triangles;
	static Vector3[] vertices;
	static Vector3[] normals;
	static Vector2[] coords;
	/// <summary>
	/// Write cursor into each submesh list, advanced by three per triangle.
	/// </summary>
	static int[] nextTriangle;
	static int nextVertex = 0;
	static int nextNormal = 0;
	static int nextCoord = 0;
	
	/// <summary>
	/// Tiles per row of the chunk string; width/2, which is 3, is the middle column.
	/// </summary>
	static int width = 7;
	
	static Vector3 normalTop = Vector3.up;
	/// <summary>
	/// Wall normals tilt 0.3 upward before normalizing instead of pointing straight out
	/// horizontally.
	/// </summary>
	static Vector3 normalFront = new Vector3(0f, 0.3f, -1f).normalized;
	static Vector3 normalLeft = new Vector3(-1f, 0.3f, 0f).normalized;
	static Vector3 normalRight = new Vector3(1f, 0.3f, 0f).normalized;
	
	/// <summary>
	/// Maps a grid position and corner z to a slot in idToVertex. When shouldMake is set, the first
	/// request for a slot hands out the next sequential id; with shouldMake false, an unused slot
	/// returns -1. xinc and yinc do not enter the calculation.
	/// </summary>
	static int getVertex(int x, int xinc, int y, int yinc, int z, bool shouldMake=true) {
		int result;
		
		result = 8 * (y * width + x) + 4 * z + 2 * y + x;
		
		if(shouldMake && idToVertex[result] == -1) {
			idToVertex[result] = numVertices++;
		}
		
		return(idToVertex[result]);
	}
	
	/// <summary>
	/// Appends at the shared vertex cursor; AddCoord and AddNormal must be called once per
	/// AddVertex so the three arrays stay aligned by index.
	/// </summary>
	static void AddVertex(float x, float y, float z) {
		vertices[nextVertex].x = x;
		vertices[nextVertex].y = y;
		vertices[nextVertex].z = z;
		
		++nextVertex;
	}
	
	static void AddCoord(float x, float y)
	{
		coords[nextCoord].x = x;
		coords[nextCoord].y = y;
		++nextCoord;
	}
	
	static void AddNormal(Vector3 normal) {
		normals[nextNormal] = normal;
		++nextNormal;
	}
    
    /// <summary>
    /// Writes one triangle into the index list for material, which must be below the combined tile
    /// count of both themes.
    /// </summary>
    static void AddTriangle(int material, int a, int b, int c) {
    	triangles[material][nextTriangle[material]] = a;
    	triangles[material][nextTriangle[material] + 1] = b;
    	triangles[material][nextTriangle[material] + 2] = c;
    	
    	nextTriangle[material] += 3;
    }
    
    /// <summary>
    /// Appends a horizontal unit quad centred on (x, y) in the XZ plane at height 0.5, plus two
    /// triangles that share its diagonal; corner is the first new vertex index. tipOffset lifts
    /// only the two far-edge vertices at y+0.5, so 0.01 makes that edge 0.51 high.
    /// </summary>
    static void AddTop(int x, int y, int material, float tipOffset=0) {
    	int corner;
    	
    	corner = nextVertex;
    	
    	AddVertex(x-0.5f, 0.5f, y-0.5f);
    	AddCoord(0,0);
    	AddNormal(normalTop);
    	
    	AddVertex(x-0.5f, 0.5f+tipOffset, y+0.5f);
    	AddCoord(0,1);
    	AddNormal(normalTop);
    	
    	AddVertex(x+0.5f, 0.5f, y-0.5f);
    	AddCoord(1,0);
    	AddNormal(normalTop);
    	
    	AddVertex(x+0.5f, 0.5f+tipOffset, y+0.5f);
    	AddCoord(1,1);
    	AddNormal(normalTop);
    	
    	AddTriangle(material, corner + 0, corner + 1, corner + 2);
    	AddTriangle(material, corner + 2, corner + 1, corner + 3);
    }
    
    /// <summary>
    /// Vertical quad on the near edge (z = y-0.5), spanning height -0.5 to 0.5, with the same
    /// vertex order and winding as AddTop.
    /// </summary>
    static void AddFront(int x, int y, int material) {
    	int corner;
    	
    	corner = nextVertex;
    	
    	AddVertex(x-0.5f, -0.5f, y-0.5f);
    	AddCoord(0,0);
    	AddNormal(normalFront);
    	
    	AddVertex(x-0.5f, 0.5f, y-0.5f);
    	AddCoord(0,1);
    	AddNormal(normalFront);
    	
    	AddVertex(x+0.5f, -0.5f, y-0.5f);
    	AddCoord(1,0);
    	AddNormal(normalFront);
    	
    	AddVertex(x+0.5f, 0.5f, y-0.5f);
    	AddCoord(1,1);
    	AddNormal(normalFront);
    	
    	AddTriangle(material, corner + 0, corner + 1, corner + 2);
    	AddTriangle(material, corner + 2, corner + 1, corner + 3);
    }
    
    /// <summary>
    /// Vertical quad on the x-0.5 edge, with vertices ordered from z = y+0.5 toward y-0.5.
    /// </summary>
    static void AddLeft(int x, int y, int material) {
    	int corner;
    	
    	corner = nextVertex;
    	
    	AddVertex(x-0.5f, -0.5f, y+0.5f);
    	AddCoord(0,0);
    	AddNormal(normalLeft);
    	
    	AddVertex(x-0.5f, 0.5f, y+0.5f);
    	AddCoord(0,1);
    	AddNormal(normalLeft);
    	
    	AddVertex(x-0.5f, -0.5f, y-0.5f);
    	AddCoord(1,0);
    	AddNormal(normalLeft);
    	
    	AddVertex(x-0.5f, 0.5f, y-0.5f);
    	AddCoord(1,1);
    	AddNormal(normalLeft);
    	
    	AddTriangle(material, corner + 0, corner + 1, corner + 2);
    	AddTriangle(material, corner + 2, corner + 1, corner + 3);
    }
    
    /// <summary>
    /// Vertical quad on the x+0.5 edge, with vertices ordered from z = y-0.5 toward y+0.5.
    /// </summary>
    static void AddRight(int x, int y, int material) {
    	int corner;
    	
    	corner = nextVertex;
    	
    	AddVertex(x+0.5f, -0.5f, y-0.5f);
    	AddCoord(0,0);
    	AddNormal(normalRight);
    	
    	AddVertex(x+0.5f, 0.5f, y-0.5f);
    	AddCoord(0,1);
    	AddNormal(normalRight);
    	
    	AddVertex(x+0.5f, -0.5f, y+0.5f);
    	AddCoord(1,0);
    	AddNormal(normalRight);
    	
    	AddVertex(x+0.5f, 0.5f, y+0.5f);
    	AddCoord(1,1);
    	AddNormal(normalRight);
    	
    	AddTriangle(material, corner + 0, corner + 1, corner + 2);
    	AddTriangle(material, corner + 2, corner + 1, corner + 3);
    }
    
    /// <summary>
    /// Returns one submesh per tile of theme, followed by one per tile of nextTheme. A height of -1
    /// derives the row count from the string, so a 63-character chunk gives 9 rows. chunk must hold
    /// at least width*height characters.
    /// </summary>
    public static Mesh GenerateMesh(string chunk, TileGenerator.TileSet theme, TileGenerator.TileSet nextTheme, bool isTransition, int startLine=0, int height=-1) {
    	Mesh result;
    	
    	bool top, front, left, right, frontflip, leftflip;
    	int number, offset, x, y, i, vertexCount, textureIndex;
    	
    	if(height == -1) {
    		height = chunk.Length / width;
    	}
    	
    	idToVertex = new int[8 * width * height];
    	
    	triangles = new int[theme.groundTiles.Length + nextTheme.groundTiles.Length][];
    	nextTriangle = new int[theme.groundTiles.Length + nextTheme.groundTiles.Length];
    	
    	// Initialize vertex ids
    	for(i = 0; i < 8*width*height; ++i) {
    		idToVertex[i] = -1;
    	}
    	
    	numVertices = 0;
    	
    	// Get amount of vertices to create
    	vertexCount = 0;
    	
    	// Uses the same wall conditions as the build pass but counts a top for every cell, '#'
    	// included, so vertexCount is an upper bound on what the build pass adds.
    	for(y = 0; y < height; ++y) {
    		for(x = 0; x < width; ++x) {
    			number = y * width + x;
    			
    			// Top of tile
    			vertexCount += 4;
    			
    			// Left side of tile
    			if(x > width/2 && chunk[number-1] == '#') {
    				vertexCount += 4;
    			}
    			
    			// Right side of tile
    			if(x < width/2 && chunk[number+1] == '#') {
    				vertexCount += 4;
    			}
    			
    			// Front side of tile
    			if(y == 0 || chunk[number-width] == '#') {
    				vertexCount += 4;
    			}
    		}
    	}
    	
    	for(i = 0; i < theme.groundTiles.Length + nextTheme.groundTiles.Length; ++i) {
    		// Each quad adds 4 vertices and 6 indices, so sizing each list at 3/2 of vertexCount
    		// lets any single submesh hold every quad; for example, 8 vertices give 12 indices.
    		triangles[i] = new int[(3*vertexCount)/2];
    	}
    	
    	vertices = new Vector3[vertexCount];
    	normals = new Vector3[vertexCount];
    	coords = new Vector2[vertexCount];
    	nextVertex = 0;
    	nextNormal = 0;
    	nextCoord = 0;
    	
    	// Build mesh
    	for(x = 0; x < width; ++x) {
    		for(y = 0; y < height; ++y) {
    			number = y * width + x;
    			
    			if(chunk[number] != '#') {
					textureIndex = 0;
					TileGenerator.TileSet texSet = theme;
					
					// In a transition chunk, the chance of drawing from nextTheme rises with the
					// row: 0 at y = 0 and 8/9 on the last row of a 9-row chunk. Submesh ids for
					// nextTheme start after the current theme's.
					if(isTransition && Random.value < y / (float)height) {
						texSet = nextTheme;
						
						textureIndex = theme.groundTiles.Length;
    				}
					
					// Concrete reserves tile 0 for the middle column (x = 3); other columns draw
					// from 1 to the last tile, since integer Random.Range excludes its upper
					// bound.
					if(texSet.theme == TileGenerator.TileTheme.Concrete) {
    					if(x != 3) {
    						textureIndex += Random.Range(1, texSet.groundTiles.Length);
    					}
					} else {
						textureIndex += Random.Range(0, texSet.groundTiles.Length);
					}
    				
    				// Only the last row's top is raised slightly at its far edge.
    				if(y == height-1) {
    					AddTop(x, y, textureIndex, 0.01f);
    				} else {
    					AddTop(x, y, textureIndex);
    				}
    				
    				// Left walls are only added in the right half (x of 4 or more), so number-1
    				// stays in the same row and the wall faces an empty cell nearer the middle.
    				if(x > width/2 && chunk[number-1] == '#') {
    					AddLeft(x,y, textureIndex);
    				}
    				
    				// Right walls are only added in the left half (x of 2 or less), so number+1
    				// stays in the same row.
    				if(x < width/2 && chunk[number+1] == '#') {
    					AddRight(x,y, textureIndex);
    				}
    				
    				// A front wall is added on the first row, or when the cell one row back is
    				// empty; the || keeps number-width from being read when y is 0.
    				if(y == 0 || chunk[number-width] == '#') {
    					AddFront(x,y, textureIndex);
    				}
				}
    		}
    	}
    	result = new Mesh();
    	result.vertices = vertices;
		result.normals = normals;
		result.uv = coords;
		result.subMeshCount = theme.groundTiles.Length + nextTheme.groundTiles.Length;
		// One SetTriangles call per submesh, in the same order as the textureIndex values used
		// above.
		for(i = 0; i < theme.groundTiles.Length + nextTheme.groundTiles.Length; ++i) {
			result.SetTriangles(triangles[i], i);
		}
    	
    	return(result);
    }
}
