/*
 * Turns an embedded bitmap into the icon of a new add-in menu command. AddCommandWithicon
 * registers the named command, puts its button at the top of the given menu's command bar, and
 * passes the bitmap to SetControlPicture. SetControlPicture crops or pads the bitmap to 16x16,
 * replaces its guessed background color with VS_MENUCOLOR, and converts the result to an OLE
 * picture through the AxHost subclass ImageConverter. Other helpers load images from ordinary
 * files, shell icons or OLE picture files, and build a black-and-white mask from the same
 * background guess.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.CommandBars;
using System.Resources;
using System.Drawing;
using EnvDTE;
using EnvDTE80;
using System.Drawing.Imaging;
using System.Windows.Forms;
using stdole;

namespace ThirdHand
{
    public class IconUtils
    {
        //Declaration section  
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath, int dwFileAttributes,
            ref SHFILEINFO psfi, int cbFileInfo, int uFlags);

        //Declare  a struct  
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public int dwAttributes;
            /// <summary>
            /// Marshal.SizeOf of this layout, including both fixed-length character arrays, is the
            /// buffer size that GetIconFromFile reports to the shell.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public char[] szDisplayName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
            public char[] szTypeName;
        }

        /// <summary>
        /// Fills iPictureDisp with an IDispatch picture object read from the named file; the int
        /// result is the native status code.
        /// </summary>
        [DllImport("oleaut32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int OleLoadPictureFile(object fileName, [MarshalAs(UnmanagedType.IDispatch)] ref object iPictureDisp);

        /// <summary>
        /// Registers the command under the add-in, adds its button at position 1 of menuToAddTo's
        /// command bar so it appears first, then sets the button picture from iconFile. If
        /// AddNamedCommand2 throws, no control is added, and the exception reaches the caller.
        /// </summary>
        public static Command AddCommandWithicon(Commands2 root,
                                                    CommandBarPopup menuToAddTo,
                                                    String name,
                                                    String buttonText,
                                                    String buttonDescription,
                                                    Bitmap iconFile,
                                                    AddIn addInInstance)
        {
            // No context GUIDs are supplied; the API takes this array by reference.
            Object[] contextUIGUIDs = null;
            // The status is Supported plus Enabled, and the style shows both picture and text on a
            // button control.
            Command comd = root.AddNamedCommand2(addInInstance,
                                        name,
                                        buttonText,
                                        buttonDescription,
                                        true,
                                        59, ref contextUIGUIDs,
                                        (int)vsCommandStatus.vsCommandStatusSupported + (int)vsCommandStatus.vsCommandStatusEnabled,
                                        (int)vsCommandStyle.vsCommandStylePictAndText,
                                        vsCommandControlType.vsCommandControlTypeButton);

            CommandBarButton buttonControl = (CommandBarButton)comd.AddControl(menuToAddTo.CommandBar, 1);

            SetControlPicture(buttonControl, iconFile);

            return comd;
        }

        /// <summary>
        /// Compares corners in a fixed order: top-left with top-right, then top-right with
        /// bottom-left, then bottom-left with bottom-right. It returns the color of the first
        /// matching pair. With corners white, red, blue, blue it returns blue; if all four differ
        /// it falls back to the bottom-right color. Alpha takes part in these comparisons.
        /// </summary>
        private static Color guessTransparentColor(Bitmap bitmap)
        {
            Color colorLeftTop = bitmap.GetPixel(0, 0);
            Color colorRightTop = bitmap.GetPixel(bitmap.Width - 1, 0);
            Color colorLeftBottom = bitmap.GetPixel(0, bitmap.Height - 1);
            Color colorRightBottom = bitmap.GetPixel(bitmap.Width - 1, bitmap.Height - 1);

            if (colorLeftTop == colorRightTop)
                return colorLeftTop;

            if (colorRightTop == colorLeftBottom)
                return colorRightTop;

            if (colorLeftBottom == colorRightBottom)
                return colorLeftBottom;

            return colorRightBottom;
        }

        /// <summary>
        /// The color written into every background pixel of a prepared image, which opaque pixels
        /// must not match exactly.
        /// </summary>
        private static Color VS_MENUCOLOR = Color.FromArgb(236, 233, 216);

        /// <summary>
        /// Copies image into a new 16x16 24-bit bitmap. Larger sources are cropped to their
        /// top-left 16x16 area, and positions past the edge of a smaller source are filled as
        /// background.
        /// </summary>
        protected static Bitmap PrepareImage(Image image, Color transparentColor)
        {
            Bitmap source = new Bitmap(image);
            Bitmap refactored = new Bitmap(16, 16, PixelFormat.Format24bppRgb);
            // Alpha is forced to 255 here and on each pixel below, so equality compares RGB only;
            // a semi-transparent corner color would otherwise fail to match the opaque pixels.
            Color sourceTransparentColor = Color.FromArgb(255, guessTransparentColor(source));

            for (int x = 0; x < refactored.Width; x++)
            {
                for (int y = 0; y < refactored.Height; y++)
                {
                    Color temp = sourceTransparentColor;
                    if (x < source.Width && y < source.Height)
                    {
                        temp = source.GetPixel(x, y);
                    }
                    temp = Color.FromArgb(255, temp);

                    // Pixels that match the guessed background take transparentColor exactly.
                    if (temp == sourceTransparentColor)
                    {
                        refactored.SetPixel(x, y, transparentColor);
                    }
                    else
                    {
                        // An opaque pixel that already equals the target background is shifted by
                        // one in red, so only background pixels carry that exact color. With
                        // VS_MENUCOLOR, (236,233,216) becomes (235,233,216); a red value of 0
                        // becomes 1 instead.
                        if (transparentColor != sourceTransparentColor && temp == transparentColor)
                        {
                            if (temp.R > 0)
                                refactored.SetPixel(x, y, Color.FromArgb(temp.R - 1, temp.G, temp.B));
                            else
                                refactored.SetPixel(x, y, Color.FromArgb(temp.R + 1, temp.G, temp.B));
                        }
                        else
                        {
                            refactored.SetPixel(x, y, temp);
                        }
                    }
                }
            }

            return refactored;
        }

        /// <summary>
        /// Builds a 16x16 mask in which background-colored or partly transparent pixels become
        /// white and all other pixels black, using the same corner guess as PrepareImage.
        /// </summary>
        protected static Bitmap PrepareMask(Image image)
        {
            Bitmap source = new Bitmap(image);
            Bitmap refactored = new Bitmap(16, 16, PixelFormat.Format24bppRgb);

            Color sourceTransparentColor = guessTransparentColor(source);

            for (int x = 0; x < image.Width; x++)
            {
                for (int y = 0; y < image.Height; y++)
                {
                    Color temp = source.GetPixel(x, y);
                    Color maskColor = (temp == sourceTransparentColor || temp.A < 255)
                        ? Color.White
                        : Color.Black;
                    refactored.SetPixel(x, y, maskColor);
                }
            }

            return refactored;
        }

        /// <summary>
        /// Asks the shell for the small icon associated with path and wraps the returned handle in
        /// an Icon.
        /// </summary>
        protected static Icon GetIconFromFile(string path)
        {
            SHFILEINFO sfi = new SHFILEINFO();

            // Call function with required  parameters and flags to obtain small icon of size 16X16
            // Flags : SHGFI_ICON -To indicate that get the icon handle
            //         SHGFI_SMALLICON - To indicate that the small icon is sufficient
            SHGetFileInfo(path, 128, ref sfi, Marshal.SizeOf(sfi), 273);
            return Icon.FromHandle(sfi.hIcon);
        }

        /// <summary>
        /// The picture is prepared against VS_MENUCOLOR before conversion, so its background areas
        /// show the menu color on the button.
        /// </summary>
        public static void SetControlPicture(CommandBarButton button, Bitmap iconImage)
        {
            Bitmap picture = PrepareImage(iconImage, VS_MENUCOLOR);
            Bitmap mask = PrepareMask(picture);

            button.Picture = CreatePictureDisp(picture);
        }

        /// <summary>
        /// The extension test ignores case through ToLower. Files ending in .exe and .ico go
        /// through the shell icon; any other file is decoded by Image.FromFile with embedded color
        /// management turned on.
        /// </summary>
        protected static Image GetImageFromAnyFormat(string path)
        {
            if (path.ToLower().EndsWith(".exe") || path.ToLower().EndsWith(".ico"))
            {
                return GetIconFromFile(path).ToBitmap();
            }
            else
            {
                return Image.FromFile(path, true);
            }
        }

        /// <summary>
        /// Managed overload of the native call of the same name. It returns whatever object the
        /// native call stored, or null if it stored none.
        /// </summary>
        protected static Object OleLoadPictureFile(string fileName)
        {
            Object iPictDispObject = null;
            OleLoadPictureFile(fileName, ref iPictDispObject);
            return iPictDispObject;
        }

        /// <summary>
        /// Converts through ImageConverter and casts the resulting IPictureDisp to StdPicture, the
        /// type that CommandBarButton.Picture takes.
        /// </summary>
        protected static StdPicture CreatePictureDisp(Image image)
        {
            return (StdPicture)ImageConverter.GetIPictureDispFromImage(image);
        }

    }

    /// <summary>
    /// Derives from AxHost to reach its protected static GetIPictureDispFromPicture, which converts
    /// a System.Drawing image into an OLE picture.
    /// </summary>
    internal class ImageConverter : AxHost
    {
        internal ImageConverter()
            : base("52D64AAC-29C1-CAC8-BB3A-115F0D3D77CB")
        { }

        public static stdole.IPictureDisp GetIPictureDispFromImage(System.Drawing.Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }
    }
}
