/*
 * Holds a width and height pair set once by the constructor.
 */
namespace Spoids
{
    class ResolutionTextureSize
    {

        public int width;
        public int height;

        public ResolutionTextureSize(int w, int h)
        {
            width = w;
            height = h;
        }

    }
}
