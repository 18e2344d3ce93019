using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug variant: grabs the camera's first frame and saves it, without adding it to the gallery.
/// </summary>
public class DebugTakePicture : MonoBehaviour
{
	private WebCamTexture webCamTexture;
	private RawImage photoView;
	private int photoCounter;
	private bool photoTaken;

	private void Start()
	{
		webCamTexture = new WebCamTexture();  // cam texture aanmaken
		photoView = GetComponent<RawImage>();
		photoView.texture = webCamTexture;
		webCamTexture.Play();
	}

	private void Update()
	{
		// The camera has no image until its first frame arrives.
		if (!photoTaken && webCamTexture.didUpdateThisFrame)
		{
			photoTaken = true;
			TakePhoto();
		}
	}


	
	public void TakePhoto()
	{
		Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height); // textuur voor uiterlijk
		photo.SetPixels(webCamTexture.GetPixels());
		photo.Apply();

		GameManager.instance.AddShot();

		//foto opslaan
		byte[] bytes = photo.EncodeToPNG();
		// photoCounter never changes here, so every shot overwrites the same file.
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/photo" + photoCounter + ".png", bytes);
	}
}
