using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Security.Cryptography;
using AppConfig;

namespace BririLor
{
    public class DataStore
    {
        /// <summary>
        /// This value indicates the storage type - used to assure that the correct
        /// data store is being used. Should be append only and never re-arranged.
        /// </summary>
        public enum StorageType
        {
            /// <summary>
            /// Each value is written as the 4-byte type field at offset 23 and compared on Open, so
            /// renumbering an entry makes existing files fail with a type mismatch.
            /// </summary>
            Generic = 0,
            DefaultGrades = 1,              // no longer used, but needs to be here for backward compatability.
            CustomFields = 2,               // no longer used, but needs to be here for backward compatability.
            StringList = 3,
            Configuration = 4,
            ImageList = 5,
            PowerSearch = 6,                 // no longer used, but needs to be here for backward compatability.
            FieldProfile = 7,
            ReportProfile = 8,
            TextData = 9,
            PrinterConfig = 10,
            SQL = 11,
            GradedBy = 12,
            ListCache = 13,
            PWL = 14,
            Dealers = 15,
            ComLocSettings = 16,
            GlobalCache = 17,               // no longer used, but needs to be here for backward compatability.
            Schema = 18,
            PatchFile = 19,
            ReportTempSettings = 20,
            FromToSettings = 21,            // no longer used, but needs to be here for backward compatability.
            ReportCache = 22,
            RapidMultiEntry = 23,
            LicKeys = 24,
            SnapShot = 25,
            GenSearchSettings = 26,
            FeatureKD = 27,
            Volumes = 28,
            Features = 29,
            VID_CID = 30,
            FieldFilter = 31,
            GradeSearchSettings = 32,
            GridFields = 33,
            PowerSearchSettings = 34,
            PriceSearchSettings = 35,
            QuickDup = 36,
            GlobalData = 37,
            CountrySelect = 38,
            GTReport = 39,					// Graded data type specific.
            GTFieldProfile = 40,
            GTFindProfile = 41,
            GridFieldsCust = 42,			// Stores user preferences for grid field column order and widths.
            CustomReportMenus = 43,
            QVDataCache = 44,
            ImportExport = 45,
            ToolButtons = 46,
            MenuKeys = 47,
            RMEProfile = 48,
            BackupControl = 49,
            FormSettings = 50,
            QuickHelp = 51,
            MasterUPM = 52,
            MasterUPC = 53,
            Blob = 54,
            Extender = 55,
            UpdateControl = 56,
            SearchCache = 57,
            TipsOfDay = 58,
            EzSetup = 59,
            HelpXRef = 60,
            ExpPSD1 = 61,
            ExpPSD2 = 62,
            MasterFields = 63,
            BuyersSellers = 64,
            Locations = 65,
            Denominations = 66,
            PmPrices = 67,
            CustomCopyFilter = 68,
            GradeGroups = 69,
            MetalURL = 70,
        };

        /// <summary>
        /// Header layout in bytes: 9-char ID with no length prefix (0-8), version int (9-12),
        /// effective date as a year short plus month, day, hour and minute bytes (13-18), CRC uint
        /// (19-22), storage type int (23-26). 9+4+6+4+4 = 27, where record data begins.
        /// </summary>
        public const int HEADER_SIZE = 27;
        private string sFile;                                           // name of the data store file
        private string sErr;                                            // error in plain text if something went wrong
        private bool bOpen;                                             // flag to indicate if the datastore is opened
        private FileStream fData;                                       // the file object
        private int iBufferSize;                                        // buffer size for reading/writing
        private const int BLOCK_SIZE = 65536;                           // 64k read block size for CRC
        private bool readOnly;                                          // flag to indicate if opened as read only
        private uint[] crcTable;                                        // table for computing CRC32                    
        private uint crc32;                                             // storage for computing CRC32 when reading/writing
        private const string WZFILE = "BRIRILOR2";                        // 9 chars to id a valid data store
        private int iVersion;                                           // the datastore class version number, must be >= vFile
        private bool bCrcUse;                                           // if TRUE, use CRC - generally only for read only files
        private StorageType sType;                                      // type of the storage
        private Cipher enc;                                             // encryption for strings
        private int nDate0, nDate1, nDate2, nDate3, nDate4;             // date fields
        private int iFileVersion;                                       // stored in the file
        private int iEffective;                                         // effective date stored in the file

        /// <summary>
        /// Create a DataStore object. Note that some operations will require an Open operation.
        /// </summary>
        /// <param name="fileName">The fully qualified filename of the data store file</param>
        /// <param name="type">The type of store this is</param>
        /// <param name="bufferSize">The buffer size for reading/writing to the file</param>
        public DataStore(string fileName, StorageType type, int bufferSize)
        {
            DataStoreConstruct(fileName, type, bufferSize);
        }

        

        /// <summary>
        /// Create a DataStore object (simpler form)
        /// </summary>
        /// <param name="fileName">The fully qualified file nam of the store file</param>
        /// <param name="type">The type of store this is</param>
        public DataStore(string fileName, StorageType type)
        {
            DataStoreConstruct(fileName, type, BLOCK_SIZE);
        }

        // this constructor is for using the encryption functions from a context (like a DataStore creation?)
        public DataStore(string eKey, string eVec, bool encrypt)
        {
            // No file name is given, so only the cipher methods such as ES2NS, NS2ES and IsESV are
            // usable until FileName is set and a file is opened.
            DataStoreConstruct(string.Empty, StorageType.Generic, BLOCK_SIZE);
            enc = new Cipher();
            enc.Initialize(eKey, eVec);
            if (!enc.Use(encrypt)) throw new Exception(enc.Error);
        }

        public void SetVec(string eKey, string eVec, bool encrypt)
        {
            // One cipher per object; Close clears it, after which SetVec may be called again.
            if (enc != null) throw new Exception("a key alreayd exists");
            enc = new Cipher();
            enc.Initialize(eKey, eVec);
            if (!enc.Use(encrypt)) throw new Exception(enc.Error);
        }

        /// <summary>
        /// The version number of the datastore - can be used for enhancements and to determine if a datastore can
        /// be opened.
        /// </summary>
        public int Version
        {
            // Before Open this is the class version for the type; Open replaces it with the
            // version stored in the file.
            get { return iVersion; }        // per class (file format)
        }

        public FileStream DataFile
        {
            get { return fData; }
        }

        /// <summary>
        /// The effective date field for the file.
        /// </summary>
        public DateTime EffectiveDate
        {
            get
            {
                if (!bOpen) throw new Exception("datafile is not opened");
                // Both getters reload the nDate fields that CompareBuild uses and restore the
                // position afterwards. This one drops the hour and minute.
                long lPos = fData.Position;
                fData.Position = iEffective;
                nDate0 = ReadShort();
                nDate1 = ReadByte();
                nDate2 = ReadByte();
                nDate3 = ReadByte();
                nDate4 = ReadByte();
                fData.Position = lPos;
                return new DateTime(nDate0, nDate1, nDate2, 0, 0, 0);
            }
        }

        public DateTime EffectiveDateTime
        {
            get
            {
                if (!bOpen) throw new Exception("datafile is not opened");
                long lPos = fData.Position;
                fData.Position = iEffective;
                nDate0 = ReadShort();
                nDate1 = ReadByte();
                nDate2 = ReadByte();
                nDate3 = ReadByte();
                nDate4 = ReadByte();
                fData.Position = lPos;
                return new DateTime(nDate0, nDate1, nDate2, nDate3, nDate4, 0);
            }
        }

        /// <summary>
        /// Gets/sets the flag that enables/disables CRC checking. Only set this AFTER opening the file.
        /// This is enabled typically only for RO files since otherwise we would be recomputing it after
        /// every write.
        /// </summary>
        public bool EnableCRC
        {
            get { return bCrcUse; }
            // Open and Create reset this flag, so a value set before them is lost.
            set { bCrcUse = value; }
        }

        /// <summary>
        /// returns any error as a string - useful when something goes wrong
        /// </summary>
        public string ErrorMessage
        {
            get { return sErr; }
        }

        /// <summary>
        /// gets/sets the position pointer. This will fail if the file is not Open. There are convenence operations
        /// to set append mode, rewind for dat files etc. <see cref="SetAppend"/> <see cref="Rewind"/>
        /// </summary>
        public int Position
        {
            get
            {
                if (!bOpen) throw new Exception("datafile is not opened");
                return (int)fData.Position;
            }
            set
            {
                if (!bOpen) throw new Exception("datafile is not opened");
                fData.Position = value;
            }
        }

        /// <summary>
        /// Returns the size of the file in bytes. This will fail if the file is not Open. 
        /// </summary>
        public int FileSize
        {
            get
            {
                if (!bOpen) throw new Exception("datafile is not opened");
                return (int)fData.Length;
            }
        }

        /// <summary>
        /// Returns the flag accessing if the file is opened or not.
        /// </summary>
        public bool Opened
        {
            get { return bOpen; }
        }

        /// <summary>
        /// returns if the file is opened as read only.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }            // true if opened with FileShare.Read
        }

        /// <summary>
        /// returns the fully qualified named of the file, can be used to rename it.
        /// Do not rename the file while the file is opened.
        /// </summary>
        public string FileName
        {
            get { return sFile; }               // of a particular file type
            set { sFile = value; }              // to rename a file.
        }

        private void DataStoreConstruct(string fileName, StorageType type, int bufferSize)
        {
            enc = null;
            crc32 = 0xFFFFFFFF;                                 // init the CRC computation value
            uint Polynomial = 0xEDB88320;
            crcTable = new uint[256];
            uint temp = 0;
            sType = type;
            iVersion = GetVersion(type);
            bCrcUse = false;                                    // only used to verify certain files
            // Entry i is the CRC-32 of the single byte i under polynomial 0xEDB88320.
            for (uint i = 0; i < 256; i++)
            {
                temp = (uint)i;
                for (int j = 8; j > 0; j--)
                {
                    if ((temp & 1) == 1)
                        temp = (uint)((temp >> 1) ^ Polynomial);
                    else
                        temp >>= 1;
                }
                crcTable[i] = temp;
            }
            fData = null;
            sFile = fileName;
            sErr = string.Empty;
            bOpen = false;
            iBufferSize = bufferSize;
        }

        /// <summary>
        /// used with DataStore.dat type files - stores an index into the file. Use SetPosition(0) to reset back
        /// to the beginning of the DataStore.dat file.
        /// </summary>
        public void Rewind()
        {
            if (!bOpen) return;
            // HEADER_SIZE is the offset of the first record.
            fData.Position = HEADER_SIZE;
        }

        /// <summary>
        /// simple Open - opens for readuing with default noCheck = false;
        /// </summary>
        /// <returns>TRUE if the operation succeeded</returns>
        public bool Open()
        {
            return Open(false, false);
        }

        /// <summary>
        /// Open the file
        /// </summary>
        /// <param name="write">if TRUE, opens the file for ReadWrite, otherwise ReadOnly</param>
        /// <param name="noCheck">if TRUE, does not verify, otherwise does verification and comptues CRC32</param>
        /// <returns>TRUE if the open was successful, otherwise FALSE with the error set in SErr</returns>
        public bool Open(bool write, bool noCheck)
        {
            bool ret = false;

            sErr = string.Empty;
            bCrcUse = false;
            crc32 = 0xFFFFFFFF;
            bool openwork = false;
            int tries = 10;
            try
            {
                if (bOpen) throw new Exception(CFG2.MSG_FILE_ALREADY_OPEN);
                // Up to 10 attempts 500 ms apart, so a locked or missing file fails after about 5
                // seconds; sErr keeps only the last exception message.
                while (!openwork && tries != 0)
                {
                    try
                    {
                        if (!write)
                        {
                            fData = new FileStream(sFile, FileMode.Open, FileAccess.Read, FileShare.Read, iBufferSize);
                            readOnly = true;
                        }
                        else
                        {
                            // Writers open exclusively; read-only opens share the file with other
                            // readers but not writers.
                            fData = new FileStream(sFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None, iBufferSize);
                            readOnly = false;
                        }
                        openwork = true;
                    }
                    catch (Exception e)
                    {
                        --tries;
                        System.Threading.Thread.Sleep(500);
                        sErr = e.Message;
                    }
                }
                if (!openwork)
                {
                    bOpen = false;
                    sErr = "file open " + sFile + ": " + sErr;
                    return false;
                }
                bOpen = true;

                if (!ReadPString(WZFILE.Length).Equals(WZFILE)) throw new Exception("could not read file ID string");
                iVersion = ReadInteger();
                // A file with a lower version than this type's number is accepted; a higher one is
                // refused.
                if (iVersion > GetVersion(sType)) throw new Exception("Data store version mismatch"); // runtime version is backward compatable
                // Kept so EffectiveDate and SetDate can seek back to the date field at offset 13.
                iEffective = (int)fData.Position;

                nDate0 = ReadShort();
                nDate1 = ReadByte();
                nDate2 = ReadByte();
                nDate3 = ReadByte();
                nDate4 = ReadByte();

                uint crc = ReadUint();

                // The CRC covers everything from offset 23 to the end, type field included; the
                // ID, version, date and the CRC field itself are outside it. A header-only file of
                // 27 bytes gives 27-23 = 4, so only files shorter than 24 bytes count as empty.
                // Offsets are ints, so files beyond int.MaxValue bytes are out of range.
                int compLen = (int)fData.Length - WZFILE.Length - 6 - 4 - 4;            // this is the size of the data
                if (compLen <= 0) throw new Exception("data store is empty");           // no data in it?!

                // now re-compute the CRC over the rest of the length and make sure it is correct
                byte[] buf = new byte[BLOCK_SIZE];
                if (noCheck)
                {
                    bCrcUse = false;
                }
                else
                {
                    // After a passing check, crc32 holds the value over the whole file and later
                    // writes extend it, so new data must be appended at the end for the CRC
                    // written by Close to match.
                    bCrcUse = true;
                    while (compLen > 0)
                    {
                        if (compLen >= BLOCK_SIZE)
                        {
                            int count = fData.Read(buf, 0, BLOCK_SIZE);
                            _computeCRC(buf, BLOCK_SIZE);
                            compLen -= BLOCK_SIZE;
                        }
                        else
                        {
                            int count = fData.Read(buf, 0, compLen);
                            _computeCRC(buf, compLen);
                            compLen = 0;
                        }
                    }
                    if (~crc32 != crc) throw new Exception("Data store CRC failed");
                }

                // now read the data store type from the file and compare it to our expected file type
                fData.Position = WZFILE.Length + 4 + 6 + 4;
                // The constructor's type must match the file's, so a store of another type is
                // refused even when its CRC passes.
                StorageType stype = (StorageType)ReadInteger();
                if (sType != stype) throw new Exception("Data store type mismatch");
                ret = true;
            }
            catch (Exception e)
            {
                // The stream is closed and nulled on any failure, so the object can be opened
                // again.
                bOpen = false;
                sErr = "file open " + sFile + ": " + e.Message;
                // make sure we are closed
                if (fData != null)
                {
                    fData.Close();
                    fData.Dispose();
                    fData = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// This overload opens read-only with a single attempt, and takes the file's version and
        /// type as they are instead of checking them.
        /// </summary>
        public bool Open(out StorageType type, out int fileVersion, out System.DateTime effective, bool noCrc)
        {
            bool ret = false;
            sErr = string.Empty;
            bCrcUse = false;
            crc32 = 0xFFFFFFFF;
            fileVersion = 0;
            effective = Common.NoDate();
            type = StorageType.Generic;
            try
            {
                if (bOpen) throw new Exception(CFG2.MSG_FILE_ALREADY_OPEN);
                fData = new FileStream(sFile, FileMode.Open, FileAccess.Read, FileShare.Read, iBufferSize);
                readOnly = true;
                bOpen = true;
                if (!ReadPString(WZFILE.Length).Equals(WZFILE)) throw new Exception("could not read file ID string");
                iVersion = ReadInteger();
                fileVersion = iVersion;
                iEffective = (int)fData.Position;

                nDate0 = ReadShort();
                nDate1 = ReadByte();
                nDate2 = ReadByte();
                nDate3 = ReadByte();
                nDate4 = ReadByte();

                // Stored fields that do not form a valid date, such as month 0, throw here and
                // make Open return false.
                effective = new DateTime(nDate0, nDate1, nDate2, nDate3, nDate4, 0);
                uint crc = ReadUint();

                int compLen = (int)fData.Length - WZFILE.Length - 6 - 4 - 4;            // this is the size of the data
                if (compLen <= 0) throw new Exception("data store is empty");           // no data in it?!

                // now re-compute the CRC over the rest of the length and make sure it is correct
                byte[] buf = new byte[BLOCK_SIZE];
                if (noCrc)
                {
                    bCrcUse = false;
                }
                else
                {
                    bCrcUse = true;
                    while (compLen > 0)
                    {
                        if (compLen >= BLOCK_SIZE)
                        {
                            int count = fData.Read(buf, 0, BLOCK_SIZE);
                            _computeCRC(buf, BLOCK_SIZE);
                            compLen -= BLOCK_SIZE;
                        }
                        else
                        {
                            int count = fData.Read(buf, 0, compLen);
                            _computeCRC(buf, compLen);
                            compLen = 0;
                        }
                    }
                    if (~crc32 != crc) throw new Exception("Data store CRC failed");
                }
                // now read the data store type from the file and compare it to our expected file type
                fData.Position = WZFILE.Length + 4 + 6 + 4;
                // sType becomes the file's type, so a later Open on this object expects that type.
                sType = (StorageType)ReadInteger();
                type = sType;
                ret = true;
            }
            catch (Exception e)
            {
                bOpen = false;
                sErr = "file open " + sFile + ": " + e.Message;
                // make sure we are closed
                if (fData != null)
                {
                    fData.Close();
                    fData.Dispose();
                    fData = null;
                }
            }
            return ret;
        }
        public bool Create(bool overWrite)
        {
            return Create(overWrite, true);
        }

        /// <summary>
        /// Creates a new file
        /// </summary>
        /// <param name="overWrite">if TRUE, will overwrite the file if it exists, otherwies FALSE</param>
        /// <param name="enableCRC">generally leave this at TRUE</param>
        /// <returns>TRUE if the file was successfuilly created, otherwise FALSE</returns>
        public bool Create(bool overWrite, bool enableCRC)
        {
            bool ret = false;

            sErr = string.Empty;
            bCrcUse = false;
            crc32 = 0xFFFFFFFF;
            try
            {
                if (!overWrite)
                {
                    if (File.Exists(sFile)) throw new Exception("can't overwrite existing file");
                }
                if (bOpen) throw new Exception(CFG2.MSG_FILE_ALREADY_OPEN);
                // FileMode.CreateNew fails on an existing file, so the old file has to be gone
                // before the stream is made.
                if (!Common.SafeDelete(sFile)) throw new Exception("Can't overwrite existing file " + sFile + ", verify file is not in used");
                fData = new FileStream(sFile, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, iBufferSize);
                readOnly = false;
                bOpen = true;
                // Written without a length prefix; Open reads back exactly WZFILE.Length chars.
                WritePString(WZFILE, false);
                WriteInteger(iVersion);

                // save the position of the effective date field
                iEffective = (int)fData.Position;

                // Local time is stored, to the minute.
                DateTime dt = System.DateTime.Now;
                nDate0 = dt.Year;
                nDate1 = dt.Month;
                nDate2 = dt.Day;
                nDate3 = dt.Hour;
                nDate4 = dt.Minute;
                WriteShort((short)dt.Year);
                WriteByte((byte)dt.Month);
                WriteByte((byte)dt.Day);
                WriteByte((byte)dt.Hour);
                WriteByte((byte)dt.Minute);
                // Placeholder only; Close overwrites it with the complement of the running CRC.
                WriteUint(crc32);
                // CRC is switched on just before the type field so the covered range starts at
                // offset 23, the same range Open verifies; switching it on earlier would fold the
                // ID, version and date into the stored value.
                bCrcUse = enableCRC;
                WriteInteger((int)sType);
                fData.Position = fData.Length;                      // when we create, use append mode
                ret = true;
            }
            catch (Exception e)
            {
                sErr = "file creation failed for " + sFile + ": " + e.Message;

                // make sure we are closed
                bOpen = false;
                if (fData != null)
                {
                    fData.Close();
                    fData.Dispose();
                    fData = null;
                }

            }
            return ret;
        }

        /// <summary>
        /// sets the effective date field for the open file
        /// </summary>
        /// <param name="value">the new effective date value</param>
        public void SetDate(DateTime value)
        {
            if (!bOpen || readOnly) throw new Exception("Please Open the file in ReadWrite mode to set the effective date");
            long lPos = fData.Position;
            fData.Position = iEffective;

            // The date lies before offset 23, outside the CRC, so feeding it to the running value
            // would make the CRC written at Close disagree with Open's check. The nDate fields are
            // not updated here, so CompareBuild keeps the old date until an EffectiveDate getter
            // is read.
            bool use = bCrcUse;
            bCrcUse = false;

            WriteShort((short)value.Year);
            WriteByte((byte)value.Month);
            WriteByte((byte)value.Day);
            WriteByte((byte)value.Hour);
            WriteByte((byte)value.Minute);

            bCrcUse = use;
            fData.Position = lPos;
        }

        /// <summary>
        /// A convenenece function that sets the position pointer to the end of the file for use with data.dat
        /// </summary>
        public void SetAppend()
        {
            if (fData.Position != fData.Length)
            {
                long n = fData.Seek(0, SeekOrigin.End);
            }
        }

        /// <summary>
        /// Close the file (computes CRC) - this should be called when the application ends.
        /// </summary>
        public void Close()
        {

            if (bOpen)
            {
                // The cipher is dropped only when a file was open; a cipher from the key
                // constructor on an object that was never opened stays.
                if (enc != null)
                {
                    enc.DeInitialize();
                    enc = null;
                }
                try
                {
                    if (!readOnly)
                    {
                        // Offset 19 (ID 9 + version 4 + date 6) is the CRC field. The value
                        // written is only right when every byte from offset 23 onward went through
                        // the running CRC since Create or a checked Open.
                        fData.Position = WZFILE.Length + 4 + 6;
                        byte[] compbuf = BitConverter.GetBytes(~crc32);
                        fData.Write(compbuf, 0, compbuf.Length);
                    }
                    if (fData != null)
                    {
                        fData.Close();
                        fData.Dispose();
                        fData = null;
                    }
                } catch { }

                bOpen = false;
            }
        }

        /// <summary>
        /// Returns all available store types and versions
        /// </summary>
        /// <param name="types">list into which are returned all the available types</param>
        /// <param name="versions">list into which are returned the version fields for all available types</param>
        public static void GetAllStores(List<StorageType> types, List<int> versions)
        {
            // Both lists are cleared and filled in step, so versions[i] belongs to types[i].
            types.Clear();
            versions.Clear();
            foreach (StorageType type in Enum.GetValues(typeof(StorageType)))
            {
                types.Add(type);
                versions.Add(GetVersion(type));
            }
        }

        /// <summary>
        /// returns the version number of store type
        /// </summary>
        /// <param name="type">the store type you wants the version for</param>
        /// <returns>the version number for that type</returns>
        public static int GetVersion(StorageType type)
        {
            // Open refuses a file whose stored version is above this number. SnapShot files are at
            // 101, all other types at 100.
            switch (type)
            {
                case StorageType.SnapShot:
                    return 101;
                default:
                    return 100;
            }
        }

        /// <summary>
        /// Convert (extract) an encrypted string to a useable string.
        /// </summary>
        /// <param name="data">A string that is encrypted with the special characters found in the each encrypted string</param>
        /// <returns>a decrypted string</returns>
        public string ES2NS(string data)
        {
            // Empty strings pass through without touching the cipher, so they work with no key
            // set.
            if (data.Length == 0) return data;      // an empty string does not need to be decrypted
            return enc.Extract(data);
        }

        /// <summary>
        /// Test if an encrypted string is valid
        /// </summary>
        /// <param name="data">the encrypted string to test (based upon the encryption parameters given in the construct above)</param>
        /// <returns>true if the extraction was successful, false otherwise</returns>
        public bool IsESV(string data)
        {
            // The extracted text is discarded; validity comes from the cipher's Valid flag after
            // Extract.
            if (data.Length == 0) return true;
            string res = enc.Extract(data);
            return enc.Valid;
        }

        /// <summary>
        /// Shares the crc32 field with the file CRC and resets it, so calling this while a file is
        /// being written loses the running file CRC. Only the low byte of each char reaches the
        /// table index, so a char above 0xFF hashes as its low byte.
        /// </summary>
        public uint GC32(string data)
        {
            crc32 = 0xFFFFFFFF;
            for (int n = 0; n < data.Length; ++n)
            {
                byte tbl = (byte)(crc32 & 0xFF ^ data[n]);
                crc32 = (crc32 >> 8) ^ crcTable[tbl];
            }
            return ~crc32;
        }

        /// <summary>
        /// Compares 
        /// </summary>
        public int CompareBuild(DateTime value)
        {
            // Compares against the date last loaded by Open, Create or an EffectiveDate getter,
            // field by field down to the minute; seconds are ignored. -1 means value is earlier
            // than the stored date, 1 later, 0 the same minute.
            if (value.Year < nDate0)
                return -1;
            if (value.Year > nDate0)
                return 1;
            if (value.Month < nDate1)
                return -1;
            if (value.Month > nDate1)
                return 1;
            if (value.Day < nDate2)
                return -1;
            if (value.Day > nDate2)
                return 1;
            if (value.Hour < nDate3)
                return -1;
            if (value.Hour > nDate3)
                return 1;
            if (value.Minute < nDate4)
                return -1;
            if (value.Minute > nDate4)
                return 1;
            return 0;
        }

        /// <summary>
        /// same as ReadPString(0) - read a prefixed string from the input file
        /// </summary>
        /// <returns>the string read preceded by its length</returns>
        public string ReadPString()
        {
            return ReadPString(0);
        }

        /// <summary>
        /// Read a length prefixed string from the file - LEN is optional
        /// </summary>
        /// <param name="readLen">read length, or, if 0 (default), reads with the length preceeding the string, otherwise reads only the string</param>
        /// <returns>the string that has been read</returns>
        public string ReadPString(int readLen)
        {
            sErr = string.Empty;
            _checkOpenIO(false);
            byte[] buf;             // using P-Strings because they're easier to read...
            // readLen 0 means a 4-byte length prefix is read first. A stored length of zero or
            // less gives an empty string and reads nothing more.
            if (readLen == 0)       // for internal purpoes only - we need the string length
            {
                buf = new byte[4];
                int count = fData.Read(buf, 0, 4);
                readLen = BitConverter.ToInt32(buf, 0);
            }
            if (readLen <= 0) return string.Empty;                      // nothing to read
            buf = new byte[readLen];
            fData.Read(buf, 0, readLen);
            return Encoding.GetEncoding(1252).GetString(buf);           // the default encoding when used with US versions of the OS.
        }

        /// <summary>
        /// Similar to ReadPString, except that it is assumed that the string is in UTF8 format
        /// </summary>
        /// <returns>a UTF8 string that is returned as a normal string</returns>
        public string ReadUString()
        {
            return ReadUString(0);
        }

        /// <summary>
        /// read a utf8 encooded string
        /// </summary>
        /// <param name="readLen">is the preset length (because the string length is prefixed when reading) - if 0 the string length will be first read</param>
        /// <returns>a string returned to normal .Net encoding</returns>
        public string ReadUString(int readLen)
        {
            sErr = string.Empty;
            _checkOpenIO(false);
            byte[] buf;             // using P-Strings because they're easier to read...
            // Same prefix rule as ReadPString, but here the prefix is a UTF-8 byte count.
            if (readLen == 0)       // for internal purpoes only - we need the string length
            {
                buf = new byte[4];
                int count = fData.Read(buf, 0, 4);
                readLen = BitConverter.ToInt32(buf, 0);
            }
            if (readLen <= 0) return string.Empty;                      // nothing to read
            buf = new byte[readLen];
            int len = fData.Read(buf, 0, readLen);
            return Encoding.UTF8.GetString(buf);                        // the default encoding
        }

        /// <summary>
        /// Read a System.Drwing.Font object from the file.
        /// </summary>
        /// <returns>A fonmt object</returns>
        public Font ReadFont()
        {
            // Field order must match WriteFont: name, size as a double, bold, italic.
            string font = ReadPString();
            float size = (float)ReadDouble();
            bool bold = ReadBool();
            bool italic = ReadBool();
            if (bold && italic) return new Font(font, size, FontStyle.Bold | FontStyle.Italic);
            if (bold) return new Font(font, size, FontStyle.Bold);
            if (italic) return new Font(font, size, FontStyle.Italic);
            return new Font(font, size, FontStyle.Regular);
        }

        /// <summary>
        /// read a length prefixed string that has kept its encryption by this.NS2ES()
        /// </summary>
        /// <returns>a string decrypted when read</returns>
        public string ReadEString()
        {
            sErr = string.Empty;
            _checkOpenIO(false);
            byte[] buf = new byte[4];
            int count = fData.Read(buf, 0, 4);
            int len = BitConverter.ToInt32(buf, 0);
            if (len <= 0) return string.Empty;
            buf = new byte[len];
            int read = fData.Read(buf, 0, len);
            string res = Encoding.GetEncoding(1252).GetString(buf);       // the default encoding when used with US versions of the OS.
            res = enc.Extract(res);
            return res;
        }

        /// <summary>
        /// reads a four byte integer - does no error checking of any kind
        /// </summary>
        /// <returns>the integer read</returns>
        public int ReadInteger()
        {
            _checkOpenIO(false);
            byte[] buf = new byte[4];
            fData.Read(buf, 0, 4);
            return BitConverter.ToInt32(buf, 0);            
        }

        /// <summary>
        /// reads one byte - will do no error checking
        /// </summary>
        /// <returns>the byte read</returns>
        public byte ReadByte()
        {
            _checkOpenIO(false);
            byte[] buf = new byte[1];
            int count = fData.Read(buf, 0, 1);
            return buf[0];
        }

        /// <summary>
        /// reads the specified number of bytes - can be used for UTF8 strings e.g.
        /// </summary>
        /// <param name="data">the data buffer to read into</param>
        /// <param name="len">the number of bytes to read</param>
        public void ReadBytes(byte[] data, int len)
        {
            _checkOpenIO(false);
            // Unlike the other readers, a short read is an error here.
            if (fData.Read(data, 0, len) != len)
            {
                throw new Exception("DataStore readbytes error");
            }
        }

        /// <summary>
        /// read a 2 byte integer
        /// </summary>
        /// <returns>a short (2 byte) integer that was read</returns>
        public short ReadShort()
        {
            _checkOpenIO(false);
            byte[] buf = new byte[2];
            fData.Read(buf, 0, 2);
            return BitConverter.ToInt16(buf, 0);
        }

        /// <summary>
        /// read an eight byte integer
        /// </summary>
        /// <returns>an 8 byte integer that was read</returns>
        public long ReadLong()
        {
            _checkOpenIO(false);
            byte[] buf = new byte[8];
            int count = fData.Read(buf, 0, 8);
            return BitConverter.ToInt64(buf, 0);
        }

        /// <summary>
        /// reads one byte, and converts it to a boolean
        /// </summary>
        /// <returns>a boolean value, TRUE if the byte is non zero, otherwiae FALSE</returns>
        public bool ReadBool()
        {
            _checkOpenIO(false);
            byte[] buf = new byte[1];
            fData.Read(buf, 0, 1);
            return BitConverter.ToBoolean(buf, 0); 
        }

        /// <summary>
        /// reads a double - 8 byte floating point value
        /// </summary>
        public double ReadDouble()
        {
            _checkOpenIO(false);
            byte[] buf = new byte[8];
            int count = fData.Read(buf, 0, 8);
            return BitConverter.ToDouble(buf, 0);
        }

        /// <summary>
        /// reads a 4 byte unsigned integer
        /// </summary>
        /// <returns>the 4 byte integer read</returns>
        public uint ReadUint()
        {
            _checkOpenIO(false);
            byte[] buf = new byte[4];
            fData.Read(buf, 0, 4);
            return BitConverter.ToUInt32(buf, 0);
        }

        public decimal ReadDecimal()
        {
            _checkOpenIO(false);
            byte[] buf = new byte[4];
            int count = fData.Read(buf, 0, 4);
            int len = BitConverter.ToInt32(buf, 0);
            buf = new byte[len];
            count = fData.Read(buf, 0, len);
            using (MemoryStream ms = new MemoryStream(buf))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    return br.ReadDecimal();
                }
            }

        }

        public DateTime ReadDateTime()
        {
            _checkOpenIO(false);
            int year = ReadShort();
            // Any negative year means NoDate; in that case the remaining eight bytes were never
            // written.
            if (year < 0) return Common.NoDate();
            int month = ReadByte();
            int day = ReadByte();
            int hour = ReadByte();
            int min = ReadByte();
            int sec = ReadByte();
            short msec = ReadShort();
            int temp = ReadByte();                  // 0 = unspecified, 1 = local, 2 = utc
            DateTimeKind kind;

            if (temp == 1) kind = DateTimeKind.Local;
            else if (temp == 2) kind = DateTimeKind.Utc;
            else kind = DateTimeKind.Unspecified;

            return new DateTime(year, month, day, hour, min, sec, msec, kind);
        }
        
        /// <summary>
        /// a read color that uses a known color ("It>" prefixed string) unless it has predefined RGB values "Ic{r,g,b}"
        /// </summary>
        public Color ReadColor()
        {
            string data = ReadPString();
            if (data.StartsWith(CFG2.CP_KNOWN_C, StringComparison.Ordinal))
            {
                // The substring lengths 3 and 4 must equal the lengths of CP_KNOWN_C and
                // CP_DEFINED_C, which WriteColor puts in front.
                data = data.Substring(3);
                return Color.FromName(data);
            }
            if (data.StartsWith(CFG2.CP_DEFINED_C, StringComparison.Ordinal))
            {
                data = data.Substring(4);
                string[] parts = data.Split(new char[] { ',' });
                // Only R, G and B are stored, so a defined color always comes back with alpha 255.
                return Color.FromArgb(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
            }
            throw new Exception("unknown color encoding");
        }

        /// <summary>
        /// writes a Font object by extracting the name size etc. from the font. No antialias information is saved/restored
        /// </summary>
        /// <param name="data">the font object to be saved</param>
        public void WriteFont(Font data)
        {
            // Only name, point size, bold and italic are kept; underline and strikeout are lost.
            // The Font constructor used by ReadFont takes the size in points, which matches
            // SizeInPoints.
            WritePString(data.Name);
            WriteDouble(data.SizeInPoints);
            WriteBool(data.Bold);
            WriteBool(data.Italic);
        }

        /// <summary>
        /// Same a WritePString(data, true) - writes a P string to the output preceded by its length
        /// </summary>
        /// <param name="data">the string to be written to the input file</param>
        public void WritePString(string data)
        {
            WritePString(data, true);
        }

        /// <summary>
        /// writes a string preceded by its length - can optionally avoid writing the length
        /// </summary>
        /// <param name="data">the string to be written</param>
        /// <param name="writeLen">if writeLen is TRUE, will write the length first, other does not write the length field first</param>
        public void WritePString(string data, bool writeLen)
        {
            // Null is stored like an empty string: a zero length and no bytes.
            if (null == data) data = string.Empty;
            _checkOpenIO(true);
            byte[] buf;
            if (writeLen)
            {
                // The prefix is the char count. It serves as the byte count because code page 1252
                // writes one byte per char.
                buf = BitConverter.GetBytes(data.Length);
                fData.Write(buf, 0, buf.Length);
                _computeCRC(buf, buf.Length);
            }
            if (data.Length > 0)
            {
                buf = Encoding.GetEncoding(1252).GetBytes(data);  // the default encoding when used with US versions of the OS.
                fData.Write(buf, 0, buf.Length);
                _computeCRC(buf);
            }
        }

        /// <summary>
        /// writes a string that is to be stored with utf8 byte encoding. Do not use with Encrypted strings (NS2ES)
        /// </summary>
        /// <param name="data">the data to be written</param>
        public void WriteUString(string data)
        {
            WriteUString(data, true);
        }

        /// <summary>
        /// write a UTF8 string - this often involves writing a header length since utf8 strings are not stored the same
        /// as other strings
        /// </summary>
        /// <param name="data">the data to be written to the file</param>
        /// <param name="writeLen">if true, writes the length of the strinng preceeding the string</param>
        public void WriteUString(string data, bool writeLen)
        {
            // Null data throws at data.Length; unlike WritePString it is not mapped to empty.
            _checkOpenIO(true);
            byte[] buf, buf2;
            int len = 0;
            if (data.Length > 0)
            {
                buf = Encoding.UTF8.GetBytes(data);
                // Unlike WritePString, the prefix here is the UTF-8 byte count; "é" is 1 char but
                // 2 bytes.
                len = buf.Length;
            }
            else
            {
                buf = new byte[0];
            }
            if (writeLen)
            {
                buf2 = BitConverter.GetBytes(len);
                fData.Write(buf2, 0, buf2.Length);
                _computeCRC(buf2, buf2.Length);
            }
            if (data.Length > 0)
            {
                fData.Write(buf, 0, buf.Length);
                _computeCRC(buf);
            }
        }

        /// <summary>
        /// Write an encrypted string (using NS2ES) - used for passwords and user names
        /// </summary>
        /// <param name="data">the encrypted string to write</param>
        public void WriteEString(string data)
        {
            // Null or empty is stored as a zero length without a cipher call, and ReadEString
            // returns empty for it without using the cipher.
            if (string.IsNullOrEmpty(data))
            {
                WritePString(data, true);                       // don't encode an empty string
                return;
            }
            _checkOpenIO(true);
            // Needs a cipher set by the key constructor or SetVec.
            data = enc.Encrypt(data);
            byte[] buf = BitConverter.GetBytes(data.Length);
            fData.Write(buf, 0, buf.Length);
            _computeCRC(buf, buf.Length);
            buf = Encoding.GetEncoding(1252).GetBytes(data);  // the default encoding when used with US versions of the OS.
            fData.Write(buf, 0, buf.Length);
            _computeCRC(buf);
        }

        /// <summary>
        /// Does the encrypting of a string so that it can be written as an encrypted string using 
        /// WriteEString - does not actually do the writing because we may need the NS string for manipulations
        /// </summary>
        /// <param name="data">the string to be encrypted</param>
        /// <returns>the encrypted string that is ready to be encrypted</returns>
        public string NS2ES(string data)
        {
            // Empty is returned unchanged, in step with ES2NS.
            if (data.Length == 0) return data;
            return enc.Encrypt(data);
        }

        /// <summary>
        /// writes a 4 byte integer
        /// </summary>
        /// <param name="data">the integer to be written</param>
        public void WriteInteger(int data)
        {
            _checkOpenIO(true);
            byte[] buf = BitConverter.GetBytes(data);
            fData.Write(buf, 0, buf.Length);
            _computeCRC(buf);
        }

        /// <summary>
        /// Writes a byte
        /// </summary>
        /// <param name="data">the data that will be written</param>
        public void WriteByte(byte data)
        {
            _checkOpenIO(true);
            byte[] buf = new byte[1];
            buf[0] = data;
            fData.Write(buf, 0, 1);
            _computeCRC(buf);
        }

        /// <summary>
        /// writes an unknown number of bytes. Be careful when using this with UTF8 strings, you might want to just write the length 
        /// first.
        /// </summary>
        /// <param name="data">the data to be written</param>
        public void WriteBytes(byte[] data)
        {
            _checkOpenIO(true);

            // The prefix goes through WriteInteger, so it is covered by the CRC like the data.
            this.WriteInteger(data.Length);

            fData.Write(data, 0, data.Length);
            _computeCRC(data);
        }
        /// <summary>
        /// writes an unknown number of bytes. Be careful when using this with UTF8 strings, you might want to just write the length 
        /// first.
        /// </summary>
        /// <param name="data">the data to be written</param>
        /// <param name="len">the number of bytes to write - this may be larger or smaller than the amount of data in the buffer</param>
        public void WriteBytes(byte[] data, int len)
        {
            _checkOpenIO(true);

            // The prefix records len, not data.Length.
            this.WriteInteger(len);

            fData.Write(data, 0, len);
            _computeCRC(data, len);
        }

        /// <summary>
        /// No length prefix is written; the reader must already know len, for example by calling
        /// ReadBytes.
        /// </summary>
        public void WriteJustBytes(byte[] data, int len)
        {
            _checkOpenIO(true);

            fData.Write(data, 0, len);
            _computeCRC(data, len);
        }

        /// <summary>
        /// writes a four byte unsigned integer
        /// </summary>
        /// <param name="data">the four byte unsigned integer to write</param>
        public void WriteUint(uint data)
        {
            _checkOpenIO(true);
            byte[] buf = BitConverter.GetBytes(data);
            fData.Write(buf, 0, buf.Length);
            _computeCRC(buf);
        }

        /// <summary>
        /// writes an eight byte integer
        /// </summary>
        /// <param name="data">the value to be written</param>
        public void WriteLong(long data)
        {
            _checkOpenIO(true);
            byte[] buf = BitConverter.GetBytes(data);
            fData.Write(buf, 0, buf.Length);
            _computeCRC(buf);
        }

        /// <summary>
        /// writes a two byte integer value
        /// </summary>
        /// <param name="data">the two byte integer value to write</param>
        public void WriteShort(short data)
        {
            _checkOpenIO(true);
            byte[] buf = BitConverter.GetBytes(data);
            fData.Write(buf, 0, buf.Length);
            _computeCRC(buf);
        }

        /// <summary>
        /// writes a boolean value - converted to one byte
        /// </summary>
        /// <param name="data">The boolean value to be written encoded as 1 byte</param>
        public void WriteBool(bool data)
        {
            _checkOpenIO(true);
            byte[] buf = BitConverter.GetBytes(data);
            fData.Write(buf, 0, buf.Length);
            _computeCRC(buf);
        }

        /// <summary>
        /// writes an eight byte floating point value
        /// </summary>
        /// <param name="data">the floating point value to be written</param>
        public void WriteDouble(double data)
        {
            _checkOpenIO(true);
            byte[] buf = BitConverter.GetBytes(data);
            fData.Write(buf, 0, buf.Length);
            _computeCRC(buf);
        }

        public void WriteDecimal(decimal data)
        {
            _checkOpenIO(true);

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // BinaryWriter writes a decimal as 16 bytes, so each value takes 4 + 16 = 20
                    // bytes with the length prefix that ReadDecimal reads first.
                    bw.Write(data);
                    byte[] bytes = ms.ToArray();
                    byte[] bytes2 = BitConverter.GetBytes(bytes.Length);
                    fData.Write(bytes2, 0, bytes2.Length);
                    _computeCRC(bytes2);
                    fData.Write(bytes, 0, bytes.Length);
                    _computeCRC(bytes);
                }
            }
        }

        public void WriteDateTime(DateTime data)
        {
            // NoDate is stored as a lone year of -1 (2 bytes), which ReadDateTime maps back. Any
            // other value takes 2 + 5 + 2 + 1 = 10 bytes.
            if (data == Common.NoDate())
            {
                WriteShort(-1);
                return;
            }
            short year = (short)data.Year;
            WriteShort(year);
            byte month = (byte)data.Month;
            WriteByte(month);
            byte day = (byte)data.Day;
            WriteByte(day);
            byte hour = (byte)data.Hour;
            WriteByte(hour);
            byte min = (byte)data.Minute;
            WriteByte(min);
            byte sec = (byte)data.Second;
            WriteByte(sec);
            // The year variable is reused for milliseconds; 0-999 fits a short.
            year = (short)data.Millisecond;
            WriteShort(year);
            if (data.Kind == DateTimeKind.Local) WriteByte(1);
            else if (data.Kind == DateTimeKind.Utc) WriteByte(2);
            else WriteByte(0);
        }

        public void WriteColor(Color data)
        {
            // Known colors are stored by name and rebuilt with Color.FromName; all others as their
            // RGB components.
            if (data.IsKnownColor)
            {
                WritePString(CFG2.CP_KNOWN_C + data.Name);
            }
            else
            {
                int r = data.R;
                int g = data.G;
                int b = data.B;
                WritePString(string.Format(CFG2.CP_DEFINED_C + "{0},{1},{2}", r, g, b));
            }
        }

        private void _computeCRC(byte[] data)
        {
            _computeCRC(data, data.Length);
        }

        /// <summary>
        /// Standard reflected CRC-32: start at 0xFFFFFFFF, one table lookup per byte, and the
        /// complement is the stored result. Only writes and Open's verification pass feed it; the
        /// Read methods never do.
        /// </summary>
        private void _computeCRC(byte[] data, int len)
        {
            if (!bCrcUse) return;
            for (int n = 0; n < len; ++n)
            {
                byte tbl = (byte)(crc32 & 0xFF ^ data[n]);
                crc32 = (crc32 >> 8) ^ crcTable[tbl];
            }
        }

        private void _checkOpenIO(bool write)
        {
            // Every reader and writer calls this first; a write on a read-only open throws.
            if (!bOpen) throw new Exception(CFG2.MSG_FILE_NOT_OPENED);
            if (readOnly && write) throw new Exception(CFG2.MSG_FILE_OPEN_RO);
        }
    }
}
