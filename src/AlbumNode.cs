/*
 * Shows one saved screenshot file as a thumbnail and passes taps on it, with its texture and file
 * path, to StudioScreenShotManager for viewing or deleting.
 */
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
        // ReadAllBytes throws if the file is missing, so imagePath is already updated while the
        // old texture stays on screen.
        byte[] imageData = File.ReadAllBytes(path);
		Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
		texture.Apply(true, true);
        texture.LoadImage(imageData);
        imageData = null;
        // The previous texture is destroyed before the new one is assigned, so initializing the
        // same node again does not keep old textures in memory.
        TextureRelease();
        rawImage.texture = texture;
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
