/*
 * Implements the image-resizing dependency service on Android: scales an image file down to fit a
 * maximum width and height, rotates it by an orientation code and writes it to a target path. The
 * assembly Dependency attribute registers it so shared code can obtain it from DependencyService.
 * ResizeImage returns true when the target already exists or a scaled copy was written, and false
 * when the source is missing, cannot be decoded, or already has a fit ratio of at least 0.9, in
 * which case no target file is created.
 */
using System;
using Android.Graphics;
using System.IO;
using Android.Media;
using Path = System.IO.Path;

[assembly: Xamarin.Forms.Dependency(typeof(Dementia.Droid.RxImageResizerDroid))]
namespace Dementia.Droid
{
    public class RxImageResizerDroid : RxIImageResizer
    {
        public RxImageResizerDroid()
        {
        }

        public bool ResizeImage(string sourceFile, string targetFile, float maxWidth, float maxHeight, int orientation = 0)
        {
            bool retVal = false;
            // An existing target counts as done without checking its size or content, so a caller
            // must delete it to force a new resize.
            if (File.Exists(targetFile))
            {
                // exists already.. don't bother
                System.Console.WriteLine("RxImageResizerDroid:File.Exists (targetFile):" + targetFile);
                return true;
            }
            if (!File.Exists(targetFile) && File.Exists(sourceFile))
            {
                // The first pass fully decodes the source only to learn its dimensions; the same
                // options object is reused for the second decode.
                BitmapFactory.Options options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = false,
                    InPurgeable = true
                };

                //  decode the file
                Bitmap src = BitmapFactory.DecodeFile(sourceFile, options);

                if (src != null)
                {

                    // get the original size
                    Xamarin.Forms.Size OriginalSize = new Xamarin.Forms.Size(src.GetBitmapInfo().Width, src.GetBitmapInfo().Height);

                    // determine the correct aspect ratio
                    double ratio = Math.Min(maxWidth / OriginalSize.Width, maxHeight / OriginalSize.Height);

                    System.Console.WriteLine("RxImageResizerDroid:" + OriginalSize.Width + ":" + maxWidth);
                    System.Console.WriteLine("RxImageResizerDroid:" + ratio);

                    string dir = Path.GetDirectoryName(targetFile);
                    // The target folder is created whenever the source decodes, even when no file
                    // is written afterwards.
                    if (!Directory.Exists(dir))
                    {
                        // ensure that folder path exists
                        Directory.CreateDirectory(dir);
                    }
                    // Below 0.9 the image is re-decoded with subsampling; from 0.9 upward,
                    // including images smaller than the bounds, nothing is written and false is
                    // returned.
                    if (ratio < 0.9)
                    {
                        // resize the image
                        src.Recycle();

                        // Sample size is the rounded-up inverse ratio, so 0.25 gives 4 and 0.4
                        // gives 3; with 4 the 4000x3000 example decodes to about 1000x750.
                        options.InSampleSize = (int)Math.Ceiling(1 / ratio);
                        options.InJustDecodeBounds = false;

                        src = BitmapFactory.DecodeFile(sourceFile, options);
                        if (src != null)
                        {
                            int rotation = 0;

                            // Only codes 3, 6 and 8 rotate, by 180, 90 and 270 degrees; every
                            // other value, including codes outside 0 to 8, leaves rotation 0.
                            switch (orientation)
                            {
                                case 0:
                                default:
                                    break;
                                case 1:
                                    break;
                                case 2:
                                    break;
                                case 3:
                                    // upside down
                                    rotation = 180;
                                    break;
                                case 4:
                                    break;
                                case 5:
                                    break;
                                case 6:
                                    // -90 degrees from the normal orientation
                                    rotation = 90;
                                    break;
                                case 7:
                                    break;
                                case 8:
                                    // 90 degrees from the normal orientation
                                    rotation = 270;
                                    break;
                            }
                            Matrix matrix = new Matrix();
                            matrix.PostRotate(rotation);

                            // The bitmap that gets saved always comes from this call, with a zero
                            // rotation as well.
                            Bitmap newbmp = Bitmap.CreateBitmap(src, 0, 0, src.Width, src.Height, matrix, true);

                            // save the image
                            if (newbmp != null)
                            {

                                using (Stream stream = File.Create(targetFile))
                                {
                                    // The format follows the target name: a name ending in png in
                                    // any case is saved as PNG at quality 100, anything else as
                                    // JPEG at quality 95.
                                    if (targetFile.ToLower().EndsWith("png"))
                                    {
                                        newbmp.Compress(Bitmap.CompressFormat.Png, 100, stream);
                                    }
                                    else
                                    {
                                        newbmp.Compress(Bitmap.CompressFormat.Jpeg, 95, stream);
                                    }
                                }
                                newbmp.Recycle();

                                System.Console.WriteLine("Save scaled image success; " + targetFile);

                                retVal = true;
                            }
                            else
                            {
                                System.Console.WriteLine("Create scaled Image with orientation failed; (no memory?) " + sourceFile);
                            }
                        }
                        else
                        {
                            System.Console.WriteLine("Image decode failed; (no memory?) " + sourceFile);
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("Image within size bounds; " + sourceFile);
                    }
                }
                else
                {
                    System.Console.WriteLine("Image decode failed: " + sourceFile);
                }
                // cleanup
                if (src != null)
                {
                    // src holds whichever decode is current: the first one when no resize
                    // happened, the subsampled one otherwise, since the first was recycled before
                    // re-decoding.
                    src.Recycle();
                }
            }
            System.Console.WriteLine("RxImageResizerDroid: Failed if : " + File.Exists(targetFile) + ":" + File.Exists(sourceFile) + " want " + targetFile + " en " + sourceFile);

            return retVal;
        }
    }
}
