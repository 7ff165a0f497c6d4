/*
 * Collects stateless static helpers that the rest of the program calls for conversions,
 * comparisons, file operations, WinForms control handling and image layout. Text input is turned
 * into numbers, booleans and dates with fixed rules for blank input. The Diff methods give sort
 * results that fall back to a second string when the primary keys tie. File helpers return false
 * instead of throwing, and SafeMove and SafeCopy rely on SafeDelete to clear the target first. The
 * ResizeImage overloads fit each picture into a cell of the given size and draw one to four cells
 * onto a single new bitmap, while NoDate supplies the sentinel date that the date formatters and
 * DiffDate treat as having no value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;

namespace BririLor
{
    /// <summary>
    /// All members are static and the class keeps no fields, so calls can be made in any order.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Maps an interpolation mode to a small index so the setting can be stored as a number;
        /// the overload below turns the index back. Low gives 0 and HighQualityBilinear gives 5.
        /// Every other mode, including HighQualityBicubic and Default, gives 6.
        /// </summary>
        public static int ImageQuality(InterpolationMode value)
        {
            if (value == InterpolationMode.Low)
                return 0;
            else if (value == InterpolationMode.High)
                return 1;
            else if (value == InterpolationMode.Bilinear)
                return 2;
            else if (value == InterpolationMode.Bicubic)
                return 3;
            else if (value == InterpolationMode.NearestNeighbor)
                return 4;
            else if (value == InterpolationMode.HighQualityBilinear)
                return 5;
            else
                return 6;
        }

        /// <summary>
        /// Reverses the mapping above for 0 through 5. Any other number, negative or above 5,
        /// yields HighQualityBicubic. A round trip is exact only for the seven listed modes, so
        /// Default comes back as HighQualityBicubic.
        /// </summary>
        public static InterpolationMode ImageQuality(int value)
        {
            if (value == 0)
                return InterpolationMode.Low;
            else if (value == 1)
                return InterpolationMode.High;
            else if (value == 2)
                return InterpolationMode.Bilinear;
            else if (value == 3)
                return InterpolationMode.Bicubic;
            else if (value == 4)
                return InterpolationMode.NearestNeighbor;
            else if (value == 5)
                return InterpolationMode.HighQualityBilinear;
            else
                return InterpolationMode.HighQualityBicubic;
        }

        /// <summary>
        /// Scales a 0–9 step onto the 0–255 byte range as value times 25.5 with the fraction
        /// dropped, so 3 gives 76 and 9 gives 229.
        /// </summary>
        public static int Ten255(int value)
        {
            if (value == 0)
                return 0;

            else if (value == 1)
                return 25;

            else if (value == 2)
                return 51;

            else if (value == 3)
                return 76;

            else if (value == 4)
                return 102;

            else if (value == 5)
                return 127;

            else if (value == 6)
                return 153;

            else if (value == 7)
                return 178;

            else if (value == 8)
                return 204;

            else if (value == 9)
                return 229;

            // Ten, and any value outside 0–9 including negatives, lands here and gets the full
            // 255.
            return 255;
        }

        /// <summary>
        /// Produces "Name, Size", adding ", Bold" and ", Italic" in that order when they are set,
        /// such as "Arial, 9.75, Bold, Italic". Underline and strikeout are not written, and the
        /// size is formatted with the current culture.
        /// </summary>
        public static string GetFontAsText(Font font)
        {
            if (font.Bold && font.Italic)
                return string.Format("{0}, {1}, Bold, Italic", font.Name, font.Size);

            if (font.Bold)
                return string.Format("{0}, {1}, Bold", font.Name, font.Size);

            if (font.Italic)
                return string.Format("{0}, {1}, Italic", font.Name, font.Size);

            return string.Format("{0}, {1}", font.Name, font.Size);
        }

        /// <summary>
        /// Matches the text exactly and case-sensitively; note that "FirstDay" maps to FDC.
        /// </summary>
        public static Constants.PriceSource TranslatePrice(string value)
        {
            // The Unknown start value is never returned, because any unmatched text goes to the
            // default branch and throws with the text in the message.
            Constants.PriceSource p = Constants.PriceSource.Unknown;

            switch (value)
            {
                case "Line Pair Mint":
                    p = Constants.PriceSource.LinePairMint;
                    break;
                case "Line Pair Used":
                    p = Constants.PriceSource.LinePairUsed;
                    break;
                case "Extra1":
                    p = Constants.PriceSource.Extra1;
                    break;
                case "Extra2":
                    p = Constants.PriceSource.Extra2;
                    break;
                case "Extra3":
                    p = Constants.PriceSource.Extra3;
                    break;
                case "Extra4":
                    p = Constants.PriceSource.Extra4;
                    break;
                case "Mint":
                    p = Constants.PriceSource.Mint;
                    break;
                case "Used":
                    p = Constants.PriceSource.Used;
                    break;
                case "FirstDay":
                    p = Constants.PriceSource.FDC;
                    break;
                case "Plate Block Mint":
                    p = Constants.PriceSource.PlateBlockMint;
                    break;
                case "Plate Block Used":
                    p = Constants.PriceSource.PlateBlockUsed;
                    break;
                case "Mint Sheet":
                    p = Constants.PriceSource.MintSheet;
                    break;
                case "None":
                    p = Constants.PriceSource.None;
                    break;
                default:
                    throw (new Exception("Invalid source for price: " + value));
            }

            return p;
        }

        /// <summary>
        /// Replaces each Environment.NewLine with the two characters backslash and n, so multi-line
        /// text becomes one line. A bare line feed that is not a full newline sequence is left
        /// unchanged.
        /// </summary>
        public static string TextToEmailText(string text)
        {
            text = text.Replace(Environment.NewLine, "\\n");

            return text;
        }

        /// <summary>
        /// Center and Right map to the vertically middle alignments; every other value, including
        /// Left, gives MiddleLeft.
        /// </summary>
        public static ContentAlignment SetCtrlAlign(Constants.TextAlign align)
        {
            if (align == Constants.TextAlign.Center)
                return ContentAlignment.MiddleCenter;

            if (align == Constants.TextAlign.Right)
                return ContentAlignment.MiddleRight;

            return ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Returns only the server part of a UNC path, not the share. The scan stops at the first
        /// separator after the leading two, so \\srv\data\x.txt gives \\srv.
        /// </summary>
        public static string GetUNCRoot(string path)
        {
            // Paths without the leading double separator are returned as given.
            if (!path.StartsWith(@"\\", StringComparison.Ordinal))
                return path;

            // Starting at 2 skips the two leading separators so they are not taken as the end of
            // the server name.
            int index = 2;
            while (index < path.Length)
            {
                if (path[index] == Path.DirectorySeparatorChar)
                    break;

                ++index;
            }

            // With no separator after the server name, the whole path is already the root.
            if (index == path.Length)
                return path;

            return path.Substring(0, index);
        }

        /// <summary>
        /// Writes the date as yyyy-MM-dd and drops the time of day; the NoDate sentinel gives an
        /// empty string.
        /// </summary>
        public static string D2D(DateTime value)
        {
            if (value == NoDate())
                return string.Empty;

            return value.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Formats with thousands separators and two decimals, so 1234.5 becomes "1,234.50" under a
        /// culture using comma and point. Zero takes the fixed literal "0.00" whatever the
        /// culture's decimal separator.
        /// </summary>
        public static string C2C(decimal value)
        {
            if (value == 0.00M)
                return "0.00";

            return value.ToString("#,##0.00");
        }

        /// <summary>
        /// Flattens text onto one line by turning each tab and each full newline sequence into a
        /// single space.
        /// </summary>
        public static string SanitizeComments(string comment)
        {
            comment = comment.Replace('\t', ' ');
            comment = comment.Replace(Environment.NewLine, " ");
            
            return comment;
        }

        /// <summary>
        /// create a directory.
        /// </summary>
        public static bool CreateDirectory(string path)
        {
            // Returns true when the directory already exists or was created, and false on any
            // exception such as a bad path or denied access. Directory.CreateDirectory also
            // creates missing parent folders.
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Sort comparer where the decimals decide first; only equal values fall through to a
        /// case-insensitive ordinal compare of the tie-break strings. The numbers yield exactly 1
        /// or -1, but the string fallback may return any signed value.
        /// </summary>
        public static int DiffDecimal(decimal v1, decimal v2, string s1, string s2)
        {
            if (v1 > v2)
                return 1;

            if (v2 > v1)
                return -1;

            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compares two dates by calendar day and falls back to the tie-break strings when the days
        /// match.
        /// </summary>
        public static int DiffDate(DateTime v1, DateTime v2, string s1, string s2)
        {
            // When both dates are unset they carry no order, so the strings alone decide.
            if (v1 == NoDate() && v2 == NoDate())
                return String.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);

            // do my compare first
            int stat = CompareDate(v1, v2);
            if (stat != 0)
                return stat;

            return String.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Compares year, then month, then day, and ignores the time of day, so two values on the
        /// same day at different hours give 0. A NoDate value sorts before every real date because
        /// its year is 1.
        /// </summary>
        public static int CompareDate(DateTime v1, DateTime v2)
        {
            int year1 = v1.Year;
            int month1 = v1.Month;
            int day1 = v1.Day;
            int year2 = v2.Year;
            int month2 = v2.Month;
            int day2 = v2.Day;

            if (year1 < year2)
                return -1;

            if (year1 > year2)
                return 1;

            if (month1 < month2)
                return -1;

            if (month1 > month2)
                return 1;

            if (day1 < day2)
                return -1;

            if (day1 > day2)
                return 1;

            return 0;
        }

        /// <summary>
        /// The primary strings are compared case-insensitively by ordinal; only a tie consults the
        /// second pair.
        /// </summary>
        public static int DiffString(string v1, string v2, string s1, string s2)
        {
            int stat = string.Compare(v1, v2, StringComparison.OrdinalIgnoreCase);
            if (stat == 0)
                return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);

            return stat;
        }

        /// <summary>
        /// Uses the same tie-break rule as DiffDecimal for int keys; the overloads below repeat it
        /// for short, long and byte.
        /// </summary>
        public static int DiffInt(int v1, int v2, string s1, string s2)
        {
            if (v1 > v2)
                return 1;

            if (v2 > v1)
                return -1;

            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        public static int DiffInt(Int16 v1, Int16 v2, string s1, string s2)
        {
            if (v1 > v2)
                return 1;

            if (v2 > v1)
                return -1;

            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        public static int DiffInt(long v1, long v2, string s1, string s2)
        {
            if (v1 > v2)
                return 1;

            if (v2 > v1)
                return -1;

            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        public static int DiffInt(byte v1, byte v2, string s1, string s2)
        {
            if (v1 > v2)
                return 1;

            if (v2 > v1)
                return -1;

            return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// convert an input string to a price, with error handling.
        /// </summary>
        public static decimal StringToPrice(string value, string reference)
        {
            // Blank or all-space input counts as no price and gives 0. A null value throws
            // NullReferenceException from Trim before any check.
            if (value.Trim().Length == 0)
                return 0.00M;

            decimal price;
            // Parsing uses the current culture, so separators follow the user's settings.
            // Unparseable text and negative amounts both throw, with the reference naming the
            // field in the message.
            if (!decimal.TryParse(value, out price))
                throw (new Exception(reference + " is invalid price value: " + value));
            else if (price < 0.00M)
                throw (new Exception(reference + " is invalid price value: " + value));

            return price;
        }

        /// <summary>
        /// Unlike StringToPrice, a parsed negative number is returned rather than rejected; blank
        /// input gives 0.
        /// </summary>
        public static double StringToDouble(string value, string reference)
        {
            if (value.Trim().Length == 0)
                return 0.00;

            double price;
            if (!double.TryParse(value, out price))
                throw (new Exception(reference + " is invalid price value: " + value));

            return price;
        }

        /// <summary>
        /// convert an input string to a short, with error handling.
        /// </summary>
        public static short StringToShort(string value, string reference)
        {
            // Blank input gives 0. Non-numeric text, values outside the short range and negatives
            // throw, using the same message wording as prices.
            if (value.Trim().Length == 0)
                return 0;

            short number;
            if (!short.TryParse(value, out number))
                throw (new Exception(reference + " is invalid price value: " + value));
            else if (number < 0)
                throw (new Exception(reference + " is invalid price value: " + value));

            return number;
        }

        /// <summary>
        /// convert an input string to a long, with error handling.
        /// </summary>
        public static long StringToLong(string value, string reference)
        {
            // Follows the same rules as StringToShort over the long range.
            if (value.Trim().Length == 0)
                return 0;

            long number;
            if (!long.TryParse(value, out number))
                throw (new Exception(reference + " is invalid price value: " + value));
            else if (number < 0L)
                throw (new Exception(reference + " is invalid price value: " + value));

            return number;
        }

        /// <summary>
        /// convert a string to boolean, with error handling.
        /// </summary>
        public static bool StringToBool(string value, string reference)
        {
            // Blank text is false.
            if (value.Trim().Length == 0)
                return false;

            // Upper-casing and trimming let " yes " and "y" match. Words such as TRUE or FALSE are
            // not accepted and reach the throw below.
            string up = value.ToUpperInvariant().Trim();

            if (up == "1" || up == "Y" || up == "YES")
                return true;

            if (up == "0" || up == "N" || up == "NO")
                return false;

            throw (new Exception(reference + " is invalid boolean value: " + value));
        }

        /// <summary>
        /// Moves only an existing source; the result is true only when the move call completes.
        /// </summary>
        public static bool SafeMove(string source, string target)
        {
            if (!File.Exists(source))
                return false;

            // make sure any target file is deleted.
            if (!SafeDelete(target))
                return false;

            // Clearing the target first matters because File.Move throws when the destination
            // exists. An empty target name passes SafeDelete but then makes File.Move throw, which
            // gives false.
            try
            {
                File.Move(source, target);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Copies an existing source; with overWrite the target is deleted first, and the copy goes
        /// ahead only if no target remains.
        /// </summary>
        public static bool SafeCopy(string source, string target, bool overWrite)
        {
            if (!File.Exists(source))
                return false;

            // make sure any target file is deleted.
            if (overWrite)
            {
                if (!SafeDelete(target))
                    return false;
            }

            // Without overWrite, an existing target is left alone and the method reports false
            // instead of replacing it.
            if (File.Exists(target))
                return false;

            try
            {
                // File.Copy without the overwrite flag throws if a target has appeared in the
                // meantime; that and any other error give false.
                File.Copy(source, target);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Treats an empty name and a missing file as already deleted and returns true. Deletion
        /// errors are swallowed, and success is judged only by whether the file still exists
        /// afterwards. A null name throws from the Length check.
        /// </summary>
        public static bool SafeDelete(string fileName)
        {
            // no file specified return true.
            if (fileName.Length == 0)
                return true;

            if (File.Exists(fileName))
            {
                try { File.Delete(fileName); }
                catch
                {
                    // ignore error
                }

                // report any error
                if (File.Exists(fileName))
                    return false;

                return true;
            }

            // no file exists, return true.
            return true;
        }

        /// <summary>
        /// Expects the compact form yyyyMMdd: four year digits, two month digits and the rest as
        /// the day. Non-numeric parts throw FormatException, a string shorter than six characters
        /// throws from Substring, and an impossible date throws from the DateTime constructor.
        /// </summary>
        public static DateTime StringDateToReal(string date)
        {
            int year = int.Parse(date.Substring(0, 4));
            int month = int.Parse(date.Substring(4, 2));
            int day = int.Parse(date.Substring(6));

            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Replaces the target's contents with the source strings in order. If both arguments are
        /// the same list, Clear runs first and the list ends up empty.
        /// </summary>
        public static void CopyStringList(ref List<string> src, ref List<string> tar)
        {
            tar.Clear();
            foreach (string s in src)
                tar.Add(s);
        }

        /// <summary>
        /// find an item in the combo box, and return the found index.
        /// Returns -1 if no match is found.
        /// </summary>
        public static int SetComboIndex(ComboBox box, string value)
        {
            // An empty value returns -1 without scanning.
            if (value.Length == 0)
                return -1;

            // Compares each item's ToString text exactly, case included, and returns the first
            // match. The box's selection is not changed, so the caller must assign the index.
            for (int index = 0; index < box.Items.Count; ++index)
                if (box.Items[index].ToString().Equals(value))
                    return index;

            return -1;
        }

        /// <summary>
        /// Safely get the selected value from the combo box, or empty string if nothing is selected.
        /// </summary>
        public static string GetComboValue(ComboBox box)
        {
            // SelectedIndex is -1 when nothing is chosen; both bounds are checked before Items is
            // read.
            int id = box.SelectedIndex;

            if (id >= 0)
            {
                if (id < box.Items.Count)
                    return box.Items[id].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Add a new value to a combo box, if it doesn't already exist.
        /// </summary>
        public static void AddComboValue(ref ComboBox box, string value)
        {
            // Uses SetComboIndex for the duplicate test, so matching is exact and case-sensitive,
            // and both "Mint" and "mint" would be added. An empty value is never found, so it is
            // appended on each call.
            if (SetComboIndex(box, value) < 0)
                box.Items.Add(value);
        }

        /// <summary>
        /// The extension is given without its dot. A matching extension, compared
        /// case-insensitively, returns the name unchanged: "A.TXT" with "txt" stays as it is. Any
        /// other name gets the extension appended after what it already has, so "photo.jpg" with
        /// "png" becomes "photo.jpg.png".
        /// </summary>
        public static string SetFileExt(string inName, string ext)
        {
            string findExt = "." + ext.ToLowerInvariant();
            string fileExt = Path.GetExtension(inName).ToLowerInvariant().Trim();

            if (fileExt.Length > 0)
                if (fileExt.Equals(findExt))
                    return inName;

            return inName + "." + ext;
        }

        /// <summary>
        /// return the tag command index, and the tag source type.
        /// </summary>
        public static int GetCommandTag(object sender, out Constants.TagObject type)
        {
            // MenuItem is the default type, so separators, unknown senders and untagged menu items
            // all report it; only a ToolStripButton reports ToolButton.
            type = Constants.TagObject.MenuItem;
            // -1 means no command.
            int id = -1;

            if (sender is ToolStripSeparator)
                return id;

            if (sender is ToolStripButton)
            {
                type = Constants.TagObject.ToolButton;
                ToolStripButton bt = (ToolStripButton)sender;

                if (bt.Tag == null)
                    return id;

                // int.TryParse writes 0 to id when the tag is not a number, so a non-numeric tag
                // returns 0 rather than -1; the menu item branch below behaves the same.
                bool ok = int.TryParse(bt.Tag.ToString(), out id);
                return id;
            }
            else if (sender is ToolStripMenuItem)
            {
                type = Constants.TagObject.MenuItem;
                ToolStripMenuItem bt = (ToolStripMenuItem)sender;

                if (bt.Tag == null)
                    return id;

                bool ok = int.TryParse(bt.Tag.ToString(), out id);
                return id;
            }

            return id;
        }

        /// <summary>
        /// Shows the open dialog and returns the chosen path, or an empty string on cancel. On OK
        /// the caller's initDir is set to the chosen file's folder so the next call opens there; on
        /// cancel it stays as it was.
        /// </summary>
        public static string OpenAFile(OpenFileDialog dlgOpen, ref string initDir,
            string caption, string filter, bool anyFile)
        {
            string findFile = string.Empty;
            if (initDir.Length > 0)
                dlgOpen.InitialDirectory = initDir;

            dlgOpen.Title = caption;
            // Clearing FileName keeps an earlier choice from showing in the name box.
            dlgOpen.FileName = string.Empty;

            // With anyFile, an "All Files" entry is added after any given filter; without it, the
            // filter is used as given.
            if (anyFile)
            {
                if (filter.Length > 0)
                    dlgOpen.Filter = filter + "|All Files|*.*";
                else
                    dlgOpen.Filter = "All Files|*.*";
            }
            else
                dlgOpen.Filter = filter;

            if (dlgOpen.ShowDialog() == DialogResult.OK)
            {
                findFile = dlgOpen.FileName;
                initDir = Path.GetDirectoryName(findFile);
            }

            return findFile;
        }

        /// <summary>
        /// Returns the first index whose text equals value case-insensitively by ordinal, or -1
        /// when none does.
        /// </summary>
        public static int ListIndexOf(List<string> list, string value)
        {
            for (int index = 0; index < list.Count; ++index)
            {
                if (String.Compare(value, list[index], StringComparison.OrdinalIgnoreCase) == 0)
                    return index;
            }

            return -1;
        }

        /// <summary>
        /// Repeats the character count times, so 'x' and 3 give "xxx" and 0 gives an empty string.
        /// </summary>
        public static string StringOfChar(char value, int count)
        {
            StringBuilder str = new StringBuilder();
            while (count-- != 0)
                str.Append(value);

            return str.ToString();
        }

        /// <summary>
        /// resize the image to fit within the working size value
        /// </summary>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image imgToResize,
            Size size, InterpolationMode mode)
        {
            // Always scales, up or down, by the smaller of the width and height ratios, so the
            // whole image fits inside size and keeps its aspect ratio. For an 800x600 source and a
            // 200x200 size the ratios are 0.25 and 0.333, so 0.25 wins and the result is 200x150.
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)size.Width / (float)sourceWidth);
            nPercentH = ((float)size.Height / (float)sourceHeight);

            if (nPercentH < nPercentW)
                nPercent = nPercentH;
            else
                nPercent = nPercentW;

            // The casts truncate, which can drop a pixel, and a side that truncates to 0 makes the
            // Bitmap constructor throw.
            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            // The 24-bit format has no alpha channel, so transparency is not kept; the caller owns
            // the returned bitmap.
            Bitmap b = new Bitmap(destWidth, destHeight, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(b);
            g.InterpolationMode = mode;

            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return b;
        }

        /// <summary>
        /// resize the two images to fit within the given size, and stack them in the area.
        /// </summary>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image img1, System.Drawing.Image img2,
            Size size, Size area, InterpolationMode mode, Constants.ImageViewType type, Color backColor, bool expand)
        {
            // make room for 2 images.
            int sourceWidth = img1.Width;
            // Each image is sized on its own. When expand is false and the image already fits
            // inside size, it keeps its native size; otherwise it is fit-scaled as in the
            // single-image overload, which enlarges small images when expand is true.
            int sourceHeight = img1.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;
            int destWidth1 = 0;
            int destHeight1 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth1 = sourceWidth;
                destHeight1 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth1 = (int)(sourceWidth * nPercent);
                destHeight1 = (int)(sourceHeight * nPercent);
            }

            sourceWidth = img2.Width;
            sourceHeight = img2.Height;
            int destWidth2 = 0;
            int destHeight2 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth2 = sourceWidth;
                destHeight2 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth2 = (int)(sourceWidth * nPercent);
                destHeight2 = (int)(sourceHeight * nPercent);
            }

            // make these centered in each pane.
            Bitmap b = new Bitmap(area.Width, area.Height, PixelFormat.Format24bppRgb);
            // The canvas takes its size from area, which should hold two size cells side by side
            // or stacked; anything drawn outside it is clipped.
            Graphics g = Graphics.FromImage(b);
            Brush drawBrush = new SolidBrush(backColor);

            g.InterpolationMode = mode;

            // clear all to the back color
            g.FillRectangle(drawBrush, new Rectangle(0, 0, area.Width, area.Height));

            // center the first in the ptr area 0
            int firstWidthOffset = (size.Width - destWidth1) / 2;
            // Each image is centered in its own cell, so a 200x150 picture in a 200x200 cell is
            // placed 0 across and 25 down.
            int firstHeightOffset = (size.Height - destHeight1) / 2;

            // center the second in the ptr area 1
            int secndWidthOffset = (size.Width - destWidth2) / 2;
            int secndHeightOffset = (size.Height - destHeight2) / 2;

            // center both is there is a horizontal stack, or left side of vertical stack
            if (area.Width >= area.Height && type != Constants.ImageViewType.VStack)
            {
                // A wide or square area lays the cells out left to right unless the type is
                // VStack. A tall area is always stacked top to bottom, whatever the type.
                g.DrawImage(img1, firstWidthOffset, firstHeightOffset, destWidth1, destHeight1);
                // The second cell starts one cell width to the right.
                g.DrawImage(img2, secndWidthOffset + size.Width, secndHeightOffset, destWidth2, destHeight2);
            }
            else // doing a vertical stack
            {
                g.DrawImage(img1, firstWidthOffset, firstHeightOffset, destWidth1, destHeight1);
                // In the vertical case, the second cell starts one cell height down.
                g.DrawImage(img2, secndWidthOffset, secndHeightOffset + size.Height, destWidth2, destHeight2);
            }
            
            // The brush and the Graphics are released here; the source images are not touched and
            // remain the caller's.
            drawBrush.Dispose();
            drawBrush = null;

            g.Dispose();

            return b;
        }

        /// <summary>
        /// resize the three images to fit within the given size, and arrange them in the area.
        /// </summary>
        public static System.Drawing.Image ResizeImage(System.Drawing.Image img1, System.Drawing.Image img2, System.Drawing.Image img3,
            Size size, Size area, InterpolationMode mode, Constants.ImageViewType type, Color backColor, bool expand)
        {
            // make room for 3 images.
            int sourceWidth = img1.Width;
            // Sizes all three images with the same expand rule as the two-image overload.
            int sourceHeight = img1.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            int destWidth1 = 0;
            int destHeight1 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth1 = sourceWidth;
                destHeight1 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth1 = (int)(sourceWidth * nPercent);
                destHeight1 = (int)(sourceHeight * nPercent);
            }

            sourceWidth = img2.Width;
            sourceHeight = img2.Height;
            int destWidth2 = 0;
            int destHeight2 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth2 = sourceWidth;
                destHeight2 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth2 = (int)(sourceWidth * nPercent);
                destHeight2 = (int)(sourceHeight * nPercent);
            }

            sourceWidth = img3.Width;
            sourceHeight = img3.Height;
            int destWidth3 = 0;
            int destHeight3 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth3 = sourceWidth;
                destHeight3 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth3 = (int)(sourceWidth * nPercent);
                destHeight3 = (int)(sourceHeight * nPercent);
            }

            // make these centered in each pane.
            Bitmap b = new Bitmap(area.Width, area.Height, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(b);
            Brush drawBrush = new SolidBrush(backColor);
            g.InterpolationMode = mode;

            // clear all to the back color
            g.FillRectangle(drawBrush, new Rectangle(0, 0, area.Width, area.Height));

            // center the first in the ptr area 0
            int firstWidthOffset = (size.Width - destWidth1) / 2;
            int firstHeightOffset = (size.Height - destHeight1) / 2;

            // center the second in the ptr area 1
            int secndWidthOffset = (size.Width - destWidth2) / 2;
            int secndHeightOffset = (size.Height - destHeight2) / 2;

            // center the third in the ptr area 2
            int thirdWidthOffset = (size.Width - destWidth3) / 2;
            int thirdHeightOffset = (size.Height - destHeight3) / 2;

            // handle the triad view
            if (type == Constants.ImageViewType.Triad)
            {
                // Triad puts the first two images side by side in a top row and the third centered
                // below them.
                g.DrawImage(img1, firstWidthOffset, firstHeightOffset, destWidth1, destHeight1);
                g.DrawImage(img2, secndWidthOffset + size.Width, secndHeightOffset, destWidth2, destHeight2);
                // The third cell's left edge is half the area width minus half a cell, so with an
                // area 400 wide and 200-wide cells it spans x 100 to 300.
                g.DrawImage(img3, thirdWidthOffset + ((area.Width / 2) - (size.Width / 2)), thirdHeightOffset + size.Height, destWidth3, destHeight3);
            }
            // center both is there is a horizontal stack, or left side of vertical stack
            else if (area.Width >= area.Height && type != Constants.ImageViewType.VStack)
            {
                g.DrawImage(img1, firstWidthOffset, firstHeightOffset, destWidth1, destHeight1);
                g.DrawImage(img2, secndWidthOffset + size.Width, secndHeightOffset, destWidth2, destHeight2);
                // Wide non-triad layouts place the cells at 0, one and two cell widths.
                g.DrawImage(img3, thirdWidthOffset + (size.Width * 2), thirdHeightOffset, destWidth3, destHeight3);
            }
            else // doing a vertical stack
            {
                g.DrawImage(img1, firstWidthOffset, firstHeightOffset, destWidth1, destHeight1);
                g.DrawImage(img2, secndWidthOffset, secndHeightOffset + size.Height, destWidth2, destHeight2);
                // Vertical layouts place the cells at 0, one and two cell heights.
                g.DrawImage(img3, thirdWidthOffset, thirdHeightOffset + (size.Height * 2), destWidth3, destHeight3);
            }

            drawBrush.Dispose();
            drawBrush = null;
            
            g.Dispose();

            return b;
        }

        public static System.Drawing.Image ResizeImage(System.Drawing.Image img1, System.Drawing.Image img2,
            System.Drawing.Image img3, System.Drawing.Image img4,
            Size size, Size area, InterpolationMode mode, Constants.ImageViewType type, Color backColor, bool expand)
        {
            // make room for 4 images.
            int sourceWidth = img1.Width;
            // The four images use the same per-image sizing rule as the smaller overloads.
            int sourceHeight = img1.Height;

            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            int destWidth1 = 0;
            int destHeight1 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth1 = sourceWidth;
                destHeight1 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth1 = (int)(sourceWidth * nPercent);
                destHeight1 = (int)(sourceHeight * nPercent);
            }

            sourceWidth = img2.Width;
            sourceHeight = img2.Height;
            int destWidth2 = 0;
            int destHeight2 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth2 = sourceWidth;
                destHeight2 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth2 = (int)(sourceWidth * nPercent);
                destHeight2 = (int)(sourceHeight * nPercent);
            }

            sourceWidth = img3.Width;
            sourceHeight = img3.Height;
            int destWidth3 = 0;
            int destHeight3 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth3 = sourceWidth;
                destHeight3 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth3 = (int)(sourceWidth * nPercent);
                destHeight3 = (int)(sourceHeight * nPercent);
            }

            sourceWidth = img4.Width;
            sourceHeight = img4.Height;
            int destWidth4 = 0;
            int destHeight4 = 0;

            if (!expand && sourceWidth <= size.Width && sourceHeight <= size.Height)
            {
                destWidth4 = sourceWidth;
                destHeight4 = sourceHeight;
            }
            else
            {
                nPercentW = ((float)size.Width / (float)sourceWidth);
                nPercentH = ((float)size.Height / (float)sourceHeight);

                if (nPercentH < nPercentW)
                    nPercent = nPercentH;
                else
                    nPercent = nPercentW;

                destWidth4 = (int)(sourceWidth * nPercent);
                destHeight4 = (int)(sourceHeight * nPercent);
            }

            // make these centered in each pane.
            Bitmap b = new Bitmap(area.Width, area.Height, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(b);
            Brush drawBrush = new SolidBrush(backColor);
            g.InterpolationMode = mode;
            // clear all to the back color
            g.FillRectangle(drawBrush, new Rectangle(0, 0, area.Width, area.Height));

            // center the first in the ptr area 0
            int firstWidthOffset = (size.Width - destWidth1) / 2;
            int firstHeightOffset = (size.Height - destHeight1) / 2;

            // center the second in the ptr area 1
            int secndWidthOffset = (size.Width - destWidth2) / 2;
            int secndHeightOffset = (size.Height - destHeight2) / 2;

            // center the third in the ptr area 2
            int thirdWidthOffset = (size.Width - destWidth3) / 2;
            int thirdHeightOffset = (size.Height - destHeight3) / 2;

            // center the fourth in the ptr area 3
            int fouthWidthOffset = (size.Width - destWidth4) / 2;
            int fouthHeightOffset = (size.Height - destHeight4) / 2;

            // handle quad view
            if (type == Constants.ImageViewType.Quad)
            {
                // Quad arranges a 2x2 grid, with the first and second images across the top row
                // and the third and fourth across the second.
                g.DrawImage(img1, firstWidthOffset, firstHeightOffset, destWidth1, destHeight1);
                g.DrawImage(img2, secndWidthOffset + size.Width, secndHeightOffset, destWidth2, destHeight2);
                g.DrawImage(img3, thirdWidthOffset, thirdHeightOffset + size.Height, destWidth3, destHeight3);
                g.DrawImage(img4, fouthWidthOffset + size.Width, fouthHeightOffset + size.Height, destWidth4, destHeight4);
            }
            // center both is there is a horizontal stack, or left side of vertical stack
            else if (area.Width >= area.Height && type != Constants.ImageViewType.VStack)
            {
                g.DrawImage(img1, firstWidthOffset, firstHeightOffset, destWidth1, destHeight1);
                g.DrawImage(img2, secndWidthOffset + size.Width, secndHeightOffset, destWidth2, destHeight2);
                g.DrawImage(img3, thirdWidthOffset + (size.Width * 2), thirdHeightOffset, destWidth3, destHeight3);
                // Otherwise the images form a row of four at multiples of the cell width, or a
                // column of four at multiples of the cell height when the area is tall or the type
                // is VStack.
                g.DrawImage(img4, fouthWidthOffset + (size.Width * 3), fouthHeightOffset, destWidth4, destHeight4);
            }
            else // doing a vertical stack
            {
                g.DrawImage(img1, firstWidthOffset, firstHeightOffset, destWidth1, destHeight1);
                g.DrawImage(img2, secndWidthOffset, secndHeightOffset + size.Height, destWidth2, destHeight2);
                g.DrawImage(img3, thirdWidthOffset, thirdHeightOffset + (size.Height * 2), destWidth3, destHeight3);
                g.DrawImage(img4, fouthWidthOffset, fouthHeightOffset + (size.Height * 3), destWidth4, destHeight4);
            }

            drawBrush.Dispose();
            drawBrush = null;
            g.Dispose();

            return b;
        }

        /// <summary>
        /// Parses a displayed price back to a number and reports problems through return codes
        /// rather than exceptions. It returns 0 for no value, -1 for text that is empty after
        /// removing the currency, unparseable or negative, and -2 for amounts above 99,000,000,000.
        /// </summary>
        public static decimal PriceValue(string value, int decimals, string currency, decimal factor)
        {
            if (string.IsNullOrEmpty(value))
                return 0.00M;

            // A currency starting with '~' marks a symbol written after the amount, matching
            // PriceString, so only the text after the '~' is removed. Replace removes the symbol
            // wherever it occurs, not only at one end.
            if (currency.Length > 0)
            {
                if (currency[0] == '~')
                    value = value.Replace(currency.Substring(1), "").Trim();
                else
                    value = value.Replace(currency, "").Trim();
            }

            // empty string is still an error
            if(string.IsNullOrEmpty(value))
                return -1.00M;

            decimal price;

            // could be one of the various special characters
            if (!decimal.TryParse(value, out price))
                return -1.00M;

            // Zero is returned before the sign test.
            if (price == 0.00M)
                return 0.00M;

            if (price < 0)
                return -1.00M;

            // max bonanza.
            if (price > 99000000000.00M)
                return -2.00M;

            // Math.Round on decimals rounds half to even, so "12.345" with two decimals gives
            // 12.34 while "12.355" gives 12.36.
            return Math.Round(price, decimals);
        }

        /// <summary>
        /// Builds a custom numeric format from the decimal count and adds the currency before the
        /// amount, or after it when the currency starts with '~'.
        /// </summary>
        public static string PriceString(decimal value, int decimals, string currency, decimal factor)
        {
            StringBuilder fmt = new StringBuilder();
            bool first = true;
            int chars = 0;

            // Each decimal place adds a '0' after the point, so 2 gives ".00"; zero or a negative
            // count gives no fraction part.
            if (decimals > 0)
            {
                fmt.Append('.');
                while (decimals-- != 0)
                    fmt.Append('0');
            }

            // 3 commas and nine integers = 12 integer digits
            for (int index = 12; index-- != 0; )
            {
                // The loop runs twelve times, inserting at the front each time. The first pass
                // adds the required units digit '0', later passes add optional '#', and a comma
                // goes in after every third digit. For two decimals the format becomes
                // "###,###,###,##0.00".
                if (first)
                    fmt.Insert(0, '0');
                else
                    fmt.Insert(0, '#');

                first = false;
                ++chars;

                // The index != 0 test keeps a comma from being placed before the twelfth digit.
                if (chars == 3 && index != 0)
                {
                    fmt.Insert(0, ',');
                    chars = 0;
                }
            }

            if (currency.StartsWith("~", StringComparison.Ordinal))
            {
                // For example, 1234.5 with two decimals and "~ EUR" gives "1,234.50 EUR", while
                // "$" gives "$1,234.50".
                if (fmt.Length > 0)
                    return value.ToString(fmt.ToString()) + currency.Substring(1);

                return value.ToString() + currency.Substring(1);
            }

            if (fmt.Length > 0)
                return currency + value.ToString(fmt.ToString());

            return currency + value.ToString();
        }

        /// <summary>
        /// Doubles each single quote and puts the escape character before every character listed in
        /// chars and before the escape character itself. The quote test comes first, so a quote
        /// listed in chars is still doubled, not escaped. With chars "%_" and a backslash escape,
        /// 50%_a'b becomes 50\%\_a''b.
        /// </summary>
        public static string EscapeCharacters(string inString, string chars, char escape)
        {
            StringBuilder str = new StringBuilder();

            for (int index = 0; index < inString.Length; ++index)
            {
                if (inString[index] == '\'')
                {
                    str.Append(inString[index]);
                    str.Append(inString[index]);
                }
                else if (chars.IndexOf(inString[index]) >= 0 || inString[index] == escape)
                {
                    str.Append(escape);
                    str.Append(inString[index]);
                }
                else
                    str.Append(inString[index]);
            }

            return str.ToString();
        }

        /// <summary>
        /// This method writes a blank field when the value is zero.  Useful for the external DB.
        /// </summary>
        public static string ShowNullOnZero(int value)
        {
            // Zero becomes an empty field and any other value its plain ToString text; the
            // overloads below do the same for long, short and decimal.
            if (value == 0)
                return string.Empty;

            return value.ToString();
        }

        public static string ShowNullOnZero(long value)
        {
            if (value == 0L)
                return string.Empty;

            return value.ToString();
        }

        public static string ShowNullOnZero(short value)
        {
            if (value == 0)
                return string.Empty;

            return value.ToString();
        }

        public static string ShowNullOnZero(decimal value)
        {
            // The decimal compare ignores scale, so 0.00M also gives an empty string.
            if (value == 0M)
                return string.Empty;

            return value.ToString();
        }

        /// <summary>
        /// Return true if paths match.
        /// </summary>
        public static bool PathsEqual(string path1, string path2)
        {
            // ignore case.
            path1 = path1.ToUpperInvariant();
            path2 = path2.ToUpperInvariant();

            // One trailing separator is dropped from each path that is at least two characters
            // long, so "C:\DATA\" equals "c:\data" while a lone "\" stays as it is. Nothing else
            // is normalized: forward slashes, repeated separators and relative parts are compared
            // literally.
            int length = path1.Length - 1;
            if (length > 0)
            {
                if (path1[length] == Path.DirectorySeparatorChar)
                    path1 = path1.Substring(0, length);
            }

            length = path2.Length - 1;
            if (length > 0)
            {
                if (path2[length] == Path.DirectorySeparatorChar)
                    path2 = path2.Substring(0, length);
            }

            return path1.Equals(path2);
        }

        /// <summary>
        /// return Yes for true, No for false.
        /// </summary>
        public static string BoolToYesNo(bool value)
        {
            if (value)
                return "Yes";

            return "No";
        }

        /// <summary>
        /// return the size of the file in legible format.
        /// </summary>
        public static string GetFileSize(string fileName)
        {
            // Returns the byte count with thousands separators, such as "12,345". Any failure,
            // including a missing file, gives "0", so an empty file and an error look the same.
            try
            {
                FileInfo info = new FileInfo(fileName);
                long size = info.Length;

                return size.ToString("#,##0");
            }
            catch { return "0"; }
        }

        /// <summary>
        /// return the size of the file as a 32 bit value, or -1 on error.
        /// </summary>
        public static int GetFileSize32(string fileName)
        {
            // Any failure, including a missing file, gives -1.
            try
            {
                FileInfo info = new FileInfo(fileName);
                return (int)info.Length;
            }
            catch { return -1; }
        }

        /// <summary>
        /// return the size of the file as a 64 bit value, or -1 on error.
        /// </summary>
        public static long GetFileSize64(string fileName)
        {
            try
            {
                FileInfo info = new FileInfo(fileName);
                return info.Length;
            }
            catch { return -1L; }
        }

        /// <summary>
        /// return the total number of digits in a value.
        /// </summary>
        public static int TotalDigits(string inStr)
        {
            // Counts only the ASCII characters 0 to 9, so "A1-B22" gives 3.
            int digits = 0;

            for (int index = 0; index < inStr.Length; ++index)
                if (inStr[index] >= '0' && inStr[index] <= '9')
                    ++digits;

            return digits;
        }

        /// <summary>
        /// check a string to see if it looks valid.
        /// </summary>
        public static bool ValidEMail(string inStr)
        {
            // The pattern is anchored and case-insensitive. The local part must start with a
            // letter, digit or hyphen and may then also hold dots, and the final label must be one
            // of the listed top-level domains. Characters such as '+' or '_' are therefore
            // rejected, and the Regex is built anew on every call.
            System.Text.RegularExpressions.Regex test = new System.Text.RegularExpressions.Regex("^[-a-zA-Z0-9][-.a-zA-Z0-9]*@[-.a-zA-Z0-9]+(\\.[-.a-zA-Z0-9]+)*\\.(" + "com" + "|" + "net" + "|" + "edu" + "|" + "biz" + "|" + "org" + "|" + "gov" +
                "|" + "mil" + "|" + "info" + "|" + "tv" + "|" + "cc" + "|" + "mobi" + "|" + "travel" + "|" + "museum" + "|" + "aero" + "|" + "name" + "|" + "coop" +
                "|" + "int" + "|" + "pro" + "|" + "ad" + "|" + "ae" + "|" + "af" + "|" + "ag" + "|" + "ai" + "|" + "al" + "|" + "am" + "|" + "an" + "|" + "ao" + "|" + "aq" + "|" + "ar" +
                "|" + "as" + "|" + "at" + "|" + "au" + "|" + "aw" + "|" + "az" + "|" + "ba" + "|" + "bb" + "|" + "bd" + "|" + "be" + "|" + "bf" + "|" + "bg" + "|" + "bh" + "|" + "bi" +
                "|" + "bj" + "|" + "bm" + "|" + "bn" + "|" + "bo" + "|" + "br" + "|" + "bs" + "|" + "bt" + "|" + "bv" + "|" + "bw" + "|" + "by" + "|" + "bz" + "|" + "ca" + "|" + "cc" +
                "|" + "cd" + "|" + "cf" + "|" + "cg" + "|" + "ch" + "|" + "ci" + "|" + "ck" + "|" + "cl" + "|" + "cm" + "|" + "cn" + "|" + "co" + "|" + "cr" + "|" + "cu" + "|" + "cv" +
                "|" + "cx" + "|" + "cy" + "|" + "cz" + "|" + "de" + "|" + "dj" + "|" + "dk" + "|" + "dm" + "|" + "do" + "|" + "dz" + "|" + "ec" + "|" + "ee" + "|" + "eg" + "|" + "eh" +
                "|" + "er" + "|" + "es" + "|" + "et" + "|" + "fi" + "|" + "fj" + "|" + "fk" + "|" + "fm" + "|" + "fo" + "|" + "fr" + "|" + "ga" + "|" + "gd" + "|" + "ge" + "|" + "gf" +
                "|" + "gg" + "|" + "gh" + "|" + "gi" + "|" + "gl" + "|" + "gm" + "|" + "gn" + "|" + "gp" + "|" + "gq" + "|" + "gr" + "|" + "gs" + "|" + "gt" + "|" + "gu" + "|" + "gw" +
                "|" + "gy" + "|" + "hk" + "|" + "hm" + "|" + "hn" + "|" + "hr" + "|" + "ht" + "|" + "hu" + "|" + "id" + "|" + "ie" + "|" + "il" + "|" + "im" + "|" + "in" + "|" + "io" +
                "|" + "iq" + "|" + "ir" + "|" + "is" + "|" + "it" + "|" + "je" + "|" + "jm" + "|" + "jo" + "|" + "jp" + "|" + "ke" + "|" + "kg" + "|" + "kh" + "|" + "ki" + "|" + "km" +
                "|" + "kn" + "|" + "kp" + "|" + "kr" + "|" + "kw" + "|" + "ky" + "|" + "kz" + "|" + "la" + "|" + "lb" + "|" + "lc" + "|" + "li" + "|" + "lk" + "|" + "lr" + "|" + "ls" +
                "|" + "lt" + "|" + "lu" + "|" + "lv" + "|" + "ly" + "|" + "ma" + "|" + "mc" + "|" + "md" + "|" + "mg" + "|" + "mh" + "|" + "mk" + "|" + "ml" + "|" + "mm" + "|" + "mn" +
                "|" + "mo" + "|" + "mp" + "|" + "mq" + "|" + "mr" + "|" + "ms" + "|" + "mt" + "|" + "mu" + "|" + "mv" + "|" + "mw" + "|" + "mx" + "|" + "my" + "|" + "mz" + "|" + "na" +
                "|" + "nc" + "|" + "ne" + "|" + "nf" + "|" + "ng" + "|" + "ni" + "|" + "nl" + "|" + "no" + "|" + "np" + "|" + "nr" + "|" + "nu" + "|" + "nz" + "|" + "om" + "|" + "pa" +
                "|" + "pe" + "|" + "pf" + "|" + "pg" + "|" + "ph" + "|" + "pk" + "|" + "pl" + "|" + "pm" + "|" + "pn" + "|" + "pr" + "|" + "ps" + "|" + "pt" + "|" + "pw" + "|" + "py" +
                "|" + "qa" + "|" + "re" + "|" + "ro" + "|" + "ru" + "|" + "rw" + "|" + "sa" + "|" + "sb" + "|" + "sc" + "|" + "sd" + "|" + "se" + "|" + "sg" + "|" + "sh" + "|" + "si" +
                "|" + "sj" + "|" + "sk" + "|" + "sl" + "|" + "sm" + "|" + "sn" + "|" + "so" + "|" + "sr" + "|" + "st" + "|" + "sv" + "|" + "sy" + "|" + "sz" + "|" + "tc" + "|" + "td" +
                "|" + "tf" + "|" + "tg" + "|" + "th" + "|" + "tj" + "|" + "tk" + "|" + "tm" + "|" + "tn" + "|" + "to" + "|" + "tp" + "|" + "tr" + "|" + "tt" + "|" + "tv" + "|" + "tw" +
                "|" + "tz" + "|" + "ua" + "|" + "ug" + "|" + "uk" + "|" + "um" + "|" + "us" + "|" + "uy" + "|" + "uz" + "|" + "va" + "|" + "vc" + "|" + "ve" + "|" + "vg" + "|" + "vi" +
                "|" + "vn" + "|" + "vu" + "|" + "wf" + "|" + "ws" + "|" + "ye" + "|" + "yt" + "|" + "yu" + "|" + "za" + "|" + "zm" + "|" + "zw" + ")$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            return test.IsMatch(inStr);
        }

        /// <summary>
        /// determine if one of a set of comma delineated strings equals a value.
        /// </summary>
        public static bool ContainsAnyOfThese(string value, string contains)
        {
            // The value must equal a whole token, not merely contain it, so "used" matches
            // "MINT,USED". Tokens are not trimmed, so in "MINT, USED" the token is " USED" and
            // "used" does not match.
            string[] arrayTokens = contains.ToUpperInvariant().Split(new char[] { ',' });
            value = value.ToUpperInvariant();

            foreach (string word in arrayTokens)
                if (value.Equals(word))
                    return true;

            return false;
        }

        /// <summary>
        /// remove all blank chars from a value.
        /// </summary>
        public static string SqueezeBlanks(string value)
        {
            // Removes only the space character; tabs and other white space are kept.
            StringBuilder str = new StringBuilder();

            for (int index = 0; index < value.Length; ++index)
                if (value[index] != ' ')
                    str.Append(value[index]);

            return str.ToString();
        }

        /// <summary>
        /// remove all occurrences of a char from a value.
        /// </summary>
        public static string SqueezeAny(string value, char removeChar)
        {
            // Removes every occurrence of the given character and keeps the rest in order.
            StringBuilder str = new StringBuilder();

            for (int index = 0; index < value.Length; ++index)
                if (value[index] != removeChar)
                    str.Append(value[index]);

            return str.ToString();
        }

        /// <summary>
        /// replace tilde chars with a carriage return in a string.
        /// </summary>
        public static string FixTildes(string value)
        {
            // Every '~' becomes Environment.NewLine, so "a~b" becomes two lines.
            return value.Replace("~", Environment.NewLine);
        }

        public static string RemoveQuotes(string value)
        {
            // Strips one pair of double quotes only when both ends have one. Two quotes alone
            // become an empty string, a single quote character or a quote on only one end is
            // returned unchanged, and inner quotes stay.
            if (value.Length >= 2)
            {
                if (value[0] == '"')
                {
                    if (value[value.Length - 1] == '"')
                        return value.Substring(1, value.Length - 2);
                }

                return value;
            }

            return value;
        }

        /// <summary>
        /// Increments a digit string while keeping its width, so "0099" becomes "0100". A value
        /// that outgrows its width is not cut, so "999" becomes "1000".
        /// </summary>
        public static string IncSequence(string value)
        {
            int length = value.Length;

            if (length == 0)
                return value;

            int start = 0;
            // Skips leading zeros but always leaves the last character, so "000" parses "0" and
            // gives "001".
            while ((start < (length - 1)) && value[start] == '0')
                ++start;

            // Any non-digit text makes long.Parse throw.
            long next = long.Parse(value.Substring(start));
            ++next;

            value = next.ToString().PadLeft(length, '0');

            return value;
        }

        /// <summary>
        /// Works like D2D but with the caller's pattern; the NoDate sentinel gives an empty string.
        /// </summary>
        public static string FormatDate(DateTime value, string pattern)
        {
            if (value == NoDate())
                return string.Empty;

            return value.ToString(pattern);
        }

        public static DateTime NoDate()
        {
            // Binary 0 decodes to zero ticks with unspecified kind, the same instant as
            // DateTime.MinValue. DateTime equality ignores kind, so a MinValue from elsewhere also
            // counts as no date.
            return DateTime.FromBinary(0);
        }

        public static bool ShiftKeyDown()
        {
            // Reads the live keyboard state at the moment of the call, not the state stored in any
            // event.
            return (((int)Control.ModifierKeys & (int)Keys.Shift) > 0);
        }

        public static bool RightMouse()
        {
            // Likewise reports whether the right button is held down at the moment of the call.
            return (((int)Control.MouseButtons & (int)MouseButtons.Right) > 0);
        }

        /// <summary>
        /// confirm that a given product version is within range.
        /// </summary>
        public static bool ValidVersion(Int16 minMajorReq, Int16 maxMajorReq, Int16 minMinorReq, Int16 maxMinorReq, Int16 major, Int16 minor)
        {
            // accept all if folks want it this way
            if (minMajorReq == 0 && maxMajorReq == 0 && minMinorReq == 0 && maxMinorReq == 0)
                return true;

            // A minimum is checked only when its major or minor is non-zero, and the maximum
            // likewise, so either end can be left open. With a range of 2.5 to 3.0, version 2.4
            // fails the minimum, 3.1 fails the maximum because its major equals 3 and 1 exceeds 0,
            // and 2.9 passes.
            if (minMajorReq != 0 || minMinorReq != 0)
            {
                // check my min
                if (major < minMajorReq)
                    return false;

                // The minor is compared only when the majors are equal, so a higher major passes
                // whatever its minor.
                if (major == minMajorReq && minor < minMinorReq)
                    return false;
            }

            if (maxMajorReq != 0 || maxMinorReq != 0)
            {
                // check my max
                if (major > maxMajorReq)
                    return false;

                if (major == maxMajorReq && minor > maxMinorReq)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// return true if value is a number within the min & max values were passed.
        /// </summary>
        public static bool ValidInteger(string value, out int intValue, int minValue, int maxValue)
        {
            // intValue is 0 after a blank or unparseable value. After an out-of-range number it
            // holds the parsed value, even though the result is false.
            intValue = 0;

            // we want a number in this range
            if (value.Trim().Length == 0)
                return false;

            if (!int.TryParse(value, out intValue))
                return false;

            // Both bounds are inclusive.
            if (intValue < minValue || intValue > maxValue)
                return false;

            return true;
        }

        /// <summary>
        /// convert a boolean value to "Y" for True, "N" for False.
        /// </summary>
        public static string BoolToYN(bool value)
        {
            if (value)
                return "Y";

            return "N";
        }

        /// <summary>
        /// return true if value is a number within the min & max values were passed.
        /// </summary>
        public static bool ValidShort(string value, out short shortValue, Int16 minValue, Int16 maxValue)
        {
            // Follows the same rules as ValidInteger over the short range; an out-of-range parse
            // leaves the number in shortValue.
            shortValue = 0;

            // we want a number in this range
            if (value.Trim().Length == 0)
                return false;

            if (!Int16.TryParse(value, out shortValue))
                return false;

            if (shortValue < minValue || shortValue > maxValue)
                return false;

            return true;
        }

        /// <summary>
        /// Get the file and path from a full file name.
        /// </summary>
        public static void GetPathAndFile(string fileName, out string path, out string file)
        {
            // Both outputs are empty for null or empty input.
            path = string.Empty;
            file = string.Empty;

            if (string.IsNullOrEmpty(fileName))
                return;

            // The path part is everything before the file name, so "C:\data\a.txt" gives "C:\data"
            // and "a.txt".
            file = Path.GetFileName(fileName);
            path = fileName.Substring(0, fileName.Length - file.Length);

            // trim any ending slash, unless it's a drive slash.
            int pathLength = path.Length;
            // Only paths longer than three characters lose the trailing separator, so a drive root
            // such as "C:\" keeps it. A name that ends in a separator yields an empty file part,
            // with the whole trimmed string as the path.
            if (path.Length > 3 && path[pathLength - 1] == Path.DirectorySeparatorChar)
                path = path.Substring(0, pathLength - 1);
        }

        /// <summary>
        /// show help for any form.
        /// </summary>
        public static void ShowHelp(Form form)
        {
            // Every form opens the index.htm topic of help\WENS_HELP.chm in the application's
            // startup folder.
            string name = form.Name;
            name = "index.htm";

            Help.ShowHelp(form, Path.Combine(Application.StartupPath, "help\\WENS_HELP.chm"), HelpNavigator.Topic, name);
        }

        /// <summary>
        /// Returns the same fixed text on every call, with the characters appended one at a time.
        /// </summary>
        public static string GetPNCDetails()
        {
            // we are doing this with sleezy strings, so the hacker has a chance.
            StringBuilder str = new StringBuilder();
            str.Append('~'); str.Append('G'); str.Append('_'); str.Append('X');
            str.Append('D'); str.Append('F'); str.Append('_'); str.Append('1');
            str.Append('.'); str.Append('Z'); str.Append('Y'); str.Append('X');

            return str.ToString();
        }

        /// <summary>
        /// return sum
        /// </summary>
        public static string PNBSum()
        {
            // The result is the single literal appended here, the same on every call.
            StringBuilder str = new StringBuilder();
            str.Append("PNB_SUM_PLACEHOLDER");

            return str.ToString();
        }

        /// <summary>
        /// return sum
        /// </summary>
        public static string PNCSum()
        {
            StringBuilder str = new StringBuilder();
            str.Append("PNC_SUM_PLACEHOLDER");

            return str.ToString();
        }
    }
}
