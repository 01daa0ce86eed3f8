/*
 * Fills one mission slot (label, icon and progress balls) from the player's current mission at
 * missionIndex. OnEnable and Fill both hand work to DevoidUtil.InvokeLater. The block that Fill
 * hands over shows or hides all of the slot's widgets together, based on
 * hideWhenAllMissionsCompleted and PlayerInventory.allMissionsDone. The text, balls and icon are
 * written directly in Fill's own body.
 */
using UnityEngine;

public class MissionFiller : MonoBehaviour
{
    public int missionIndex;
    public UILabel missionLabel;
    public UISprite missionIcon;
    public UISprite missionIconBg;
    public UISprite[] missionBalls;
    public bool hideWhenAllMissionsCompleted;

    //-------------------------------------------------------------------------
    void OnEnable()
    {
        DevoidUtil.InvokeLater( this, null, delegate() {
            Fill();
        });
    }

    //-------------------------------------------------------------------------
    public void Fill ()
    {
        DevoidUtil.InvokeLater( this, null, delegate() {
            bool show = true;

            if( hideWhenAllMissionsCompleted && PlayerInventory.allMissionsDone )
                show = false;
            
            missionLabel.gameObject.active = show;
            missionIcon.gameObject.active = show;
            if( missionIconBg )
                missionIconBg.gameObject.active = show;
            foreach( UISprite s in missionBalls )
                s.gameObject.active = show;

            if( !show )
                return;
        });

        // currentMissions maps the slot index to a mission id, which missionsById then resolves,
        // so missionIndex must lie within currentMissions.
        Mission m = PlayerInventory.missionsById[ PlayerInventory.currentMissions[ missionIndex ] ];
        if( m.binary )
        {
            missionLabel.text = m.GetDescription();
        }
        else
        {
            UIFont font = missionLabel.font;
            // The printed size is in font units, so it is scaled by the label's local x scale
            // before being compared with lineWidth.
            float textWidth = font.CalculatePrintedSize( m.GetDescription(), false, UIFont.SymbolStyle.None ).x * missionLabel.transform.localScale.x;

            // A description that fits on one line gets the progress on a second line; a longer one
            // gets it appended after ". " so it wraps with the text.
            if( textWidth < missionLabel.lineWidth )
                missionLabel.text = m.GetDescription() + "\n" + m.GetProgressString();
            else
                missionLabel.text = m.GetDescription() + ". " + m.GetProgressString();
        }
    
        // Ball i is lit when expValue is at least i + 1; with expValue 2 and three balls, the
        // first two are lit and the third is off.
        for( int i = 0; i < missionBalls.Length; i++ )
        {
            if( m.expValue >= i + 1 )
                missionBalls[ i ].enabled = true;
            else
                missionBalls[ i ].enabled = false;
        }
        if( missionIcon )
            missionIcon.spriteName = m.spriteName;
    }
}
