/*
 * A copy of NGUI's checkbox. A click flips isChecked; checkboxes under the same
 * radioButtonRoot act as one group, so checking one unchecks the others and a click does not
 * uncheck a checked one (setting isChecked from code does). Each change of state shows or hides
 * checkSprite and sends functionName (no argument) to eventReceiver. Unlike the stock one, Start
 * only shows startsChecked and sends nothing, so it cannot overwrite a saved setting.
 */
using UnityEngine;

public class UICheckbox_devoid : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked;
	bool mSet = false;

	public bool isChecked
	{
		get { return mSet ? mChecked : startsChecked; }
		set { Set( value ); }
	}

	void Start ()
	{
		if( !mSet )
		{
			mChecked = startsChecked;
			mSet = true;
			UpdateSprite();
		}
	}

	void OnClick ()
	{
		if( enabled && (radioButtonRoot == null || !isChecked) )
			isChecked = !isChecked;
	}

	void Set ( bool state )
	{
		if( mSet && mChecked == state )
			return;

		mSet = true;
		mChecked = state;
		UpdateSprite();

		if( state && radioButtonRoot != null )
		{
			foreach( UICheckbox_devoid cb in radioButtonRoot.GetComponentsInChildren<UICheckbox_devoid>() )
			{
				if( cb != this && cb.radioButtonRoot == radioButtonRoot && cb.isChecked )
					cb.Set( false );
			}
		}

		if( eventReceiver != null && !string.IsNullOrEmpty( functionName ) )
			eventReceiver.SendMessage( functionName, SendMessageOptions.DontRequireReceiver );
	}

	void UpdateSprite ()
	{
		if( checkSprite != null )
			checkSprite.enabled = mChecked;
	}
}
