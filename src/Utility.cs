/*
 * The base for consumable items: a bot decoration whose activation hooks do nothing, carrying when
 * it is used plus its prize texture and magic box name.
 */
using UnityEngine;
using Prime31;

public class Utility : BotDecoration {
	public enum _MomentToUse {
        SessionStart,
        SessionEnd,
        OnBuy,
        OnMagicBoxWin,
        None,
        NextSession,
    }
    public _MomentToUse momentToUse;
    public Texture2D prizeTexture;
    public string magicBoxName;

    public override void Activate() {

    }

    public override void Deactivate() {

    }

    public override void Revert() {

    }
}
