using UnityEngine;
using UnityEngine.UI;

public class PhotoLibrary : MonoBehaviour
{
	public RectTransform libraryParentObject;

	public Image imagePrefab;

	public void AddPhoto(Texture2D textureToAdd)
	{
		// image opbouwen
		Sprite sprite = Sprite.Create(textureToAdd, new Rect(0, 0, textureToAdd.width, textureToAdd.height), new Vector2(0, 0));

		// image prefab aanmaken
		Image imageGO = Instantiate(imagePrefab);
		// image prefab draaien met neus omhoog
		imageGO.transform.Rotate(0, 0, -90);
		// image in prefab plaatsen
		imageGO.sprite = sprite;

		// prefab in het juiste parent object plaatsen
		imageGO.rectTransform.SetParent(libraryParentObject);
	}

	// library leeghalen
	public void ClearAllPhotos()
	{
		// Destroy takes effect at frame end, so removing while iterating the children does not
		// disturb the loop.
		foreach (Transform child in libraryParentObject)
		{
			Destroy(child.GetComponent<Image>().sprite.texture);
			Destroy(child.GetComponent<Image>().sprite);
			Destroy(child.gameObject);
		}

	}



}
