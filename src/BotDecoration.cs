/*
 * Base for purchasable bot decorations: subclasses implement Activate, Deactivate and Revert,
 * while this class holds store data and answers ownership, lock and equip questions from
 * PlayerInventory. Ownership and equipping are both keyed by GameObject name, and each
 * decorationGroup holds at most one entry in PlayerInventory.equippedDecorationByGroup. The
 * activate and deactivate flags let the inspector or other code trigger Activate or Revert on the
 * next Update.
 */
using UnityEngine;

public abstract class BotDecoration : MonoBehaviour
{
    public BotDecoration[] dependencies;
	public int decorationGroup = 1;
	
	public enum StoreCategory{PimpMyBot, Upgrades, Utilities}
	public StoreCategory storeCategory;
	
	[SerializeField]
	protected int storePrice = 500;

	[SerializeField]
	protected string storeName = "Cool Hat";

	[SerializeField]
	protected string storeDescription = "Now that's a really cool hat you have there!";

    public string storeIconName = "coolHat";

    public int storeOrderInList = 100;

    #region actual decoration function calls
    public abstract void Activate();
    public abstract void Deactivate();
    public abstract void Revert();
    #endregion
    public bool activate;
    public bool deactivate;

	public virtual string GetDescription(){return storeDescription;}
	public virtual string GetStoreName(){return storeName;}
	public virtual int GetPrice(){return storePrice;}

    #region decoration-specific values and functions

    /// <summary>
    /// True as soon as any dependency is not owned. An empty dependencies array leaves the
    /// decoration unlocked.
    /// </summary>
    public bool locked
    {
        get {
            foreach (BotDecoration dependancy in this.dependencies)
            {
                if (!dependancy.owned)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Looks up this GameObject's name in the owned list, so two decorations sharing a name share
    /// ownership.
    /// </summary>
    public bool owned
    {
        get {
            return PlayerInventory.ownedDecorations.Contains(name);
        }
    }

    /// <summary>
    /// Determines whether Bot is using this decoration
    /// </summary>
    /// <value><c>true</c> if equipped; otherwise, <c>false</c>.</value>
    public bool equipped
    {
		get
		{
			// A missing group key and a null entry both read as not equipped. Because names are
			// compared, another instance with the same name also counts as this one.
			BotDecoration deco = null;
			if (PlayerInventory.equippedDecorationByGroup.ContainsKey(decorationGroup))
			{
				deco = PlayerInventory.equippedDecorationByGroup[decorationGroup];
			}
			if (deco == null || !deco.name.Equals(name))
				return false;
			return true;
		}
		set
		{
			// Setting true replaces whatever held the group. Setting false clears the slot only
			// when this decoration is the one equipped, so it never unequips another decoration in
			// the group.
			if (value)
				PlayerInventory.equippedDecorationByGroup[decorationGroup] = this;
			else if (equipped)
				PlayerInventory.equippedDecorationByGroup[decorationGroup] = null;

            // Fuel tanks also mirror the equip state onto Jump.instance.
            if (this as FuelTank)
                Jump.instance.equipped = value;
		}
    }
    #endregion

    virtual public void Reset(){}

    #region Monobehaviour functions
    private void Update()
    {
        if (activate)
        {
            activate = false;
            Activate();
        }
        // The deactivate flag calls Revert, not Deactivate.
        if (deactivate)
        {
            deactivate = false;
            Revert();
        }
    }
    #endregion
}
