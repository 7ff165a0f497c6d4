/*
 * Checks the Common.ResizeImage overloads for one to four images by painting solid-colour bitmaps
 * and probing single pixels of the result. Each probe tells which source image, or the black
 * background, landed at that point. Nearest-neighbour interpolation keeps the probed colours
 * exact.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using BririLor;
using Xunit;

namespace SnapView.Tests
{
    public class ImageTests
    {
        private static readonly Size Pane = new Size(100, 100);

        private static Bitmap Solid(Color color, int width, int height)
        {
            Bitmap image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(color);
            }
            return image;
        }

        private static void AssertColor(Color expected, Image image, int x, int y)
        {
            // ToArgb is compared because Color equality would fail between a named colour and one
            // read from a pixel.
            Assert.Equal(expected.ToArgb(), ((Bitmap)image).GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void OneImageIsFittedInsideTheSize()
        {
            // A 200 by 100 image fitted into 50 by 50 keeps its 2:1 shape and comes out 50 by 25.
            Image result = Common.ResizeImage(Solid(Color.Red, 200, 100), new Size(50, 50), InterpolationMode.NearestNeighbor);
            Assert.Equal(new Size(50, 25), result.Size);
            AssertColor(Color.Red, result, 25, 12);
        }

        [Fact]
        public void TwoImagesStackSideBySideOrDown()
        {
            // Double puts the two images side by side in a 200 by 100 result. The red image does
            // not fill its half: (50,50) is red, but (10,10) is background, while blue reaches
            // (105,5).
            Image wide = Common.ResizeImage(Solid(Color.Red, 50, 50), Solid(Color.Blue, 200, 200), Pane, new Size(200, 100),
                InterpolationMode.NearestNeighbor, Constants.ImageViewType.Double, Color.Black, false);
            Assert.Equal(new Size(200, 100), wide.Size);
            AssertColor(Color.Red, wide, 50, 50);
            AssertColor(Color.Black, wide, 10, 10);
            AssertColor(Color.Blue, wide, 105, 5);

            // In VStack the first image is on top and the second below, with background at
            // (150,50) beside the top image.
            Image tall = Common.ResizeImage(Solid(Color.Red, 50, 50), Solid(Color.Blue, 50, 50), Pane, new Size(200, 200),
                InterpolationMode.NearestNeighbor, Constants.ImageViewType.VStack, Color.Black, true);
            AssertColor(Color.Red, tall, 5, 5);
            AssertColor(Color.Blue, tall, 50, 150);
            AssertColor(Color.Black, tall, 150, 50);
        }

        [Fact]
        public void ThreeImagesMakeATriadOrARow()
        {
            // Triad puts two images on top and the third below in the middle, so (20,150), left of
            // the third, is background.
            Image triad = Common.ResizeImage(Solid(Color.Red, 100, 100), Solid(Color.Blue, 100, 100), Solid(Color.Lime, 100, 100), Pane, new Size(200, 200),
                InterpolationMode.NearestNeighbor, Constants.ImageViewType.Triad, Color.Black, false);
            AssertColor(Color.Red, triad, 50, 50);
            AssertColor(Color.Blue, triad, 150, 50);
            AssertColor(Color.Lime, triad, 100, 150);
            AssertColor(Color.Black, triad, 20, 150);

            // Triple lines up the three images in one 300 by 100 row, with the third covering x
            // 200 to 300.
            Image row = Common.ResizeImage(Solid(Color.Red, 100, 100), Solid(Color.Blue, 100, 100), Solid(Color.Lime, 100, 100), Pane, new Size(300, 100),
                InterpolationMode.NearestNeighbor, Constants.ImageViewType.Triple, Color.Black, false);
            AssertColor(Color.Lime, row, 250, 50);
        }

        [Fact]
        public void FourImagesMakeAQuadOrAColumn()
        {
            // Quad fills a 2 by 2 grid in reading order: blue top right, lime bottom left, yellow
            // bottom right.
            Image quad = Common.ResizeImage(Solid(Color.Red, 100, 100), Solid(Color.Blue, 100, 100), Solid(Color.Lime, 100, 100), Solid(Color.Yellow, 100, 100),
                Pane, new Size(200, 200), InterpolationMode.NearestNeighbor, Constants.ImageViewType.Quad, Color.Black, false);
            AssertColor(Color.Blue, quad, 150, 50);
            AssertColor(Color.Lime, quad, 50, 150);
            AssertColor(Color.Yellow, quad, 150, 150);

            // Linear stacks the four images in a single 100 by 400 column, so the fourth fills the
            // bottom quarter.
            Image column = Common.ResizeImage(Solid(Color.Red, 100, 100), Solid(Color.Blue, 100, 100), Solid(Color.Lime, 100, 100), Solid(Color.Yellow, 100, 100),
                Pane, new Size(100, 400), InterpolationMode.NearestNeighbor, Constants.ImageViewType.Linear, Color.Black, false);
            Assert.Equal(new Size(100, 400), column.Size);
            AssertColor(Color.Yellow, column, 50, 350);
        }
    }
}
