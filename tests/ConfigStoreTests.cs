/*
 * Checks ConfigStore in two modes. With Hive set to None it reads and rewrites an INI-style text
 * file, and the file facts write the shared lines to a temporary file and compare typed getters,
 * defaults and the saved text line by line. The last fact instead writes values under a registry
 * key path, reads them back through a newly opened key and deletes the key.
 */
using System;
using System.Drawing;
using System.IO;
using AppConfig;
using Xunit;

namespace SnapView.Tests
{
    public class ConfigStoreTests
    {
        /// <summary>
        /// The lines cover a value before any section, comments, blank lines, a line with no '=', a
        /// value holding a second '=' and a section with only a comment, so each parsing case is
        /// hit.
        /// </summary>
        private static readonly string[] Ini =
        {
            "; settings", "name=Anne", "", "[Main]", "Count=42", "Big=9000000000", "Small=-7", "Tiny=200",
            "Flag=True", "Ratio=2.5", "When=2024-03-05 14:30:15.5", "Known=:Red", "Rgb=RGB:10,20,30",
            "no equals line", "; trailing comment", "", "[Other]", "a = b=c", "", "[Empty]", "; none yet"
        };

        private static ConfigStore FileStore(string path)
        {
            // Setting Hive to None is what makes these facts treat the path as a file; the
            // registry fact leaves the store as constructed.
            ConfigStore store = new ConfigStore(string.Empty, path);
            store.Hive = ConfigStore.RegistryHive.None;
            Assert.True(store.LoadFile());
            return store;
        }

        [Fact]
        public void IniFileTypedGettersAndDefaults()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, Ini);
            ConfigStore store = FileStore(path);

            // The empty section name reaches the lines above the first header.
            Assert.Equal("Anne", store.GetValue(string.Empty, "name", "none"));
            // Lower-case "main" and "count" still find Count=42 under [Main], so lookups are
            // expected to ignore case.
            Assert.Equal(42, store.GetInt("main", "count", 0));
            // 9000000000 is beyond the int range, so the long overload must read it whole; the
            // short and byte overloads take -7 and 200.
            Assert.Equal(9000000000L, store.GetInt("Main", "Big", 0L));
            Assert.Equal((short)-7, store.GetInt("Main", "Small", (short)0));
            Assert.Equal((byte)200, store.GetInt("Main", "Tiny", (byte)0));
            Assert.True(store.GetBool("Main", "Flag", false));
            Assert.Equal(2.5, store.GetDouble("Main", "Ratio", 0.0));
            // The fraction .5 in the text must come back as 500 milliseconds.
            Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 15, 500), store.GetDateTime("Main", "When", DateTime.MinValue));
            // A leading ':' marks a known colour name and "RGB:" marks an r,g,b triple.
            Assert.Equal(Color.Red, store.GetColor("Main", "Known", Color.Empty));
            Assert.Equal(Color.FromArgb(10, 20, 30), store.GetColor("Main", "Rgb", Color.Empty));
            // Only the first '=' splits the line, and spaces around key and value are dropped, so
            // "a = b=c" gives "b=c" and is saved as "a=b=c".
            Assert.Equal("b=c", store.GetValue("Other", "a", "none"));
            // A line with no '=' holds no key, so looking it up by its whole text gives the
            // default.
            Assert.Equal("none", store.GetValue("Main", "no equals line", "none"));

            // A missing value and a missing section both return the default passed in, whatever
            // its type.
            Assert.Equal("none", store.GetValue("Main", "Missing", "none"));
            Assert.Equal(5, store.GetInt("Missing", "Count", 5));
            Assert.True(store.GetBool("Main", "Missing", true));
            Assert.Equal(1.5, store.GetDouble("Main", "Missing", 1.5));
            Assert.Equal(Color.Blue, store.GetColor("Main", "Missing", Color.Blue));
        }

        [Fact]
        public void IniFileSetValueAndSaveKeepCommentsAndBlankLines()
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, Ini);
            ConfigStore store = FileStore(path);
            store.SetValue("Main", "Count", 43);
            store.SetValue("Main", "Added", "x");
            store.SetValue("Fresh", "Shade", Color.Green);
            store.SetValue("Empty", "First", "y");
            Assert.True(store.SaveFile());

            // Count changes in place; Added goes after the last value of [Main] and before its
            // trailing comment; First goes into [Empty] ahead of its comment; and the new [Fresh]
            // section is appended after a blank line, with Green written as ":Green".
            Assert.Equal(new[]
            {
                "; settings", "name=Anne", "", "[Main]", "Count=43", "Big=9000000000", "Small=-7", "Tiny=200",
                "Flag=True", "Ratio=2.5", "When=2024-03-05 14:30:15.5", "Known=:Red", "Rgb=RGB:10,20,30", "Added=x",
                "; trailing comment", "", "[Other]", "a=b=c", "", "[Empty]", "First=y", "; none yet",
                "", "[Fresh]", "Shade=:Green"
            }, File.ReadAllLines(path));
            // A second load from the saved file shows that the added lines parse back to the same
            // values.
            store = FileStore(path);
            Assert.Equal(43, store.GetInt("Main", "Count", 0));
            Assert.Equal("x", store.GetValue("Main", "Added", "none"));
            Assert.Equal(Color.Green, store.GetColor("Fresh", "Shade", Color.Empty));
            Assert.Equal("y", store.GetValue("Empty", "First", "none"));
        }

        [Fact]
        public void RegistryValuesReadBackAndKeysDelete()
        {
            string parent = @"Software\SnapViewTests";
            ConfigStore store = new ConfigStore(string.Empty, parent + @"\Values");
            store.CreateKey();
            store.SetValue("s", "text");
            store.SetValue("i", 42);
            store.SetValue("b", true);
            store.SetValue("d", 2.5);
            // The reads below go through a freshly opened key after Reset, so the values must come
            // back from the registry.
            store.Reset();

            Assert.True(store.OpenKey(true));
            Assert.Equal("text", store.GetValue("s", "none"));
            // ReadValue returns the default's type, so 42, true and 2.5 come back as int, bool and
            // double; a missing name gives the default 7.
            Assert.Equal(42, store.ReadValue("i", 0));
            Assert.True(store.ReadValue("b", false));
            Assert.Equal(2.5, store.ReadValue("d", 0.0));
            Assert.True(store.HasValue("s"));
            Assert.False(store.HasValue("missing"));
            Assert.Equal(7, store.ReadValue("missing", 7));
            store.Reset();

            // A second store on the parent path deletes the Values subkey, after which opening the
            // first path must fail.
            ConfigStore top = new ConfigStore(string.Empty, parent);
            top.CreateKey();
            top.DeleteKey("Values");
            top.Reset();
            Assert.False(store.OpenKey(false));
        }
    }
}
