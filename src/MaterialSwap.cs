/*
 * A decoration that swaps the material on a set of renderers. Activate saves their shared
 * materials and assigns newMaterial, Deactivate assigns vanillaMaterial, and Revert restores the
 * saved materials.
 */
using UnityEngine;

public class MaterialSwap : BotDecoration
{

	public Renderer[] meshesToSwap;
	public Material newMaterial;
	public Material vanillaMaterial;
	Material[] oldMaterials;
	
	public override void Activate ()
	{
		foreach(Renderer m in meshesToSwap)
		{
            // Materials are saved only when no saved set exists, so repeated Activate calls keep
            // the first originals until Revert clears them.
            if (oldMaterials == null)
                oldMaterials = System.Array.ConvertAll(meshesToSwap, r => r.sharedMaterial);
			m.material = newMaterial;
		}
	}
	
	public override void Deactivate ()
	{
		foreach(Renderer m in meshesToSwap)
		{
			m.material = vanillaMaterial;
		}
	}
	
	public override void Revert ()
	{
        if (oldMaterials == null)
        {
            Debug.LogWarning("[MaterialSwap] Material Swap was not activated!");
            return;
        }

		for(int i = 0; i < meshesToSwap.Length; i++)
		{
            meshesToSwap[i].material = oldMaterials[i];
		}
        // Clearing lets the next Activate capture fresh originals.
        oldMaterials = null;
	}
}
