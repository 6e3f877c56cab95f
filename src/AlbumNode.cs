using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class AlbumNode : MonoBehaviour
{
    public RawImage rawImage;
    [SerializeField] StudioScreenShotManager studioScreenShotManager;

    private string imagePath = string.Empty;

    public void Initialize(string path)
    {
        imagePath = path;
        byte[] imageData = File.ReadAllBytes(path);
		Texture2D t2 = new Texture2D(0, 0, TextureFormat.RGB24, false);
		t2.Apply(true, true);
        t2.LoadImage(imageData);
        imageData = null;
        TextureRelease();
        rawImage.texture = t2;
    }

    private void TextureRelease()
    {
        if (rawImage.texture != null)
        {
            Destroy(rawImage.texture);
        }
    }

    public void ClickNode()
    {
        studioScreenShotManager.ClickAlbumNode(rawImage.texture,imagePath);
    }

    public void ClickDelete()
    {
        studioScreenShotManager.ClickAlbumDelete(rawImage.texture, imagePath);
    }
}
