/*
 * Turns a source file into a JPEG at the requested size and writes it to TARGET. It reads six
 * fixed arguments plus optional trailing words, then passes the file path to
 * ConvertImage.NewResize. If that call throws ArgumentException, it builds a bitmap from the
 * file's icon and resizes that instead, with the words as separate lines. It returns 1 when
 * arguments are missing and 0 after writing.
 */
using System;
using System.IO;

namespace Shrink_JPG
{
 internal class Program
 {
 public static int Main(string[] args)
 {
   // Returning here, before any parsing or file access, guarantees nothing is written; a test
   // checks that no target appears.
   if (args.Length < 6)
   {
     Console.Error.WriteLine("Usage: Shrink_JPG.exe SOURCE TARGET WIDTH HEIGHT QUALITY BORDER [TEXT ...]");
     return 1;
   }

   string strSource = args[0];
   string strTarget = args[1];
   // int.Parse and bool.Parse throw FormatException on bad text, and nothing catches it, so the
   // run ends with an exception rather than an exit code.
   int intX = int.Parse(args[2]);
   int intY = int.Parse(args[3]);
   string strQuality = args[4];
   bool blnBorder = bool.Parse(args[5]);
   // With exactly six arguments this array is empty, so the caption joined below is an empty
   // string.
   string[] Text = new string[args.Length - 6];
   Array.Copy(args, 6, Text, 0, Text.Length);

   ConvertImage oConvert = new ConvertImage();
   System.IO.MemoryStream mmStream;
   try
   {
     // A picture: resized, with the words as one caption.
     mmStream = oConvert.NewResize(strSource, intX, intY, String.Join(" ", Text), blnBorder, "White", strQuality, 12, false, true, "Arial");
   }
   catch (ArgumentException)
   {
     // Not a picture: the file's icon tile, each word one line.
     System.Drawing.Bitmap bmpDocument = oConvert.IconToBitmap(strSource);
     mmStream = oConvert.NewResize(bmpDocument, intX, intY, Text, blnBorder, "Black", strQuality, 10, true, false, "Arial");
     bmpDocument.Dispose();
   }

   File.WriteAllBytes(strTarget, mmStream.ToArray());
   return 0;
 }
 }
}
