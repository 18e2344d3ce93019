/*
 * Toggles one photo between counted and struck out: each press flips photoIsEnabled, shows or
 * hides the cross, and tells GameManager to add or remove one shot, so the count stays paired with
 * the buttons.
 */
using UnityEngine;

public class PhotoButtonScript : MonoBehaviour
{
	public GameObject disabledCrossVisual;
	public bool photoIsEnabled = true;

	private void Start()
	{
		// standaard aan
		photoIsEnabled = true;

		// het kruisje uit
		disabledCrossVisual.SetActive(false);
	}



	public void TogglePhoto()
	{
		if (photoIsEnabled)
		{
			GameManager.instance.TogglePhotoValid(false);

			photoIsEnabled = false;

			// teken een kruis in
			disabledCrossVisual.SetActive(true);
		}
		else
		{
			GameManager.instance.TogglePhotoValid(true);

			photoIsEnabled = true;

			//erbuiten halen
			disabledCrossVisual.SetActive(false);
		}

	}

}
