/*
 * Exports the current map view to an image file the user picks. SaveImageFromPicturebox shows a
 * save dialog whose filter is built from the MimeType attributes. It removes any existing file at
 * the chosen path, turns the selected filter index into a MimeType and passes it to WriteImage.
 * WriteImage finds the GDI+ encoder for that type's MIME string, renders a 1024x768 map through
 * SharpMapUtil and saves it with fixed encoder settings. Failures are shown in a message box and
 * reported as false.
 */
using System;
using System.Text;
using System.Windows.Forms;

using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using InternalThread;
using Peltator.Geo.GeoImport;


namespace navGuideDesktopV2.HelpClasses
{
    public sealed class SaveImage
    {
        /// <summary>
        /// Each value carries a dialog filter entry and a MIME string; the values 1 to 4 line up
        /// with the 1-based dialog FilterIndex.
        /// </summary>
        public enum MimeType
        {
            [KeyAndValue("Windows-Bitmap (*.bmp)", "*.bmp")]
            [StringValue("image/bmp")]
            ImageBMP = 1,
            [StringValue("image/jpeg")]
            [KeyAndValue("JPEG-File (*.jpg)", "*.jpg")]
            ImageJPEG = 2,
            [StringValue("image/png")]
            [KeyAndValue("Portable Network Graphics (*.png)", "*.png")]
            ImagePNG = 3,
            [StringValue("image/tiff")]
            [KeyAndValue("Tagged Image File Format (*.tif)", "*.tif")]
            ImageTIFF = 4
        }

        static public void SaveImageFromPicturebox(SharpMapUtil smUtil)
        {
            // setting default values for the image
            SaveFileDialog d = new SaveFileDialog();
            d.AddExtension = true;
            d.CheckPathExists = true;
            d.CreatePrompt = false;
            d.DereferenceLinks = true;
            d.OverwritePrompt = true;
            d.DefaultExt = "tif";
            d.FileName = string.Format("IMAGE{0:yyyyMMddhhmmss}", DateTime.Now);
            d.Filter = BuildDialogFilter();
            // Index 2 preselects the second filter entry, the JPEG one, because entries are
            // emitted in enum value order.
            d.FilterIndex = 2;
            if (d.ShowDialog() == DialogResult.OK)
            {
                string strPath = d.FileName;
                // The old file is deleted up front; if that fails, the method returns silently
                // without writing anything.
                if (File.Exists(strPath))
                {
                    try
                    {
                        File.Delete(strPath);
                    }
                    catch
                    {
                        return;
                    }
                }
                MimeType imageFormat;
                // FilterIndex is 1-based, so it equals the enum value of the chosen entry; any
                // other index falls through to TIFF.
                switch (d.FilterIndex)
                {
                    case (int)MimeType.ImageBMP:
                        imageFormat = MimeType.ImageBMP;
                        break;
                    case (int)MimeType.ImageJPEG:
                        imageFormat = MimeType.ImageJPEG;
                        break;
                    case (int)MimeType.ImagePNG:
                        imageFormat = MimeType.ImagePNG;
                        break;
                    default:
                        imageFormat = MimeType.ImageTIFF;
                        break;
                }
                // Quality is fixed at 100 and the map is not zoomed to extents; the success box
                // appears only when writing returned true.
                if (WriteImage(smUtil, strPath, 100, imageFormat, false))
                    MessageBox.Show(MultiLang.ml.ml_string(178, "Fertig"), navGuideDesktopEx.Properties.Resources.MDI_Text, MessageBoxButtons.OK);
            }
        }
        static private string BuildDialogFilter()
        {
            string str = string.Empty;
            foreach (MimeType m in System.Enum.GetValues(typeof(MimeType)))
            {
                // Each value adds "description|pattern|", e.g. "JPEG-File (*.jpg)|*.jpg|", giving
                // alternating description and pattern fields.
                str += m.GetKeyValuePair().Key + "|" + m.GetKeyValuePair().Value + "|";
            }
            // Drops the trailing pipe so the string ends on the last pattern.
            return str.Substring(0, str.Length - 1);
        }
        public static bool WriteImage(SharpMapUtil smUtil, string filename, long lQuality, MimeType mimeType, bool ZoomToExtents)
        {
            // quality can be between 0 and 100, 100 is best quality
            if (lQuality < 0 || lQuality > 100)
                throw new ArgumentException("Qualitätsrate muss zwischen 0 und 100 liegen.");
            // Get the codecinformation for the given mimetype
            ImageCodecInfo ici = GetEncoderInfo(mimeType.GetStringValue());
            // set the quality of the image
            EncoderParameters ep = new EncoderParameters(5);
            // These five parameters are passed together to whichever encoder was found.
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, lQuality);
            ep.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.ColorDepth, (long)32);
            ep.Param[2] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionNone);
            ep.Param[3] = new EncoderParameter(System.Drawing.Imaging.Encoder.ScanMethod, (long)EncoderValue.ScanMethodNonInterlaced);
            ep.Param[4] = new EncoderParameter(System.Drawing.Imaging.Encoder.RenderMethod, (long)EncoderValue.RenderNonProgressive);
            try
            {
                // Transparency is requested only for PNG and TIFF.
                bool bTransparency = (mimeType == MimeType.ImagePNG || mimeType == MimeType.ImageTIFF);
                
                // The map is always rendered at 1024x768, regardless of the on-screen size.
                Image imgTmp = smUtil.GetMap(1024, 768, ZoomToExtents, bTransparency);
                imgTmp.Save(filename, ici, ep);
            }
            catch(Exception ex)
            {
                // Any rendering or saving error is shown to the user and turned into false, so the
                // caller skips its success message.
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Linear search over the installed encoders for an exact MIME string match; returns null
        /// when none matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
    }
}
