/*
 * Keeps settings either under a Windows registry key or in an INI-style text file, and the Hive
 * value decides which. In registry mode, CreateKey (writable) or OpenKey(true) (read-only) stores
 * an open key in a field, and the registry SetValue, ReadValue, GetValue and HasValue calls read
 * or write through that key. In file mode (Hive set to None), LoadFile parses the file into an
 * ordered list of entries, the section/key getters and setters edit that list, and SaveFile writes
 * the list back in order. Each mode's setters return at once in the other mode. The section/key
 * getters and Remove search the list without checking the mode.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BririLor;

namespace AppConfig
{
    class ConfigStore
    {

        /// <summary>
        /// Ordered mirror of the file's lines: blank and comment lines, plus key=value lines tagged
        /// with their section. Section headers are not stored, because SaveFile rebuilds them from
        /// the order of the key entries.
        /// </summary>
        private System.Collections.Generic.List<ConfigEntry> entries;
        private System.String name;
        /// <summary>
        /// File path in file mode, or the subkey path below the chosen root key in registry mode.
        /// </summary>
        private System.String location;
        /// <summary>
        /// Null until CreateKey or OpenKey(true) succeeds. Each of those, and Reset, closes the key
        /// it replaces. The registry read and write methods use this key without a null check, so
        /// one of them must run first.
        /// </summary>
        private Microsoft.Win32.RegistryKey registryKey;
        /// <summary>
        /// None selects file mode. Every other value names the registry root that CreateKey and
        /// OpenKey open Location under.
        /// </summary>
        private RegistryHive hive;

        /// <summary>
        /// The first five values match the root keys on Microsoft.Win32.Registry, and None stands
        /// for no registry at all.
        /// </summary>
        public enum RegistryHive
          {
              ClassesRoot,
              CurrentUser,
              LocalMachine,
              Users,
              CurrentConfig,
              None
          }

        /// <summary>
        /// Starts in registry mode under CurrentUser with nothing opened or read, so file mode
        /// needs Hive set to None before LoadFile.
        /// </summary>
        public ConfigStore(System.String name, System.String location)
        {
            this.entries = new List<ConfigEntry>();
            this.hive = RegistryHive.CurrentUser;
            this.registryKey = null;
            this.name = name;
            this.location = location;
        }

        public RegistryHive Hive
        {
            get { return this.hive; }
            set { this.hive = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        public void DeleteKey(System.String subKey)
        {
            // Removes subKey and everything under it, relative to the open key. That key must be
            // writable, which CreateKey provides and OpenKey's read-only key does not.
            this.registryKey.DeleteSubKeyTree(subKey);
        }

        /// <summary>
        /// Matches section and key ignoring case. Comment entries of that section stay, and if no
        /// key entry of the section is left, SaveFile writes no header for it.
        /// </summary>
        public void Remove(string section, string key)
        {
            for (int i = 0; i < this.entries.Count; i++)
            {
                ConfigEntry entry = this.entries[i];
                if ((String.Compare(entry.Key, key, StringComparison.OrdinalIgnoreCase) == 0) &&
                            (System.String.Compare(entry.Section, section, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    this.entries.RemoveAt(i);
                    // Only the first match goes, and stopping here also avoids the index shift
                    // that RemoveAt causes.
                    break;
                }
            }
        }
        /// <summary>
        /// Opens Location with write access, creating it if absent, which is what the registry
        /// SetValue overloads and DeleteKey need. With None it returns and leaves any open key as
        /// it is. Exceptions from CreateSubKey, such as denied access, reach the caller.
        /// </summary>
        public void CreateKey()
        {
            if (this.hive == RegistryHive.None) { return; }
            if (this.registryKey != null)
            {
                this.registryKey.Close();
                this.registryKey = null;
            }
            switch (this.hive)
            {
                case RegistryHive.ClassesRoot:
                    this.registryKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(this.location);
                    break;
                case RegistryHive.CurrentUser:
                    this.registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(this.location);
                    break;
                case RegistryHive.LocalMachine:
                    this.registryKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(this.location);
                    break;
                case RegistryHive.Users:
                    this.registryKey = Microsoft.Win32.Registry.Users.CreateSubKey(this.location);
                    break;
                case RegistryHive.CurrentConfig:
                    this.registryKey = Microsoft.Win32.Registry.CurrentConfig.CreateSubKey(this.location);
                    break;
            }
            return;
        }

        /// <summary>
        /// Opens Location read-only and returns false when the mode is None or the subkey does not
        /// exist. With keepOpen false it only tests that the key exists and closes it again, which
        /// leaves the field null, so reads afterward need keepOpen true.
        /// </summary>
        public bool OpenKey(bool keepOpen)
        {
            if (this.hive == RegistryHive.None)
            {
                return false;
            }

            if (this.registryKey != null)
            {
                this.registryKey.Close();
                this.registryKey = null;
            }

            switch (this.hive)
            {
                case RegistryHive.ClassesRoot:
                    this.registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(this.location);
                    break;
                case RegistryHive.CurrentUser:
                    this.registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.location);
                    break;
                case RegistryHive.LocalMachine:
                    this.registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(this.location);
                    break;
                case RegistryHive.Users:
                    this.registryKey = Microsoft.Win32.Registry.Users.OpenSubKey(this.location);
                    break;
                case RegistryHive.CurrentConfig:
                    this.registryKey = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(this.location);
                    break;
            }

            // OpenSubKey returns null for a missing subkey, so a false result leaves no key open.
            if (this.registryKey == null)
            {
                return false;
            }

            if (keepOpen == false)
            {
                this.registryKey.Close();
                this.registryKey = null;
            }

            return true;
        }
        /// <summary>
        /// In file mode this empties the list. In registry mode it only closes the key and leaves
        /// the list as it is.
        /// </summary>
        public void Reset()
        {
            if (this.hive == RegistryHive.None)
            {
                this.entries.Clear();
                return;
            }
            if (this.registryKey != null)
            {
                this.registryKey.Close();
                this.registryKey = null;
            }
        }

        /// <summary>
        /// Returns false in registry mode without touching the list. In file mode it returns false
        /// only when reading or parsing throws, and in that case the list ends up empty.
        /// </summary>
        public bool LoadFile()
        {
            if (this.hive != RegistryHive.None)
            {
                return false;
            }
            this.entries.Clear();
            // A missing file counts as success with an empty list, so a first run can go on and
            // save.
            if (!System.IO.File.Exists(this.location))
            {
                return true;
            }
            System.IO.StreamReader reader = null;
            bool success = true;
            string section = string.Empty;
            string line;
            int index;
            int item = 0;

            try
            {
                // Code page 1252 matches SaveFile, so the bytes of each line survive a load and
                // save.
                reader = new System.IO.StreamReader(this.location, System.Text.Encoding.GetEncoding(1252));
                while (0 <= reader.Peek())
                {
                    // Trimming drops indentation, so " ; note" is seen as a comment and "  key =
                    // v" as a key line.
                    line = reader.ReadLine().Trim();
                    if (line.Length == 0)
                    {
                        // A blank line becomes a comment entry with empty text, so SaveFile writes
                        // a blank line in the same place.
                        this.entries.Add(new ConfigEntry());
                        ConfigEntry entry = this.entries[item];
                        entry.IsComment = true;
                        entry.Value = string.Empty;
                        entry.Key = string.Empty;
                        entry.Section = section;
                        this.entries[item] = entry; item++;
                    }
                    else if ((';' == line[0]) || ('/' == line[0]))
                    {
                        // A line starting with ';' or '/' is kept word for word as the Value of a
                        // comment entry.
                        this.entries.Add(new ConfigEntry());
                        ConfigEntry entry = this.entries[item];
                        entry.IsComment = true;
                        entry.Value = line;
                        entry.Key = string.Empty;
                        entry.Section = section;
                        this.entries[item] = entry; item++;
                    }
                    else if ('[' == line[0])
                    {
                        // Cuts off the first and last characters whatever they are, so "[ Main ]"
                        // gives "Main" and "[Main" gives "Mai". A lone "[" gives a negative
                        // length, which throws and fails the whole load.
                        section = line.Substring(1, line.Length - 2).Trim();
                    }
                    else
                    {
                        // The placeholder is added first and then filled. item always equals the
                        // list count, so it is the new entry's index.
                        this.entries.Add(new ConfigEntry());
                        ConfigEntry entry = this.entries[item];
                        entry.Section = section;
                        entry.IsComment = false;
                        index = 0;
                        // Only the first '=' splits the line, so "a=b=c" gives key "a" and value
                        // "b=c".
                        while ((index < line.Length) && ('=' != line[index]))
                        {
                            index++;
                        }
                        if (index != line.Length)
                        {
                            entry.Key = line.Substring(0, index).Trim();
                            entry.Value = line.Substring(index + 1).Trim();
                            this.entries[item] = entry; item++;
                        }
                        else
                        {
                            // A line with no '=' is dropped by taking its placeholder back out,
                            // and item does not advance.
                            this.entries.RemoveAt(this.entries.Count - 1);
                        }
                    }
                }
            }
            catch
            {
                // Any failure leaves no partial list behind.
                success = false;
                this.entries.Clear();
            }
            if (reader != null)
            {
                reader.Close();
                reader.Dispose();
                reader = null;
            }
            return success;
        }

        public bool SaveFile()
        {
            if (this.hive != RegistryHive.None)
            {
                return false;
            }
            System.IO.StreamWriter writer = null;
            bool success = true;

            // Starting from "" means key entries with an empty section, the ones read before any
            // header, are written with no header above them.
            string lastSection = "";

            try
            {
                // When SafeDelete returns false, the exception thrown here is caught below, and
                // the method returns false before any writer is opened.
                if (false == BririLor.Common.SafeDelete(this.location))
                {
                    throw (new System.Exception(Labels.Failed_Saving_File));
                }

                // append is false, so the file is written from scratch, using the same code page
                // LoadFile reads.
                writer = new System.IO.StreamWriter(this.location, false, System.Text.Encoding.GetEncoding(1252));

                ConfigEntry entry;
                for (int i = 0; i < this.entries.Count; i++)
                {
                    entry = this.entries[i];
                    if (entry.IsComment)
                    {
                        writer.WriteLine(entry.Value);
                    }
                    else
                    {
                        // A header is written only when a key entry's section differs,
                        // case-sensitively, from the previous key entry's section, and never
                        // before comment entries. For example, the list [blank (A), A.k=v] is
                        // written as a blank line, then "[A]", then "k=v".
                        if (!entry.Section.Equals(lastSection))
                        {
                            writer.WriteLine("[" + entry.Section + "]");
                            lastSection = entry.Section;
                        }
                        writer.WriteLine(string.Format("{0}={1}", entry.Key, entry.Value));
                    }
                }
            }
            catch
            {
                // Once the writer is open, a failure leaves a file holding only the lines written
                // before it. Close below still flushes those lines.
                success = false;
            }

            if (writer != null)
            {
                writer.Close();
                writer.Dispose();
                writer = null;
            }
            return success;
        }

        /// <summary>
        /// Writes a REG_SZ value into the open key, which must be the writable one from CreateKey.
        /// </summary>
        public void SetValue(string valueName, string value)
        {
            if (this.hive == RegistryHive.None)
            {
                return;
            }
            this.registryKey.SetValue(valueName, value, Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// Updates the first case-insensitive match. Otherwise it adds the key so that key entries
        /// of one section stay next to each other, which SaveFile needs in order to write one
        /// header per section.
        /// </summary>
        public void SetValue(string section, string key, string value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            bool sectionFound = false;
            bool keyFound = false;
            ConfigEntry entry;

            int index;
            // Index of the section's first entry of any kind, used when the section has no key
            // entries.
            int first = -1;

            for (index = 0; index < this.entries.Count; index++)
            {
                entry = this.entries[index];
                if (String.Compare(entry.Section, section, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    sectionFound = true;
                    if (first < 0)
                    {
                        first = index;
                    }
                    if (String.Compare(entry.Key, key, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        keyFound = true;
                        entry.Value = value;
                        this.entries[index] = entry;
                        break;
                    }
                }
            }

            // keyFound implies sectionFound, so this branch runs exactly when the section is new.
            if (!(sectionFound) && !(keyFound))
            {
                index = this.entries.Count;
                // A new section gets a blank separator line before it, except when the list is
                // empty.
                if (this.entries.Count > 0)
                {
                    this.entries.Add(new ConfigEntry());
                    entry = this.entries[index];
                    entry.Section = section; // to make this the section
                    entry.IsComment = true; // to make this a comment
                    entry.Value = string.Empty;
                    this.entries[index] = entry;
                    index++;
                }
                this.entries.Add(new ConfigEntry());
                entry = this.entries[index];
                entry.IsComment = false; // to make this a key=value
                entry.Section = section;
                entry.Key = key;
                entry.Value = value;
                this.entries[index] = entry;
            }
            else if (!(keyFound))
            {
                // Scans back for the section's last key entry, so the new key goes right after it.
                // For example, [A.x, blank(A), B.y] plus A.z gives [A.x, A.z, blank, B.y].
                for (index = this.entries.Count - 1;
                    index >= 0;
                    index--)
                {
                    entry = this.entries[index];
                    if ((String.Compare(entry.Section, section, StringComparison.OrdinalIgnoreCase) == 0) && (!entry.IsComment))
                    {
                        if(index == (this.entries.Count - 1))
                        {
                            this.entries.Add(new ConfigEntry());
                            index++;
                            entry = this.entries[index];
                            entry.IsComment = false;
                            entry.Section = section;
                            entry.Key = key;
                            entry.Value = value;
                            this.entries[index] = entry;
                        }
                        else
                        {
                            index++;
                            this.entries.Insert(index, new ConfigEntry());
                            entry = this.entries[index];
                            entry.IsComment = false;
                            entry.Section = section;
                            entry.Key = key;
                            entry.Value = value;
                            this.entries[index] = entry;
                        }
                        break;
                    }
                }
                // index reaches -1 only when the loop finishes without finding a key entry.
                if (index < 0)
                {
                    // The section holds only comments or blank lines, so the key goes in front of
                    // them, right under the header that SaveFile writes for it.
                    entry = new ConfigEntry();
                    entry.IsComment = false;
                    entry.Section = section;
                    entry.Key = key;
                    entry.Value = value;
                    this.entries.Insert(first, entry);
                }
            }
        }
        /// <summary>
        /// Both writes use the same name, so the string "True" or "False" replaces the DWORD. The
        /// string kind is what ReadValue(string, bool) casts back.
        /// </summary>
        public void SetValue(string valueName, bool value)
        {
            if (this.hive == RegistryHive.None)
            {
                return;
            }

            this.registryKey.SetValue(valueName, value, Microsoft.Win32.RegistryValueKind.DWord);

            string text = "False";
            if (true == value)
            {
                text = "True";
            }
            
            this.registryKey.SetValue(valueName, text, Microsoft.Win32.RegistryValueKind.String);
        }
        /// <summary>
        /// Stored as a DWORD, which ReadValue(string, int) unboxes back to an int.
        /// </summary>
        public void SetValue(System.String valueName, System.Int32 value)
        {
            if (this.hive == RegistryHive.None)
            {
                return;
            }
            this.registryKey.SetValue(valueName, value, Microsoft.Win32.RegistryValueKind.DWord);
        }

        /// <summary>
        /// The typed file-mode overloads below turn the value into text and pass it to
        /// SetValue(section, key, string). They use ToString under the current culture, which the
        /// matching Parse calls in the getters also use.
        /// </summary>
        public void SetValue(string section, string key, int value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            SetValue(section, key, value.ToString());
        }

        public void SetValue(string section, string key, long value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            SetValue(section, key, value.ToString());
        }

        public void SetValue(string section, string key, bool value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            SetValue(section, key, value.ToString());
        }

        public void SetValue(string section, string key, double value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            SetValue(section, key, value.ToString());
        }

        /// <summary>
        /// Milliseconds are kept and anything finer is lost. Kind is not in the format, so
        /// GetDateTime returns Unspecified.
        /// </summary>
        public void SetValue(string section, string key, System.DateTime value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            SetValue(section, key, value.ToString("yyyy-MM-dd HH:mm:ss.FFF"));
        }

        public void SetValue(string section, string key, short value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            SetValue(section, key, value.ToString());
        }

        public void SetValue(string section, string key, byte value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            SetValue(section, key, value.ToString());
        }

        /// <summary>
        /// Known colors are saved by name and all others as "RGB:r,g,b", and GetColor reads both
        /// forms.
        /// </summary>
        public void SetValue(string section, string key, System.Drawing.Color value)
        {
            if (this.hive != RegistryHive.None)
            {
                return;
            }
            if (true == value.IsKnownColor)
            {
                // ":"+name
                SetValue(section, key, ":" + value.Name);
            }
            else
            {
                // Alpha is not written, so a color made with alpha 128 reads back fully opaque.
                int r = value.R;
                int g = value.G;
                int b = value.B;
                SetValue(section, key, string.Format("RGB:{0},{1},{2}", r, g, b));
            }
        }

        /// <summary>
        /// Stored as text formatted under the current culture, and ReadValue(string, double)
        /// converts it back.
        /// </summary>
        public void SetValue(string valueName, double value)
        {
            if (this.hive == RegistryHive.None)
            {
                return;
            }
            this.registryKey.SetValue(valueName, Convert.ToString(value), Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// Returns the raw text of the first matching entry. The defaultValue is used only when no
        /// entry matches.
        /// </summary>
        public string GetValue(string section, string key, string defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            ConfigEntry entry = this.entries[index];
            return entry.Value;
        }

        /// <summary>
        /// The default covers only a missing key. Text other than "true" or "false" in any letter
        /// case makes bool.Parse throw.
        /// </summary>
        public bool GetBool(string section, string key, bool defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            ConfigEntry entry = this.entries[index];
            return bool.Parse(entry.Value);
        }

        public double GetDouble(string section, string key, double defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            return Double.Parse(this.entries[index].Value);
        }

        /// <summary>
        /// The GetInt overloads differ only in the type of defaultValue, and the compiler picks one
        /// from it. For example, a long argument selects the long version.
        /// </summary>
        public int GetInt(string section, string key, int defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            ConfigEntry entry = this.entries[index];
            return int.Parse(entry.Value);
        }

        public long GetInt(string section, string key, long defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            ConfigEntry entry = this.entries[index];
            return long.Parse(entry.Value);
        }

        public short GetInt(string section, string key, short defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            return short.Parse(this.entries[index].Value);
        }

        /// <summary>
        /// Text above 255 or below 0 makes byte.Parse throw an OverflowException.
        /// </summary>
        public byte GetInt(string section, string key, byte defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            ConfigEntry entry = this.entries[index];
            return byte.Parse(entry.Value);
        }

        /// <summary>
        /// Unlike the other getters, text that does not match the saved format gives the default
        /// here rather than an exception.
        /// </summary>
        public System.DateTime GetDateTime(string section, string key, System.DateTime defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            ConfigEntry entry = this.entries[index];
            DateTime result;
            if( false == System.DateTime.TryParseExact(
                entry.Value,
                "yyyy-MM-dd HH:mm:ss.FFF", null, System.Globalization.DateTimeStyles.None, out result))
            {
                return defaultValue;
            }
            return result;
        }

        /// <summary>
        /// ":Name" goes through Color.FromName, and "RGB:r,g,b" is split on commas. Fewer than
        /// three parts, or parts that are not numbers, throw. Any other text returns the default.
        /// </summary>
        public System.Drawing.Color GetColor(string section, string key, System.Drawing.Color defaultValue)
        {
            int index = this.FindEntry(section, key);
            if (index < 0)
            {
                return defaultValue;
            }
            ConfigEntry entry = this.entries[index];
            if (entry.Value.StartsWith(":", StringComparison.Ordinal))
            {
                return System.Drawing.Color.FromName(entry.Value.Substring(1));
            }

            if (entry.Value.StartsWith("RGB:", StringComparison.Ordinal))
            {
                string[] parts = entry.Value.Substring(4).Split(new char[] { ',' });
                return System.Drawing.Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns an empty string when the value is absent.
        /// </summary>
        public string GetValue(string valueName)
        {
            if (this.hive == RegistryHive.None)
            {
                return string.Empty;
            }
            return this.GetValue(valueName, string.Empty);
        }

        /// <summary>
        /// Expects a REG_SZ value. A value of another kind makes the string cast throw.
        /// </summary>
        public string GetValue(string valueName, string defaultValue)
        {
            if (this.hive == RegistryHive.None)
            {
                return defaultValue;
            }
            return (null == this.registryKey.GetValue(valueName)) ? defaultValue : (string)this.registryKey.GetValue(valueName);
        }
        /// <summary>
        /// Expects a DWORD, such as SetValue(string, int) writes, and returns 0 when the value is
        /// absent.
        /// </summary>
        public int ReadValue(string valueName)
        {
            if (this.hive == RegistryHive.None)
            {
                return 0;
            }
            return this.ReadValue(valueName, 0);
        }

        public int ReadValue(string valueName, int defaultValue)
        {
            if (this.hive == RegistryHive.None)
            {
                return defaultValue;
            }
            return (null == this.registryKey.GetValue(valueName)) ? defaultValue : (int)this.registryKey.GetValue(valueName);
        }

        /// <summary>
        /// Returns false when the value is absent.
        /// </summary>
        public bool ReadValue2(string valueName)
        {
            if (this.hive == RegistryHive.None)
            {
                return false;
            }
            return this.ReadValue(valueName, false);
        }

        /// <summary>
        /// Upper-casing makes "true", "True" and "TRUE" all give true, and any other string gives
        /// false. The cast requires a string value, which SetValue(string, bool) leaves behind.
        /// </summary>
        public bool ReadValue(string valueName, bool defaultValue)
        {
            if (this.hive == RegistryHive.None)
            {
                return defaultValue;
            }
            return (null == this.registryKey.GetValue(valueName)) ? defaultValue : ((string)this.registryKey.GetValue(valueName)).ToUpperInvariant().Equals("TRUE");
        }

        /// <summary>
        /// Checks only that the value exists, whatever its kind. The key must already be open.
        /// </summary>
        public bool HasValue(string valueName)
        {
            if (this.hive == RegistryHive.None)
            {
                return false;
            }
            if (null == this.registryKey.GetValue(valueName))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns 0 when the value is absent.
        /// </summary>
        public double ReadValue3(string valueName)
        {
            if (this.hive == RegistryHive.None)
            {
                return 0.00;
            }
            return this.ReadValue(valueName, 0.00);
        }

        public double ReadValue(string valueName, double defaultValue)
        {
            if (this.hive == RegistryHive.None)
            {
                return defaultValue;
            }
            // SetValue(double) stores the value as text, so it is converted back, not cast.
            return (null == this.registryKey.GetValue(valueName)) ? defaultValue : Convert.ToDouble(this.registryKey.GetValue(valueName));
        }

        /// <summary>
        /// Linear scan that returns the first case-insensitive match, or -1. Comment entries read
        /// from the file have an empty Key, so a lookup with key "" can return a comment entry.
        /// </summary>
        private int FindEntry(System.String section, System.String key)
        {
            int index;
            ConfigEntry entry;

            for (index = 0; index < this.entries.Count; index++)
            {
                entry = this.entries[index];
                if (String.Compare(entry.Section, section, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (String.Compare(entry.Key, key, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return index;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A value type, so every edit copies an entry out of the list, changes the copy and writes
        /// it back at the same index. Changing the copy alone would leave the list unchanged.
        /// </summary>
        public struct ConfigEntry
        {
            /// <summary>
            /// True for both blank and comment lines. These have their text in Value, and LoadFile
            /// gives them an empty Key.
            /// </summary>
            public bool IsComment; // comment
            public System.String Section; // section
            public System.String Key; // key
            public System.String Value; // value or comment text
        }
    }
}
