/*
 * Builds JPEG output from images with GDI+: a file's associated icon drawn onto a 50x50 white
 * tile, or a picture resized to a requested size with optional border inset and caption text. Both
 * NewResize overloads work out missing dimensions from the source aspect ratio and draw into a new
 * bitmap. They then hand that bitmap to ChangeImageQualityToStream, which encodes it with the JPEG
 * encoder found by GetEncoderInfo at the requested quality and disposes it.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
 
namespace Shrink_JPG
{
 internal class ConvertImage
 {
 public System.Drawing.Bitmap IconToBitmap(String Path)
 {
 System.Drawing.Icon bmpIcon = System.Drawing.Icon.ExtractAssociatedIcon(Path);
 // The icon is pinned to the bottom-right corner, so a 32x32 icon is drawn at (17,17) and ends at
 // pixel 49.
 System.Drawing.Bitmap bmpDocument = new System.Drawing.Bitmap(50, 50);
 System.Drawing.Graphics oDocument = System.Drawing.Graphics.FromImage(bmpDocument);
 
 System.Drawing.Brush sb = new SolidBrush(Color.FromArgb(255, 255, 255));
 oDocument.FillRectangle(sb, new Rectangle(0, 0, 50, 50));
 
 System.Drawing.Bitmap bmp = bmpIcon.ToBitmap();
 
 oDocument.DrawImage(bmp, new Rectangle(49 - bmp.Size.Width, 49 - bmp.Size.Height, bmp.Size.Width, bmp.Size.Height));
 oDocument.Dispose();
 sb.Dispose();
 bmp.Dispose();
 bmpIcon.Dispose();
 return bmpDocument;
 }
 /// <summary>
 /// Each entry in Text is drawn as its own black line, starting at (4,4) and moving down 12 pixels
 /// per line, whatever the font size.
 /// </summary>
 public System.IO.MemoryStream NewResize(System.Drawing.Bitmap bmpSource, int intX, int intY, string[] Text, bool blnBorder, string strColor, string strQuality, int intTextSize, bool blnTopText, bool blnTextShadow, string strFontName)
 {
   //KeepRatio

   if (intX == -1 && intY == -1)
   {
     // Passing -1 for both dimensions keeps the source size unchanged.
     if (intX == -1) intX = bmpSource.Width;
     if (intY == -1) intY = bmpSource.Height;
   }
   else
   {
     if (intY == -1)
     {
       // Only one -1 is filled in, from the source aspect ratio: an 800x600 source with intX 400
       // gives 600 * (400 / 800) = 300. Convert.ToInt16 rounds to nearest and throws for results
       // above 32767.
       intY = Convert.ToInt16((bmpSource.Height) * (Convert.ToDouble(intX) / Convert.ToDouble(bmpSource.Width)));
     }
     if (intX == -1)
     {
       intX = Convert.ToInt16((bmpSource.Width) * (Convert.ToDouble(intY) / Convert.ToDouble(bmpSource.Height)));
     }
  }
 
 // Put the new image together in bmp
 
 Bitmap bmp = new Bitmap(intX, intY);
 
 Graphics g = Graphics.FromImage(bmp);
 
 // set the resize quality modes to high quality
 
 g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
 g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
 g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
 g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
 g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
 
 // Copy the source image into bmp, resizing it to fit
 
 if (blnBorder)
 {
 // With a border the picture is inset by one pixel on every side, leaving that frame as the new
 // bitmap's unpainted pixels.
 g.DrawImage(bmpSource, new Rectangle(1, 1, intX - 2, intY - 2));
 }
 else
 {
 g.DrawImage(bmpSource, new Rectangle(0, 0, intX, intY));
 }

      System.Drawing.Brush sb2 = new SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0));
      Font fntText = new Font(strFontName, intTextSize, FontStyle.Regular, GraphicsUnit.Pixel);
      int j=0;
     foreach(string strLine in Text)
      {
    // For example, the third line (j = 2) is drawn at y 28.
    g.DrawString(strLine, fntText, sb2, 4, 4 + (j * 12));
    j++;  
      }  
      fntText.Dispose();
      sb2.Dispose();
 
 g.Dispose();
 // long.Parse throws FormatException on a non-numeric quality string before any encoding. The
 // bitmap is disposed inside the call, so it must not be used afterwards.
 return ChangeImageQualityToStream(bmp, long.Parse(strQuality));

 }

 /// <summary>
 /// Same sizing and drawing as the bitmap overload, but it loads the source from a path and puts a
 /// single caption near the bottom edge.
 /// </summary>
 public System.IO.MemoryStream NewResize(string strSourcePicturePath, int intX, int intY, string strText, bool blnBorder,  string strColor,  string strQuality, int intTextSize, bool blnTopText, bool blnTextShadow, string strFontName)
 {

   System.Drawing.Bitmap bmpSource = new System.Drawing.Bitmap(strSourcePicturePath);
   #region Size
   //KeepRatio

   if (intX == -1 && intY == -1)
   {
     if (intX == -1) intX = bmpSource.Width;
     if (intY == -1) intY = bmpSource.Height;
   }
   else
   {
     if (intY == -1)
     {
       intY = Convert.ToInt16((bmpSource.Height) * (Convert.ToDouble(intX) / Convert.ToDouble(bmpSource.Width)));
     }
     if (intX == -1)
     {
       intX = Convert.ToInt16((bmpSource.Width) * (Convert.ToDouble(intY) / Convert.ToDouble(bmpSource.Height)));
     }
   }
 #endregion

  // Put the new image together in bmp

  Bitmap bmp = new Bitmap(intX, intY);

  Graphics g = Graphics.FromImage(bmp);

  // set the resize quality modes to high quality

  g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
  g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
  g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
  g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
  g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

  // Copy the source image into bmp, resizing it to fit

  if (blnBorder)
  {
    g.DrawImage(bmpSource, new Rectangle(1, 1, intX - 2, intY - 2));
  }
  else
  {
    g.DrawImage(bmpSource, new Rectangle(0, 0, intX, intY));

  }
  #region Draw Text

  // The caption is only drawn when the output is wider than 50 pixels.
  if (intX > 50)
  {
    System.Drawing.Brush sb2 = new SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0));
    Font fntText = new Font(strFontName, intTextSize, FontStyle.Regular, GraphicsUnit.Pixel);
  
    // Drawing black one pixel right and down, then white on top, gives the white text a drop
    // shadow. On a 300-pixel-high output the shadow sits at y 271 and the text at y 270.
    g.DrawString(strText, fntText, sb2, 4, intY - 29);
    sb2.Dispose();
    sb2 = new SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255));
    g.DrawString(strText, fntText, sb2, 3, intY - 30);
    sb2.Dispose();
    fntText.Dispose();
  }
  #endregion
  g.Dispose();
  // The source is released here because Bitmap(path) keeps the file open until disposal.
  bmpSource.Dispose();
  return ChangeImageQualityToStream(bmp, long.Parse(strQuality));

 }
  
 /// <summary>
 /// Encodes the image as JPEG at the given quality into a new stream and takes ownership of the
 /// image.
 /// </summary>
 private System.IO.MemoryStream ChangeImageQualityToStream(System.Drawing.Image OriginalImage, long compressionValue)
 {
   //Get image codec info.
   System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo;
   System.Drawing.Imaging.Encoder myEncoder;
   System.Drawing.Imaging.EncoderParameter myEncoderParameter;
   System.Drawing.Imaging.EncoderParameters myEncoderParameters;
   System.IO.MemoryStream mmStream = new System.IO.MemoryStream();

   //Set image codec.
   try
   {
     myImageCodecInfo = GetEncoderInfo("image/jpeg");

     //Set encoder.
     myEncoder = System.Drawing.Imaging.Encoder.Quality;
     myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);

     //Set quality.
     myEncoderParameter = new System.Drawing.Imaging.EncoderParameter(myEncoder, compressionValue);
     myEncoderParameters.Param[0] = myEncoderParameter;

     // If no JPEG encoder is found or Save throws, the error is swallowed and the stream comes
     // back empty or partly written.
     OriginalImage.Save(mmStream, myImageCodecInfo, myEncoderParameters);

   }
   catch
   {
 
  
   }

   OriginalImage.Dispose();
 
   // The stream's position is left where Save stopped and is not rewound.
   return mmStream;

 }

 /// <summary>
 /// Like ChangeImageQualityToStream, but it decodes the encoded bytes back into an Image and leaves
 /// the original undisposed.
 /// </summary>
 private System.Drawing.Image ChangeImageQuality(System.Drawing.Image OriginalImage, long compressionValue)
 {
   //Get image codec info.
   System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo;
   System.Drawing.Imaging.Encoder myEncoder;
   System.Drawing.Imaging.EncoderParameter myEncoderParameter;
   System.Drawing.Imaging.EncoderParameters myEncoderParameters;
   System.IO.MemoryStream mmStream = new System.IO.MemoryStream();

   //Set image codec.
   try
   {
     myImageCodecInfo = GetEncoderInfo("image/jpeg");

     //Set encoder.
     myEncoder = System.Drawing.Imaging.Encoder.Quality;
     myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
     
     //Set quality.
     myEncoderParameter = new System.Drawing.Imaging.EncoderParameter(myEncoder, compressionValue);
     myEncoderParameters.Param[0] = myEncoderParameter;
     
     OriginalImage.Save(mmStream, myImageCodecInfo, myEncoderParameters);
 
   }
     catch
   {


   }
   // The stream is not rewound here before FromStream reads it.
   return System.Drawing.Image.FromStream(mmStream);
 }

 //Method to get image codec into variable.
 private System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
 {
   int j;
 
   System.Drawing.Imaging.ImageCodecInfo[] encoders;
   encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
  try{

   // Returns the first installed encoder whose MIME type matches exactly, comparing
   // case-sensitively, or null if none matches.
   for (j = 0; j <= encoders.Length - 1; j++)
   {
     if (encoders[j].MimeType == mimeType)
     {
       return encoders[j];
     }
   }
   return null;
  }
  catch
  {
    return null;
  }
 }

 }
}
