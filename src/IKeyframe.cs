/*
 * Contract for a keyframe: set its thumbnail from a bitmap and section, update labels, refresh.
 */
using System.Drawing;

namespace BranoTor.Mandelbrot
{
    public interface IKeyframe
    {
        void UpdateThumbnailFromBitmap(Bitmap bitmap, MandelbrotRectangleBase plotSection);

        void UpdateLabels();

        void RefreshFractal();
    }
}
