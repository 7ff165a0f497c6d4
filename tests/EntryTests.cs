/*
 * Checks the text helpers of AppSettings and Common: date parsing, price formatting and parsing,
 * the string-to-value converters, e-mail checks, copying settings, sequence increments and the
 * Safe file helpers. Each fact feeds edge inputs such as empty text, negatives, overflow and
 * rounding ties, and checks the value and, where there is one, the error text.
 */
using System;
using System.Drawing;
using System.IO;
using BririLor;
using Xunit;

namespace SnapView.Tests
{
    public class EntryTests
    {
        [Fact]
        public void DateFromStringTriesInputPatternThenGeneralParser()
        {
            AppSettings settings = new AppSettings();
            DateTime date;
            // Eight digits are read month first, then day, then a four-digit year; "3-4-2021" is
            // also month first, and "5 June 2022" falls through to the general parser.
            Assert.True(settings.DateFromString("01022020", out date));
            Assert.Equal(new DateTime(2020, 1, 2), date);
            Assert.True(settings.DateFromString("3-4-2021", out date));
            Assert.Equal(new DateTime(2021, 3, 4), date);
            Assert.True(settings.DateFromString("5 June 2022", out date));
            Assert.Equal(new DateTime(2022, 6, 5), date);

            // On failure the out value is NoDate and ErrorMessage holds "Date Format Wrong".
            Assert.False(settings.DateFromString("not a date", out date));
            Assert.Equal(Common.NoDate(), date);
            Assert.Equal("Date Format Wrong", settings.ErrorMessage);

            // With the input pattern set to MM-dd-yyyy, slashes are still accepted, and the
            // success clears the error left by the failure above.
            settings.DateInput = "MM-dd-yyyy";
            Assert.True(settings.DateFromString("07/08/2023", out date));
            Assert.Equal(new DateTime(2023, 7, 8), date);
            Assert.Equal(string.Empty, settings.ErrorMessage);
        }

        [Fact]
        public void ConvertDateTimeDropsTimeAndTakesEmptyText()
        {
            AppSettings settings = new AppSettings();
            DateTime date;
            // Empty text counts as success and gives NoDate rather than an error.
            Assert.True(settings.ConvertDateTime(string.Empty, out date));
            Assert.Equal(Common.NoDate(), date);
            Assert.True(settings.ConvertDateTime("1/2/2020 13:45", out date));
            Assert.Equal(new DateTime(2020, 1, 2), date);
            // 13/45 is no valid month and day in either order, so the conversion fails.
            Assert.False(settings.ConvertDateTime("13/45/2020", out date));
            Assert.Equal("Date Format Wrong", settings.ErrorMessage);
        }

        [Fact]
        public void FormatPriceAndUnformatPriceRoundTrip()
        {
            AppSettings settings = new AppSettings();
            // Default settings give a dollar sign, a thousands separator and two decimals; passing
            // true turns zero into empty text.
            Assert.Equal("$1,234.50", settings.FormatPrice(1234.5M));
            Assert.Equal(1234.50M, settings.UnformatPrice(settings.FormatPrice(1234.5M)));
            Assert.Equal("$0.00", settings.FormatPrice(0M));
            Assert.Equal(string.Empty, settings.FormatPrice(0M, true));
        }

        [Fact]
        public void PriceStringAndPriceValueCurrencySentinelsAndRounding()
        {
            // The second argument is the number of decimals. In "~ kr" the tilde marks where the
            // number goes, while "$" is put in front, so 12 with no decimals gives "$12".
            Assert.Equal("1,234.5 kr", Common.PriceString(1234.5M, 1, "~ kr", 1M));
            Assert.Equal(1234.5M, Common.PriceValue("1,234.5 kr", 1, "~ kr", 1M));
            Assert.Equal("$12", Common.PriceString(12M, 0, "$", 1M));
            // Empty text gives 0. Text that is only the symbol, text that is not a number, and a
            // negative all give -1, while a value too large gives -2.
            Assert.Equal(0M, Common.PriceValue(string.Empty, 2, "$", 1M));
            Assert.Equal(-1M, Common.PriceValue("$", 2, "$", 1M));
            Assert.Equal(-1M, Common.PriceValue("abc", 2, "$", 1M));
            Assert.Equal(-1M, Common.PriceValue("-5", 2, "$", 1M));
            Assert.Equal(-2M, Common.PriceValue("$100,000,000,000", 2, "$", 1M));
            // Ties round to the even digit: 1.005 gives 1.00 and 1.015 gives 1.02.
            Assert.Equal(1.00M, Common.PriceValue("1.005", 2, "$", 1M));
            Assert.Equal(1.02M, Common.PriceValue("1.015", 2, "$", 1M));
        }

        [Fact]
        public void StringToHelpersTakeBlankAndRefuseBadOrNegative()
        {
            // Blank or empty text converts to zero for prices and longs, and spaces around "yes"
            // are trimmed.
            Assert.Equal(0M, Common.StringToPrice("  ", "Price"));
            Assert.Equal(2.5M, Common.StringToPrice("2.5", "Price"));
            Assert.Equal(-2.5, Common.StringToDouble("-2.5", "Ratio"));
            Assert.Equal((short)12, Common.StringToShort("12", "Count"));
            Assert.Equal(0L, Common.StringToLong(string.Empty, "Big"));
            Assert.True(Common.StringToBool(" yes ", "Flag"));
            Assert.False(Common.StringToBool("N", "Flag"));
            // Failures throw a plain Exception, whose message names the field here. A negative
            // price, a non-number, 70000 beyond the short range, a negative long and "maybe" as a
            // boolean all throw.
            Assert.Contains("Price", Assert.Throws<Exception>(() => Common.StringToPrice("-1", "Price")).Message);
            Assert.Throws<Exception>(() => Common.StringToDouble("x", "Ratio"));
            Assert.Throws<Exception>(() => Common.StringToShort("70000", "Count"));
            Assert.Throws<Exception>(() => Common.StringToLong("-3", "Big"));
            Assert.Throws<Exception>(() => Common.StringToBool("maybe", "Flag"));
        }

        [Fact]
        public void ValidEMailTakesNetAndCapitalLetters()
        {
            // A .net address and upper-case letters pass, while a domain with no dot fails.
            Assert.True(Common.ValidEMail("anne@example.net"));
            Assert.True(Common.ValidEMail("Anne@Example.COM"));
            Assert.False(Common.ValidEMail("anne@example"));
        }

        [Fact]
        public void CopiedSettingsKeepAFontOfTheirOwn()
        {
            AppSettings source = new AppSettings();
            AppSettings target = new AppSettings();
            // Copy must give the target its own font: after the source's font is replaced, drawing
            // with target.TVFont must still work and its size stays at 8.
            source.Copy(ref target);
            source.TVFont = new Font(FontFamily.GenericSansSerif, 12f);
            using (Bitmap image = new Bitmap(40, 20))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.DrawString("x", target.TVFont, Brushes.Black, 0, 0);
            }
            Assert.Equal(8f, target.TVFont.Size);
        }

        [Fact]
        public void IncSequenceKeepsWidthAndCarries()
        {
            // The result keeps the input's width, padding with zeros, and gains a digit only when
            // every digit carries: "0099" gives "0100", "999" gives "1000" and empty stays empty.
            Assert.Equal("0100", Common.IncSequence("0099"));
            Assert.Equal("001", Common.IncSequence("000"));
            Assert.Equal("1000", Common.IncSequence("999"));
            Assert.Equal(string.Empty, Common.IncSequence(string.Empty));
        }

        [Fact]
        public void SafeFileHelpersWorkOnRealFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "safe-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a.txt"), b = Path.Combine(dir, "b.txt"), c = Path.Combine(dir, "c.txt");
            File.WriteAllText(a, "one");
            File.WriteAllText(b, "two");

            // With overwrite false, an existing target is refused and left untouched; with true it
            // is replaced; a missing source returns false.
            Assert.False(Common.SafeCopy(a, b, false));
            Assert.Equal("two", File.ReadAllText(b));
            Assert.True(Common.SafeCopy(a, b, true));
            Assert.Equal("one", File.ReadAllText(b));
            Assert.False(Common.SafeCopy(c, b, true));

            File.WriteAllText(c, "three");
            // SafeMove replaces the existing target and removes the source; moving a source that
            // is gone returns false.
            Assert.True(Common.SafeMove(c, a));
            Assert.False(File.Exists(c));
            Assert.Equal("three", File.ReadAllText(a));
            Assert.False(Common.SafeMove(c, a));

            // SafeDelete returns true when no file remains, including a file already deleted and
            // an empty path.
            Assert.True(Common.SafeDelete(a));
            Assert.False(File.Exists(a));
            Assert.True(Common.SafeDelete(a));
            Assert.True(Common.SafeDelete(string.Empty));
        }
    }
}
