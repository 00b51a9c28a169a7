/*
 * Runs Program.Main end to end and judges the JPEG it writes by its size and by sampled pixel
 * brightness. xUnit creates a new instance for each test, so the constructor makes a fresh temp
 * folder and Dispose deletes it recursively afterwards. Shrink prepends the source and target
 * paths, asserts exit code 0 and loads the result.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace Shrink_JPG.Tests
{
 public class ProgramTests : IDisposable
 {
 /// <summary>
 /// The random name gives every test instance its own folder, so tests never share files.
 /// </summary>
 private readonly string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

 public ProgramTests()
 {
   Directory.CreateDirectory(strFolder);
 }

 public void Dispose()
 {
   Directory.Delete(strFolder, true);
 }

 // A 400x300 grey picture.
 private string NewPicture()
 {
   string strPath = Path.Combine(strFolder, "picture.png");
   using (Bitmap bmpPicture = new Bitmap(400, 300))
   {
     using (Graphics g = Graphics.FromImage(bmpPicture))
     {
       g.Clear(Color.Gray);
     }
     bmpPicture.Save(strPath, System.Drawing.Imaging.ImageFormat.Png);
   }
   return strPath;
 }

 // Runs the program from strSource into a new JPEG and loads what it wrote.
 private Bitmap Shrink(string strSource, params string[] args)
 {
   // Every call uses the same target name, so a second call in one test would overwrite the first
   // result.
   string strTarget = Path.Combine(strFolder, "shrunk.jpg");
   string[] argsAll = new string[args.Length + 2];
   argsAll[0] = strSource;
   argsAll[1] = strTarget;
   args.CopyTo(argsAll, 2);
   Assert.Equal(0, Program.Main(argsAll));
   // Loading from an in-memory copy means the Bitmap does not lock the file, so Dispose can still
   // delete the folder.
   return new Bitmap(new MemoryStream(File.ReadAllBytes(strTarget)));
 }

 // True when some pixel of the rectangle passes blnTest.
 private static bool AnyPixel(Bitmap bmp, Rectangle rctArea, Func<Color, bool> blnTest)
 {
   // Right and Bottom are exclusive, so Rectangle(3, 120, 80, 14) scans x 3 to 82 and y 120 to
   // 133, stopping at the first pixel that matches.
   for (int intX = rctArea.Left; intX < rctArea.Right; intX++)
   {
     for (int intY = rctArea.Top; intY < rctArea.Bottom; intY++)
     {
       if (blnTest(bmp.GetPixel(intX, intY))) return true;
     }
   }
   return false;
 }

 [Fact]
 public void PictureIsResizedFramedAndCaptioned()
 {
   // A width of 200 with height -1 keeps the source's 4:3 ratio, giving 400 × 150 / 300... that
   // is, a height of 150. The words "Holiday" and "2026" are joined into the single caption
   // "Holiday 2026".
   Bitmap bmp = Shrink(NewPicture(), "200", "-1", "80", "true", "Holiday", "2026");

   Assert.Equal(new Size(200, 150), bmp.Size);
   // The source is Color.Gray (R = 128), so R below 40 at x = 0 marks the dark frame, while R
   // above 100 at x = 1 is the picture itself.
   Assert.True(bmp.GetPixel(0, 75).R < 40, "the one-pixel border");
   Assert.True(bmp.GetPixel(1, 75).R > 100, "the picture inside the border");
   Assert.True(AnyPixel(bmp, new Rectangle(3, 120, 80, 14), c => c.R > 220), "the white caption at the bottom left");
 }

 [Fact]
 public void OtherFileBecomesIconTileWithLines()
 {
   string strSource = Path.Combine(strFolder, "notes.txt");
   File.WriteAllText(strSource, "hello");

   // With -1 for both sides, this file becomes a 50×50 tile, and "notes.txt" and "1 KB" are drawn
   // as two separate lines.
   Bitmap bmp = Shrink(strSource, "-1", "-1", "80", "false", "notes.txt", "1 KB");

   Assert.Equal(new Size(50, 50), bmp.Size);
   Assert.True(AnyPixel(bmp, new Rectangle(4, 4, 40, 12), c => c.R < 100), "the first line");
   Assert.True(AnyPixel(bmp, new Rectangle(4, 16, 10, 12), c => c.R < 100), "the second line");
   Assert.True(AnyPixel(bmp, new Rectangle(30, 30, 18, 18), c => c.R < 200), "the icon at the bottom right");
   Assert.False(AnyPixel(bmp, new Rectangle(0, 30, 10, 20), c => c.R < 200), "white left of the icon");
 }

 [Fact]
 public void TextTakesTheCallersSize()
 {
   ConvertImage oConvert = new ConvertImage();

   // "WW" 40 pixels high reaches past x = 50; at 10 or 12 pixels it ends before x = 30.
   Bitmap bmpLines;
   using (Bitmap bmpPicture = new Bitmap(NewPicture()))
   {
     // The Bitmap overload takes its lines as an array, and the path overload takes a single
     // caption string; both receive 40 as the text size.
     bmpLines = new Bitmap(oConvert.NewResize(bmpPicture, 200, 150, new string[] { "WW" }, false, "Black", "80", 40, true, false, "Arial"));
   }
   Assert.True(AnyPixel(bmpLines, new Rectangle(50, 4, 40, 40), c => c.R < 40), "the lines at 40 pixels");
   Bitmap bmpCaption = new Bitmap(oConvert.NewResize(NewPicture(), 200, 150, "WW", false, "White", "80", 40, false, true, "Arial"));
   Assert.True(AnyPixel(bmpCaption, new Rectangle(50, 120, 40, 30), c => c.R > 220), "the caption at 40 pixels");
 }

 /// <summary>
 /// Each row gives the request and the expected result: -1, -1 keeps the source's 400×300; -1, 150
 /// derives a width of 400 × 150 / 300 = 200; 100, 100 forces a square.
 /// </summary>
 [Theory]
 [InlineData(-1, -1, 400, 300)]
 [InlineData(-1, 150, 200, 150)]
 [InlineData(100, 100, 100, 100)]
 public void SizeFollowsTheMinusOneRulesWithoutBorder(int intX, int intY, int intWidth, int intHeight)
 {
   Bitmap bmp = Shrink(NewPicture(), intX.ToString(), intY.ToString(), "80", "false");

   Assert.Equal(new Size(intWidth, intHeight), bmp.Size);
   Assert.True(bmp.GetPixel(0, intHeight / 2).R > 100, "no border");
 }

 [Fact]
 public void TooFewArgumentsWriteNothing()
 {
   string strTarget = Path.Combine(strFolder, "shrunk.jpg");

   // Only the source and target are given, so Main must return 1 and create no file.
   Assert.Equal(1, Program.Main(new string[] { NewPicture(), strTarget }));
   Assert.False(File.Exists(strTarget));
 }
 }
}
