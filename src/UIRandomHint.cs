/*
 * Puts a hint from RandomHint.GetRandomHint for the chosen screen into target on click, and also
 * on enable when insta is set.
 */
using UnityEngine;

public class UIRandomHint : MonoBehaviour
{
    public UILabel target;
    public RandomHint.GameScreen screen = RandomHint.GameScreen.Any;
    public bool insta;

    void OnEnable()
    {
        if( insta )
            RefreshHint();
    }
    
    void OnClick()
    {
        RefreshHint();
    }

    private void RefreshHint()
    {
        target.text = RandomHint.GetRandomHint( screen );
    }
}
