/*
 * Sets up and restarts the scrolling ground. The component registers itself as the static instance
 * when enabled. On its first Update it makes the base section current, has TileGenerator build the
 * first screen, resets difficulty and theme, and asks for enough further sections that
 * maxActiveSections exist. Sections call CreateNewSection when they are torn down.
 */
using UnityEngine;

public class ScenarioController : MonoBehaviour
{
    public static ScenarioController instance;

    public TileGenerator tileGen;
    public Transform ground;

    public Transform baseSection;
    [HideInInspector]
    public Transform currentSection;

    public int numVerticalTiles = 9;
    public int numHorizontalTiles = 7;

    public float tileHeight = 1f;
    public float tileWidth = 1f;


    public float chanceToChangeTileset = 0.4f;
    public int numSectionsSameTileset = 1;
    public int maxActiveSections = 3;
    public float minGenerationDist = 70;
    public float maxGenerationDist = 9999999;

    private bool startedUp;

    private void StartUp()
    {
        currentSection = baseSection;
        // Clearing the flag lets the base section's own distance check run again after a Reset.
        baseSection.GetComponent<SectionController>().isSelfDestroying = false;

        tileGen = GetComponent<TileGenerator>();
        
        tileGen.GenerateFirstScreen(numVerticalTiles, numHorizontalTiles, currentSection);

        tileGen.ResetDifficulty();
        tileGen.currentTileset = TileGenerator.TileTheme.Desert;

        if (tileGen.lastSections != null)
        {
            tileGen.lastSections.Clear();
        }

        // The base section counts as one, so with maxActiveSections at 3 this loop adds two.
        for (int i = 1; i < maxActiveSections; ++i)
        {

            CreateNewSection();
        }

        startedUp = true;
    }
    
    public void Reset()
    {
        foreach (SectionController sectionController in FindObjectsOfType(typeof(SectionController)))
        {
            // Marking each section inactive first keeps its teardown from requesting a
            // replacement; StartUp rebuilds the set afterward.
            sectionController.sectionActive = false;
            sectionController.DestroyImmediate();

            sectionController.sectionActive = true;
        }

        StartUp();
    }

    void OnEnable()
    {
        instance = this;
    }

    private void Update()
    {
        // StartUp runs from the first Update, and again only through Reset.
        if (!startedUp)
        {
            StartUp();
        } 
    }

    public void CreateNewSection()
    {
        tileGen.GenerateSection(currentSection, minGenerationDist, maxGenerationDist);
    }
}
