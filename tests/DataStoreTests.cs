/*
 * Round-trips DataStore files. One store, made with encryption on, writes each value kind; a
 * second store on the same path, made with the same key strings and encrypt false, opens the file
 * and reads the values back in the order written. Other facts patch the header to test the version
 * check, read the effective date set with SetDate, and check that encrypted strings are known only
 * under their own key.
 */
using System;
using System.Drawing;
using System.IO;
using BririLor;
using Xunit;

namespace SnapView.Tests
{
    public class DataStoreTests
    {
        private static DataStore NewStore(string path, bool encrypt)
        {
            DataStore ds = new DataStore(path, DataStore.StorageType.Configuration);
            // Writer and reader share the key and vector strings; only the encrypt flag differs
            // between them.
            ds.SetVec("key one", "vector one", encrypt);
            return ds;
        }

        [Fact]
        public void EachValueKindReadsBackAfterClose()
        {
            string path = Snapshots.NewPath();
            DateTime when = new DateTime(2023, 11, 2, 8, 9, 10, DateTimeKind.Utc);
            DataStore ds = NewStore(path, true);
            // ErrorMessage is passed as the assertion text, so a failed Create or Open shows its
            // reason.
            Assert.True(ds.Create(true), ds.ErrorMessage);
            ds.WriteInteger(-123456);
            ds.WriteShort(-12);
            ds.WriteByte(250);
            ds.WriteBool(true);
            ds.WriteLong(1L << 40);
            ds.WriteDouble(2.5);
            ds.WriteDecimal(1234.5678M);
            ds.WriteDateTime(when);
            // The no-date marker from Common.NoDate is written too and must read back equal.
            ds.WriteDateTime(Common.NoDate());
            ds.WritePString("plain \u00e9");
            ds.WriteUString("utf \u20ac");
            ds.WriteEString("secret \u20ac");
            // An empty encrypted string must also come back as empty text.
            ds.WriteEString(string.Empty);
            ds.WriteColor(Color.Red);
            ds.WriteColor(Color.FromArgb(10, 20, 30));
            using (Font font = new Font(FontFamily.GenericSansSerif, 9.5f, FontStyle.Bold | FontStyle.Italic))
            {
                ds.WriteFont(font);
            }
            ds.Close();

            ds = NewStore(path, false);
            Assert.True(ds.Open(), ds.ErrorMessage);
            Assert.Equal(-123456, ds.ReadInteger());
            Assert.Equal(-12, ds.ReadShort());
            Assert.Equal(250, ds.ReadByte());
            Assert.True(ds.ReadBool());
            Assert.Equal(1L << 40, ds.ReadLong());
            Assert.Equal(2.5, ds.ReadDouble());
            Assert.Equal(1234.5678M, ds.ReadDecimal());
            DateTime read = ds.ReadDateTime();
            Assert.Equal(when, read);
            // Kind is checked on its own because DateTime equality ignores Kind.
            Assert.Equal(DateTimeKind.Utc, read.Kind);
            Assert.Equal(Common.NoDate(), ds.ReadDateTime());
            Assert.Equal("plain \u00e9", ds.ReadPString());
            Assert.Equal("utf \u20ac", ds.ReadUString());
            Assert.Equal("secret \u20ac", ds.ReadEString());
            Assert.Equal(string.Empty, ds.ReadEString());
            Assert.Equal(Color.Red, ds.ReadColor());
            Color rgb = ds.ReadColor();
            // Only the channels are compared, since Color equality also compares how the colour
            // was made, not just its values.
            Assert.Equal(new[] { 10, 20, 30 }, new int[] { rgb.R, rgb.G, rgb.B });
            using (Font font = ds.ReadFont())
            {
                // A size of 9.5 points together with bold and italic shows that both size and
                // style survive the font round trip.
                Assert.Equal(9.5f, font.SizeInPoints);
                Assert.True(font.Bold && font.Italic);
            }
            ds.Close();
        }

        [Fact]
        public void OpenRefusesAVersionNewerThanTheClass()
        {
            string path = Snapshots.NewPath();
            DataStore ds = NewStore(path, true);
            ds.Create(true);
            ds.WriteInteger(1);
            ds.Close();
            byte[] bytes = File.ReadAllBytes(path);
            // Overwrites the four bytes at offset 9 with the class's version plus one, so the file
            // claims to be newer than the reader.
            BitConverter.GetBytes(DataStore.GetVersion(DataStore.StorageType.Configuration) + 1).CopyTo(bytes, 9);
            File.WriteAllBytes(path, bytes);

            ds = NewStore(path, false);
            Assert.False(ds.Open());
            Assert.Contains("Data store version mismatch", ds.ErrorMessage);
            // A refused open must leave the store closed.
            Assert.False(ds.Opened);
        }

        [Fact]
        public void EffectiveDateAndRewindReadTheHeader()
        {
            string path = Snapshots.NewPath();
            DataStore ds = NewStore(path, true);
            ds.Create(true);
            ds.WriteInteger(4242);
            // SetDate is called between two values, yet the reader expects the date right after
            // Open, before any value is read.
            ds.SetDate(new DateTime(2020, 5, 6, 7, 8, 0));
            ds.WriteInteger(99);
            ds.Close();

            ds = NewStore(path, false);
            Assert.True(ds.Open(), ds.ErrorMessage);
            // EffectiveDate drops the time part, while EffectiveDateTime keeps 7:08.
            Assert.Equal(new DateTime(2020, 5, 6), ds.EffectiveDate);
            Assert.Equal(4242, ds.ReadInteger());
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 0), ds.EffectiveDateTime);
            Assert.Equal(99, ds.ReadInteger());
            // Rewind goes back to the first value, 4242, and not to the start of the header.
            ds.Rewind();
            Assert.Equal(4242, ds.ReadInteger());
            ds.Close();
        }

        [Fact]
        public void EncryptedStringsAreKnownOnlyUnderTheirKey()
        {
            // The three-argument constructor takes key, vector and encrypt flag directly; a string
            // sealed by one instance must open in another made with the same strings.
            string sealedText = new DataStore("key one", "vector one", true).NS2ES("hello");
            DataStore same = new DataStore("key one", "vector one", false);
            Assert.Equal("hello", same.ES2NS(sealedText));
            Assert.True(same.IsESV(sealedText));
            Assert.False(same.IsESV("hello"));
            // Changing only the key must make IsESV say false for the sealed text.
            Assert.False(new DataStore("key two", "vector one", false).IsESV(sealedText));
            // An empty vector must make the constructor throw, since Cipher.Use refuses an empty
            // key or vector.
            Assert.Throws<Exception>(() => new DataStore("key one", string.Empty, false));
        }
    }
}
