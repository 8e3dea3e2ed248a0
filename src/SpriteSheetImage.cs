/*
 * Holds one sprite-sheet image as a name, the UV of its upper-left corner, its UV size and its
 * size in pixels. setSize changes only the UV size, not pixelSize.
 */
using Microsoft.Xna.Framework;
namespace Spoids
{
public class SpriteSheetImage
{
	public string name;
    public Vector2 uvUpperLeft;
    public Vector2 uvSize;
    public Vector2 pixelSize;

    public SpriteSheetImage()
    {
    }

    public SpriteSheetImage(string NAME, Vector2 uvUPPERLEFT, Vector2 uvSIZE, Vector2 pSize)
    {
        this.name = NAME;
        this.uvUpperLeft = uvUPPERLEFT;
        this.uvSize = uvSIZE;
        this.pixelSize = pSize;
    }

    public void setName(string NAME)
    {
        this.name = NAME;
    }

    public void setUpperUV(Vector2 UPPERLEFT)
    {
        this.uvUpperLeft = UPPERLEFT;
    }

    public void setSize(Vector2 SIZE)
    {
        this.uvSize = SIZE;
    }
}
}
