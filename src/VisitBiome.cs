/*
 * Completes once TileGenerator's current tileset matches biomeToVisit; Update only ever raises
 * progress to 1, so leaving the biome keeps it complete until Reset.
 */
using UnityEngine;

public class VisitBiome : Mission
{
    public override string GetDescription()
    {
        switch (biomeToVisit)
        {
            case TileGenerator.TileTheme.Jungle:
                return "Visit the Jungle";
            case TileGenerator.TileTheme.Metal:
                return "Visit the Lab";
            case TileGenerator.TileTheme.Concrete:
                return "Visit the Urban Highway";
            case TileGenerator.TileTheme.Desert:
                return "Visit the Desert";
            // Themes other than these four fall through to an error text.
            default:
                return "BiomeVisit Mission error!";
        }
    }

    public TileGenerator.TileTheme biomeToVisit;

    public override void Reset()
    {
        progress = 0f;
        forceCompleted = false;
    }

    void Update()
    {
        if (TileGenerator.instance.currentTileset == biomeToVisit)
        {
            progress = 1f;
        }
    }
}
