/*
 * These tests check IconUtils.PrepareImage, reached by deriving from IconUtils. White pixels
 * become the given menu color; a pixel that already had the menu color is moved one step in red so
 * it stays apart from the background; other colors are kept. The result is always 16×16: a smaller
 * source is padded with the menu color and a larger one is cropped, keeping its top-left corner.
 */
using System.Drawing;
using Xunit;

namespace ThirdHand.Tests
{
    public class IconUtilsTests : IconUtils
    {
        private static readonly Color MenuColor = Color.FromArgb(236, 233, 216);

        /// <summary>
        /// The white fill stands for the background that PrepareImage replaces.
        /// </summary>
        private static Bitmap White(int size)
        {
            Bitmap bitmap = new Bitmap(size, size);
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.Clear(Color.White);
            return bitmap;
        }

        [Fact]
        public void TheBackgroundBecomesTheMenuColorAndAMenuColoredPixelIsNudged()
        {
            Bitmap source = White(16);
            source.SetPixel(5, 5, MenuColor);
            source.SetPixel(6, 6, Color.Red);
            Bitmap picture = PrepareImage(source, MenuColor);
            Assert.Equal(MenuColor.ToArgb(), picture.GetPixel(0, 0).ToArgb());
            // The menu color's red channel goes from 236 to 235; green and blue stay the same.
            Assert.Equal(Color.FromArgb(235, 233, 216).ToArgb(), picture.GetPixel(5, 5).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), picture.GetPixel(6, 6).ToArgb());
        }

        [Fact]
        public void SmallerImagesArePaddedAndLargerOnesCroppedTo16By16()
        {
            Bitmap small = White(8);
            small.SetPixel(7, 7, Color.Red);
            Bitmap padded = PrepareImage(small, MenuColor);
            Assert.Equal(new Size(16, 16), padded.Size);
            Assert.Equal(Color.Red.ToArgb(), padded.GetPixel(7, 7).ToArgb());
            // (12, 12) lies outside the 8×8 source, so it gets the menu color as padding.
            Assert.Equal(MenuColor.ToArgb(), padded.GetPixel(12, 12).ToArgb());

            Bitmap large = White(20);
            large.SetPixel(15, 15, Color.Blue);
            Bitmap cropped = PrepareImage(large, MenuColor);
            Assert.Equal(new Size(16, 16), cropped.Size);
            // (15, 15) is inside the kept top-left 16×16 area of the 20×20 source.
            Assert.Equal(Color.Blue.ToArgb(), cropped.GetPixel(15, 15).ToArgb());
        }
    }
}
