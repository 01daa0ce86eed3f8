/*
 * Tears down one ground section once the bot has moved far enough past it, spreading the work
 * across frames. Update checks the distance until teardown starts. DestroySection then requests
 * one replacement section and queues the tile objects, the child objects and the section itself.
 * DestroyQueuedObjects drains that queue each frame at a rate tied to bot speed, returning objects
 * linked to a pool to that pool instead of destroying them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectionController : MonoBehaviour
{
    public Transform[,] tilesMap;
    public string sectionMap = string.Empty;
    public int sectionId;
    /// <summary>
    /// Teardown starts once the section's z is more than 40 units behind the bot's.
    /// </summary>
    public float zPosForDestruction = -40;
    public bool sectionActive = true;

    public ScenarioController scenarioController;

    public TileGenerator.TileTheme theme = TileGenerator.TileTheme.Desert;
    public TileGenerator.TileTheme nextTheme = TileGenerator.TileTheme.Desert;

    public bool transitionSection = false;

    public bool isSelfDestroying = false;
    public bool shouldNotDestroy;

    private Queue<GameObject> objectsToDestroy;
	public TileGenerator tileGen;
	
	public int objectsToDestroyPerFrame = 2;
	
	/// <summary>
	/// Fractional removal budget carried between frames; it can end a frame negative.
	/// </summary>
	private float numObjectsToDestroy;
	
	public bool ShouldDestroySection()
    {
        if (this.transform.position.z - BotController.instance.transform.position.z < zPosForDestruction)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Children are queued before their parent, so they leave first. The walk does not descend into
    /// objects that have a pool, so their children stay with them when they are returned.
    /// </summary>
    private void DestroyRecursive(GameObject obj)
    {
        if ((obj.GetComponent<PoolPointer>() == null || obj.GetComponent<PoolPointer>().pool == null))
        {
            foreach (Transform trans in obj.transform)
            {
                DestroyRecursive(trans.gameObject);
            }
        }

        objectsToDestroy.Enqueue(obj);
    }

    public void DestroyImmediate()
    {
        // A very large budget lets the next DestroyQueuedObjects call empty the whole queue in one
        // frame.
        numObjectsToDestroy = 999999999;

        if (!isSelfDestroying)
        {
            DestroySection();
        }
    }

    public void DestroySection()
    {
        // sectionActive ensures that only the first teardown asks for a replacement.
        if (sectionActive)
        {
            scenarioController.CreateNewSection();
            sectionActive = false;
        }

        isSelfDestroying = true;

        for (int i = 0; i < tilesMap.GetLength(0); ++i)
        {
            for (int j = 0; j < tilesMap.GetLength(1); ++j)
            {
                Transform tileMapItem = tilesMap[i, j];
                if (tileMapItem != null)
                {
                    objectsToDestroy.Enqueue(tileMapItem.gameObject);
                }
            }
        }

        // With shouldNotDestroy, only the tiles are queued; the children and the section object
        // stay.
        if (shouldNotDestroy)
        {
            return;
        }

        foreach (Transform obj in this.transform)
        {
            DestroyRecursive(obj.gameObject);
        }

        objectsToDestroy.Enqueue(this.gameObject);

    }

    public void SetSectionId(int id)
    {
        sectionId = id;
    }

    public int GetSectionId()
    {
        return sectionId;
    }

    void OnEnable()
    {
    	
    }

    private void Start()
    {
        objectsToDestroy = new Queue<GameObject>();
    }

    private void DestroyQueuedObjects()
    {

        if (objectsToDestroy.Count == 0)
        {
            // An empty queue drops any leftover budget, including the large one set by
            // DestroyImmediate.
            numObjectsToDestroy = 0;
        }
        else
        {
            // The budget grows by tiles per row times bot speed times 0.9 per second. For example,
            // 7 tiles at speed 10 in a 0.02 s frame add 1.26; the loop removes two objects (at
            // 1.26, then 0.26, both above 0) and carries -0.74.
            numObjectsToDestroy += scenarioController.numHorizontalTiles * BotController.instance.speed * 0.9f * Time.deltaTime;

            while (numObjectsToDestroy > 0 && objectsToDestroy.Count > 0)
            {
            	GameObject objRem = objectsToDestroy.Dequeue();
                // Entries already destroyed elsewhere are skipped without spending budget.
                if (objRem != null)
                {
                    if (objRem != null && objRem.GetComponent<PoolPointer>() != null && objRem.GetComponent<PoolPointer>().pool != null)
                    {
                        objRem.GetComponent<PoolPointer>().pool.Free(objRem.transform);
                    }
                    else
                    {
                        Destroy(objRem);
                    }
                    --numObjectsToDestroy;
                }
            }
        }
    }

    private void Update()
    {
        // The distance check stops once teardown has begun, while queued removals keep draining
        // every frame.
        if (!isSelfDestroying && ShouldDestroySection())
        {
            DestroySection();
        }
        DestroyQueuedObjects();
    }
}
