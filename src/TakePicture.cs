/*
 * Shows the device camera live on this object's RawImage. Each TakePhoto call copies the current
 * frame into a new texture, which goes to the library and the list, is saved as a PNG file and
 * counts as a shot in GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class TakePicture : MonoBehaviour
{
	public PhotoLibrary photoLibrary;
	private WebCamTexture webCamTexture;
	private RawImage photoView;
	public List<Texture2D> photoList; 
	private int photoCounter;

	private void Start()
	{
		webCamTexture = new WebCamTexture();  // cam texture aanmaken
		photoView = GetComponent<RawImage>();
		photoView.texture = webCamTexture;
		photoView.transform.Rotate(0, 0, -90);
		photoView.rectTransform.localPosition = new Vector2(0, 65);
		photoView.rectTransform.sizeDelta = new Vector2(608, 434);

		webCamTexture.Play();

		photoList = new List<Texture2D>();
	}



	public void TakePhoto()
	{
		Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height); // textuur voor uiterlijk
		photo.SetPixels(webCamTexture.GetPixels());
		photo.Apply();

		photoLibrary.AddPhoto(photo);
		photoList.Add(photo);

		GameManager.instance.AddShot();

		//foto opslaan
		byte[] bytes = photo.EncodeToPNG();  // BYTE ARRAY
		// photoCounter gives each PNG its own name, photo0.png, photo1.png and so on;
		// ClearAllPhotos does not reset it.
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/photo" + photoCounter + ".png", bytes);

		photoCounter++;

		print(Application.persistentDataPath);
	}

	public void ClearAllPhotos()
	{
		// A fresh list drops the old references, and the library destroys the textures themselves.
		photoList = new List<Texture2D>();

		// weghalen van de textures in de postgame fase
		photoLibrary.ClearAllPhotos();
	}

}
