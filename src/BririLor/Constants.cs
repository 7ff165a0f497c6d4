using System;
using System.Windows.Forms;

namespace BririLor
{
    public static class Constants
    {
        /* GENERAL CONFIG SETTINGS */

        /* FRONT END OPTIONS */
        public const short FR_WFID      = 1;       // True if the front end is WFID
        public const short FR_SRS       = 1;       // True if the front end is SRS version
        public const short FR_EZSCAN    = 1;       // True if the front end is EzScanScans version
        public const short FR_STUFF     = 1;       // True if the front end is the Stuff version 
        /// <summary>
        /// Point sizes run from 4 to 20.
        /// </summary>
        public const double MIN_POINT_SIZE = 4;     // Minimum point size allowed
        public const double MAX_POINT_SIZE = 20;    // Maximum point size allowed
        
        /** Masks for Counts and Quantities **/
        // Count number masks
        public const string NMASK_TINY  = "####0";
        /// <summary>
        /// The masks differ only in layout. A value with more digits than the mask is still printed
        /// in full with grouping, so 12345678 under NMASK_SMALL shows as "12,345,678". A zero shows
        /// as "0".
        /// </summary>
        public const string NMASK_SMALL = "###,##0";
        public const string NMASK_MEDIUM = "##,###,##0";
        public const string NMASK_LARGE = "#,###,###,##0";
        public const string NMASK_HUGE = "#,###,###,###,##0";
        /// <summary>
        /// At this limit, CMASK_LARGE formats the price as "99,000,000,000.0000", well within the
        /// thirteen integer digit places of the mask.
        /// </summary>
        public const decimal MAX_UNIT_PRICE = 99000000000M; // 99 Billion
        public const string CMASK_LARGE = "#,###,###,###,##0.0000"; // Currency mask with 4 decimals
        // Percent mask
        public const string PMASK_MEDIUM = "###,##0.0";
        // END MASKS

        // General Internal
        public const short USER_CID_MIN = 10000;
        /// <summary>
        /// Windows-1252 code page number.
        /// </summary>
        public const int US_ANSI = 1252;            // US English (ANSI) code page
        public const short AppMajor = 8;            // Application Major version
        public const short AppMinor = 0;            // Minor version of application
        public const short CountryMajor = 1;        // Major version of the country file
        public const short CountryMinor = 0;        // Minor version of the country file
        public const short MasterMajor = 1;         // Major version of the master file
        public const short MasterMinor = 0;         // Minor version of the master file
        public const int MAX_PBMS_SIZE = 99;        // Max size of plate blocks list in quantity items
        /// <summary>
        /// One billion also fits in an int, whose maximum is about 2.1 billion.
        /// </summary>
        public const long MAX_QTY_ISSUED = 1000000000; // File limit (not table limit).
        public const int MAX_LIST_LENGTH = 64;      // Max length allowed for the list of field names
        public const short MAX_QTY_PL = 1000;
        /// <summary>
        /// Together with MIN_MULTIPLIER, this gives the allowed range 0 to 1000.
        /// </summary>
        public const short MAX_MULTIPLIER = 1000;   // Max number of multiplied items allowed per stockpile (1000)
        public const short MIN_MULTIPLIER = 0;      // Minimum number of multiplied items allowed per stockpile (0)
        public const int MAX_MASTER_FIELD = 21;     // Cat Data Base Field used for maximum category field screen value
        public enum FieldClass { String, Bool, Image, Decimal, Double, Int, Date } // Valid classes of the DataCat database
        // END General Internal


        // Image description list image banks
        public enum ImageViewType : int { Single = 0, Double = 1, Triple = 2, Triad = 3, Quad = 4, Linear = 5, VStack = 6 }
        /// <summary>
        /// These values act as indexes into the image banks.
        /// </summary>
        public enum ImageViewSet : int { Images14 = 0, FDCLast = 1 }
        /// <summary>
        /// The four ordinary images take 0 to 3, and the FDC image follows them at 4.
        /// </summary>
        public enum TVImageType : int { Image1 = 0, Image2 = 1, Image3 = 2, Image4 = 3, FDCImage = 4 }
        // END Image description list image banks


        // Images in small and larg version
        public const int FLAG_SMALL_W = 80;         // With of small image
        /// <summary>
        /// Both flag sizes have the same 1.6 aspect ratio (80/50 and 176/110), so scaling between
        /// them does not distort the image.
        /// </summary>
        public const int FLAG_SMALL_H = 50;         // Height of small image
        public const int FLAG_LARGE_W = 176;        // Width of large image
        public const int FLAG_LARGE_H = 110;        // Height of large image
        // END Final Images in small and largeimages in small and large version

        // Form attribute components

        // Enumerator values represent the index of the form when placed into the FloationWindows class array property
        public enum FloatWindows : int { ThumbViewer, Comments, CustomImage, CustomFields, QuickViewer, ToolButtons, ImageCompare };

        // Sub object is used as a member of TagData
        public enum TagObject : int { MenuItem, ToolButton, SpeedButton };
        // END Form attribute components

        
        // Listview item alignment
        public enum TextAlign : int { Left, Center, Right, Unknown }
        public enum CellAlign : int { Top, Middle, Bottom, Unknown }
        // END Listview item alignment

        public enum UserDataType : int { uString, uUpper, uInt, uCurrency, uDouble, uDate, uBool, uImage, uURL, uCalc, uCat, Unknown }; // supported user data types
        // END user data types

        // zero supression mode for userdata (and other) controls
        public enum ZeroSupress : int { ReportLevel, Always, Never };
        //END zero supression mode for userdata (and other) controls

        // Sort modes
        public enum ListSortMode : int { Alpha, MRU }; 
        // END sort modes

        // Setting for where field names or file names are displayed in option lists
        public enum FieldNameTypes : int { FieldNames, FileNames };
        // END setting for option lists

        // Various methods of field rendering
        public enum FieldRender : int { Fixed, MultiLine, Truncated, Image };
        // END field rendering methods

        // Price sources
        public enum PriceSource : int { Mint, Used, PlateBlockMint, PlateBlockUsed, FDC, MintSheet, LinePairMint, LinePairUsed, Extra1, Extra2, Extra3, Extra4, None, Unknown = 127 }; // for weighted average calc
        /// <summary>
        /// PriceGroup folds the Mint/Used pairs of PriceSource into single groups, so the integer
        /// values differ: PriceSource.FDC is 4 but PriceGroup.FDC is 3. Casting one enum to the
        /// other by number does not map them.
        /// </summary>
        public enum PriceGroup : int { Mint, Used, PlateBlock, FDC, MintSheet, LinePair, Extra1, Extra2, Extra3, Extra4, None }; // for value calc
        
        // Registry key constants
        public const string FormRegSettings   = @"Software\GarroTix2010\BririLor2\Forms\";
        public const string EzRegSettings = @"Software\GarroTix2010\BririLor2";
    }
}
