/*
 * Holds the program's user preferences as one mutable object: grid, header and image colors,
 * folders, currency and date formats, user details and layout sizes. The constructor stores two
 * values from Common and then calls ResetDefaults, which gives most fields their starting values.
 * After that, callers read and write values through properties, and two of those setters quietly
 * refuse out-of-range input. Copy pushes every field onto another instance and gives that instance
 * its own Font. The date helpers try DateInput, then DatePattern, then a general parse, and report
 * failure through ErrorMessage. The price and message helpers pass the currency settings and the
 * _smartMouse flag to Common and EzMessage.
 */
namespace BririLor
{
    using System;
    using System.Drawing.Drawing2D;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Plain property bag. Only the TVFont, ClipSaveFormat and CommentLevel setters do more than
    /// store the value. Nothing is recomputed or announced when a value changes, so a derived value
    /// such as TVSelector keeps whatever was last assigned to it.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// Starting list size that ResetDefaults restores; the MaxListSize setter does not treat it
        /// as a limit.
        /// </summary>
        private const int _defaultMaxListSize = 100;

        private bool _advFromTo;
        private string _aGenPath;
        private bool _altCatReport;
        private bool _autoBackup;
        private bool _autoHide;
        private bool _cacheClear;
        private bool _cacheEnable;
        /// <summary>
        /// Color is a System.Drawing struct copied by value, so handing one out or copying it in
        /// Copy shares nothing between instances.
        /// </summary>
        private Color _cellCursorBack;
        private Color _cellCursorText;
        private Color _cellEvenBack;
        private Color _cellEvenText;
        private Color _cellGrid;
        private Color _cellHeaderBack;
        private Color _cellHeaderText;
        private int _cellHeightAdj;
        private Color _cellHiBack;
        private Color _cellHiBackRO;
        private Color _cellHiText;
        private Color _cellHiTextRO;
        private Color _cellImageBack;
        /// <summary>
        /// GDI+ resampling mode used when grid cell images are scaled. All three InterpolationMode
        /// fields here default to HighQualityBicubic.
        /// </summary>
        private InterpolationMode _cellImageQuality;
        private int _cellImageSize;
        private Color _cellMarkedBack;
        private Color _cellMarkedText;
        private Color _cellMatchBack;
        private Color _cellMatchText;
        private Color _cellOddBack;
        private Color _cellOddText;
        /// <summary>
        /// Through the property, only "TXT", "CSV" or "XML" can land here; ResetDefaults writes
        /// "CSV" directly.
        /// </summary>
        private string _clipSaveFormat;
        /// <summary>
        /// Through the property, only 0 or a value from 10 to 30 can land here; the default is 10.
        /// </summary>
        private int _commentLevel;
        private string _countryFolder;
        /// <summary>
        /// Number of decimals passed, together with _curSymbol, to Common.PriceString and
        /// Common.PriceValue; the default is 2.
        /// </summary>
        private int _curDec;
        private decimal _curFactor;
        private string _curSymbol;
        /// <summary>
        /// Exact format tried first by both date parsers. The default "MMddyyyy" has no separators,
        /// so it matches only eight digits typed without any.
        /// </summary>
        private string _dateInput;
        /// <summary>
        /// Exact format tried second; the default "M/d/yyyy" accepts a one- or two-digit month and
        /// day. The parsers pass a null provider, so '/' in these patterns stands for the current
        /// culture's date separator.
        /// </summary>
        private string _datePattern;
        private bool _delInvSupp;
        private Color _diffBack;
        private Color _diffFore;
        private bool _diffShow;
        private string _dirAltImage;
        private string _dirApplication;
        private string _dirBackup;
        private string _dirCache;
        private string _dirCD;
        private string _dirCustomImage;
        private string _dirDB;
        private string _dirHDImage;
        /// <summary>
        /// Failure text from the last date parse. Each DateFromString or ConvertDateTime call
        /// clears it to empty at the start and sets it to "Date Format Wrong" when every attempt
        /// fails.
        /// </summary>
        private string _errorMessage;
        private string _ezEmail;
        private string _ezSubject;
        private string _ezUrl;
        private Color _headerFDCBack;
        private Color _headerFDCText;
        private Color _headerGRDBack;
        private Color _headerGRDText;
        private Color _headerPNBBack;
        private Color _headerPNBText;
        private Color _headerPNCBack;
        private Color _headerPNCText;
        private Color _headerPSLBack;
        private Color _headerPSLText;
        private Color _headerPWLBack;
        private Color _headerPWLText;
        private Color _highValueBack;
        private Color _highValueFore;
        private decimal _highValueMin;
        private bool _highValueUse;
        private Color _imageBack;
        private bool _imageExpand;
        private InterpolationMode _imageMode;
        private Color _invRecordBack;
        private Color _invRecordText;
        private Constants.ListSortMode _listSortMode;
        private int _maxListSize;
        private bool _memSort;
        private string _navRepProfile;
        private bool _netProfitSell;
        private bool _noWarn;
        private bool _quickPL;
        private Color _qvImageBack;
        private int _qvImageCount;
        private bool _qvImages;
        private bool _countryLabels;
        private bool _searchReport;
        private bool _shortRV;
        private bool _showCustom;
        private bool _showPSL;
        private bool _showPWL;
        private int _slideDelay;
        private bool _smartMouse;
        private bool _coinEntry;
        private bool _stepDups;
        /// <summary>
        /// Set once in the constructor from Common.PNBSum and Common.PNCSum. Exposed read-only and
        /// afterwards changed only by Copy.
        /// </summary>
        private string _pnbK;
        private string _pnck;
        private Constants.ZeroSupress _suppressZeroes;
        private int _tvAlpha;
        private Color _tvBack;
        private Color _tvBorder;
        private int _tvCols;
        private bool _tvExpand;
        /// <summary>
        /// This instance owns the Font and disposes it whenever TVFont is set or ResetDefaults
        /// runs.
        /// </summary>
        private Font _tvFont;
        private bool _tvGridLines;
        private Color _tvLabelBCust;
        private Color _tvLabelBNorm;
        private Color _tvLabelBUser;
        private bool _tvLabels;
        private Color _tvLabelText;
        private int _tvMCols;
        private int _tvMRows;
        private InterpolationMode _tvQuality;
        private int _tvRows;
        private Color _tvSelector;
        private Constants.TVImageType _tvType;
        private string _userEmail;
        private string _userKV;
        private string _userName;
        private string _userPhone;
        private Constants.ImageViewSet _viewSet;
        private Constants.ImageViewType _viewType;
        /// <summary>
        /// Neither the constructor nor ResetDefaults assigns the Wgt fields, so they stay 0 until
        /// something sets them, and a reset leaves them as they are.
        /// </summary>
        private int _wgtComboHeight;
        private int _wgtDiff;
        private int _wgtLabelHeight;
        private int _wgtLabelWidth;
        private int _wgtOffX;
        private int _wgtOffY;
        private int _wgtSpacing;
        private int _wgtTextBoxHeight;
        /// <summary>
        /// Like the Ez strings, the XC strings are never assigned at construction, so they start as
        /// null rather than empty.
        /// </summary>
        private string _xcComp;
        private string _xcFile;
        private string _xcZip;

        /// <summary>
        /// _coinEntry is set here because ResetDefaults never touches it, so a later reset keeps
        /// the current CoinEntry; PNBK and PNCK are also fixed here and survive resets.
        /// ResetDefaults must run last because it creates the first TVFont. The TVFont setter and
        /// Copy dispose or replace that font without a null check.
        /// </summary>
        public AppSettings()
        {
            _coinEntry = false;
            _errorMessage = string.Empty;
            _pnbK = Common.PNBSum();
            _pnck = Common.PNCSum();
            _countryFolder = string.Empty;
            ResetDefaults();
        }

        public int WgtSpacing
        {
            get { return _wgtSpacing; }
            set { _wgtSpacing = value; }
        }

        public int WgtOffX
        {
            get { return _wgtOffX; }
            set { _wgtOffX = value; }
        }

        public int WgtOffY
        {
            get { return _wgtOffY; }
            set { _wgtOffY = value; }
        }

        public int WgtDiff
        {
            get { return _wgtDiff; }
            set { _wgtDiff = value; }
        }

        public int WgtLabelWidth
        {
            get { return _wgtLabelWidth; }
            set { _wgtLabelWidth = value; }
        }

        public bool ShowCustom
        {
            get { return _showCustom; }
            set { _showCustom = value; }
        }

        public string AGenPath
        {
            get { return _aGenPath; }
            set { _aGenPath = value; }
        }

        public bool ShowPSL
        {
            get { return _showPSL; }
            set { _showPSL = value; }
        }

        public bool ShowPWL
        {
            get { return _showPWL; }
            set { _showPWL = value; }
        }

        public bool NetProfitSell
        {
            get { return _netProfitSell; }
            set { _netProfitSell = value; }
        }

        public int CellHeightAdj
        {
            get { return _cellHeightAdj; }
            set { _cellHeightAdj = value; }
        }

        public int WgtLabelHeight
        {
            get { return _wgtLabelHeight; }
            set { _wgtLabelHeight = value; }
        }

        public int WgtComboHeight
        {
            get { return _wgtComboHeight; }
            set { _wgtComboHeight = value; }
        }

        public int WgtTextBoxHeight
        {
            get { return _wgtTextBoxHeight; }
            set { _wgtTextBoxHeight = value; }
        }

        public string NavRepProfile
        {
            get { return _navRepProfile; }
            set { _navRepProfile = value; }
        }

        /// <summary>
        /// EzURL, EzEmail and EzSubject have no default, so reading one before any set returns
        /// null, not an empty string.
        /// </summary>
        public string EzURL
        {
            get { return _ezUrl; }
            set { _ezUrl = value; }
        }

        public string EzEmail
        {
            get { return _ezEmail; }
            set { _ezEmail = value; }
        }

        public string EzSubject
        {
            get { return _ezSubject; }
            set { _ezSubject = value; }
        }

        public string XCZip
        {
            get { return _xcZip; }
            set { _xcZip = value; }
        }

        public string XCFile
        {
            get { return _xcFile; }
            set { _xcFile = value; }
        }

        public string XCComp
        {
            get { return _xcComp; }
            set { _xcComp = value; }
        }

        public bool DelInvSupp
        {
            get { return _delInvSupp; }
            set { _delInvSupp = value; }
        }

        public decimal HighValueMin
        {
            get { return _highValueMin; }
            set { _highValueMin = value; }
        }

        public Color HighValueFore
        {
            get { return _highValueFore; }
            set { _highValueFore = value; }
        }

        public Color HighValueBack
        {
            get { return _highValueBack; }
            set { _highValueBack = value; }
        }

        public bool HighValueUse
        {
            get { return _highValueUse; }
            set { _highValueUse = value; }
        }

        public Constants.ListSortMode ListSortMode
        {
            get { return _listSortMode; }
            set { _listSortMode = value; }
        }

        /// <summary>
        /// Accepts any int, including zero and negative values.
        /// </summary>
        public int MaxListSize
        {
            get { return _maxListSize; }
            set { _maxListSize = value; }
        }

        /// <summary>
        /// Any value other than the three exact upper-case names is ignored without error and the
        /// previous format is kept. string.Equals compares ordinally and is case-sensitive, so
        /// "csv" is refused. A null value throws NullReferenceException.
        /// </summary>
        public string ClipSaveFormat
        {
            get { return _clipSaveFormat; }
            set
            {
                if (value.Equals("TXT") || value.Equals("CSV") || value.Equals("XML"))
                {
                    _clipSaveFormat = value;
                }
            }
        }

        public bool QuickPL
        {
            get { return _quickPL; }
            set { _quickPL = value; }
        }

        /// <summary>
        /// Only the constructor gives this a starting value (false); ResetDefaults does not touch
        /// it.
        /// </summary>
        public bool CoinEntry
        {
            get { return _coinEntry; }
            set { _coinEntry = value; }
        }

        public bool NoWarn
        {
            get { return _noWarn; }
            set { _noWarn = value; }
        }

        public bool AltCatReport
        {
            get { return _altCatReport; }
            set { _altCatReport = value; }
        }

        public bool CountryLabels
        {
            get { return _countryLabels; }
            set { _countryLabels = value; }
        }

        public bool SearchReport
        {
            get { return _searchReport; }
            set { _searchReport = value; }
        }

        public bool StepDups
        {
            get { return _stepDups; }
            set { _stepDups = value; }
        }

        public bool AdvFromTo
        {
            get { return _advFromTo; }
            set { _advFromTo = value; }
        }

        public bool SmartMouse
        {
            get { return _smartMouse; }
            set { _smartMouse = value; }
        }

        public bool DiffShow
        {
            get { return _diffShow; }
            set { _diffShow = value; }
        }

        public Color DiffBack
        {
            get { return _diffBack; }
            set { _diffBack = value; }
        }

        public Color DiffFore
        {
            get { return _diffFore; }
            set { _diffFore = value; }
        }

        /// <summary>
        /// No setter: the value comes from Common.PNBSum in the constructor and can change only
        /// through Copy.
        /// </summary>
        public string PNBK
        {
            get { return _pnbK; }
        }

        public string PNCK
        {
            get { return _pnck; }
        }

        /// <summary>
        /// The getter hands out the instance this object disposes on the next set or reset, so a
        /// reference kept past that point refers to a disposed Font.
        /// </summary>
        public Font TVFont
        {
            get { return _tvFont; }
            set
            {
                // Disposes the current font, then builds a new one from only the value's name,
                // size and style. The caller keeps ownership of value, and the new font gets the
                // Font constructor's default unit and character set.
                _tvFont.Dispose();
                _tvFont = new Font(value.Name, value.Size, value.Style);
            }
        }

        public InterpolationMode TVQuality
        {
            get { return _tvQuality; }
            set { _tvQuality = value; }
        }

        public Color TVLabelBUser
        {
            get { return _tvLabelBUser; }
            set { _tvLabelBUser = value; }
        }

        public Color TVSelector
        {
            get { return _tvSelector; }
            set { _tvSelector = value; }
        }

        public Constants.TVImageType TVType
        {
            get { return _tvType; }
            set { _tvType = value; }
        }

        /// <summary>
        /// Setting this leaves TVSelector unchanged; only ResetDefaults derives the selector's
        /// alpha from the TVAlpha value.
        /// </summary>
        public int TVAlpha
        {
            get { return _tvAlpha; }
            set { _tvAlpha = value; }
        }

        public Color TVLabelBNorm
        {
            get { return _tvLabelBNorm; }
            set { _tvLabelBNorm = value; }
        }

        public Color TVLabelBCust
        {
            get { return _tvLabelBCust; }
            set { _tvLabelBCust = value; }
        }

        public Color TVBack
        {
            get { return _tvBack; }
            set { _tvBack = value; }
        }

        public Color TVBorder
        {
            get { return _tvBorder; }
            set { _tvBorder = value; }
        }

        public int TVRows
        {
            get { return _tvRows; }
            set { _tvRows = value; }
        }

        public int TVCols
        {
            get { return _tvCols; }
            set { _tvCols = value; }
        }

        public int TVMRows
        {
            get { return _tvMRows; }
            set { _tvMRows = value; }
        }

        public int TVMCols
        {
            get { return _tvMCols; }
            set { _tvMCols = value; }
        }

        public bool TVGridLines
        {
            get { return _tvGridLines; }
            set { _tvGridLines = value; }
        }

        public bool TVExpand
        {
            get { return _tvExpand; }
            set { _tvExpand = value; }
        }

        public bool TVLabels
        {
            get { return _tvLabels; }
            set { _tvLabels = value; }
        }

        public Color TVLabelText
        {
            get { return _tvLabelText; }
            set { _tvLabelText = value; }
        }

        public Color ImageBack
        {
            get { return _imageBack; }
            set { _imageBack = value; }
        }

        public InterpolationMode ImageMode
        {
            get { return _imageMode; }
            set { _imageMode = value; }
        }

        public bool ImageExpand
        {
            get { return _imageExpand; }
            set { _imageExpand = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string UserKV
        {
            get { return _userKV; }
            set { _userKV = value; }
        }

        public string UserPhone
        {
            get { return _userPhone; }
            set { _userPhone = value; }
        }

        public string UserEmail
        {
            get { return _userEmail; }
            set { _userEmail = value; }
        }

        public bool MemSort
        {
            get { return _memSort; }
            set { _memSort = value; }
        }

        public bool AutoBackup
        {
            get { return _autoBackup; }
            set { _autoBackup = value; }
        }

        /// <summary>
        /// Empty after construction and after ResetDefaults.
        /// </summary>
        public string CountryFolder
        {
            get { return _countryFolder; }
            set { _countryFolder = value; }
        }

        public string DirDB
        {
            get { return _dirDB; }
            set { _dirDB = value; }
        }

        public string DirCache
        {
            get { return _dirCache; }
            set { _dirCache = value; }
        }

        public string DirBackup
        {
            get { return _dirBackup; }
            set { _dirBackup = value; }
        }

        /// <summary>
        /// GetAppSubfolder builds on this path. While it is empty, Path.Combine returns only the
        /// subfolder part, so the result is relative to the working folder.
        /// </summary>
        public string DirApplication
        {
            get { return _dirApplication; }
            set { _dirApplication = value; }
        }

        public string DirHDImage
        {
            get { return _dirHDImage; }
            set { _dirHDImage = value; }
        }

        public string DirAltImage
        {
            get { return _dirAltImage; }
            set { _dirAltImage = value; }
        }

        public string DirCD
        {
            get { return _dirCD; }
            set { _dirCD = value; }
        }

        public string DirCustomImage
        {
            get { return _dirCustomImage; }
            set { _dirCustomImage = value; }
        }

        /// <summary>
        /// The test reads (10 &lt;= value &lt;= 30) || value == 0, because &amp;&amp; binds tighter
        /// than ||. For example, 20 and 0 are stored, while 5 or 31 leave the old level in place
        /// with no error.
        /// </summary>
        public int CommentLevel
        {
            get { return _commentLevel; }
            set
            {
                if (value >= 10 && value <= 30 || value == 0)
                {
                    _commentLevel = value;
                }
            }
        }

        public decimal CurFactor
        {
            get { return _curFactor; }
            set { _curFactor = value; }
        }

        public string CurSymbol
        {
            get { return _curSymbol; }
            set { _curSymbol = value; }
        }

        public int CurDec
        {
            get { return _curDec; }
            set { _curDec = value; }
        }

        public string DatePattern
        {
            get { return _datePattern; }
            set { _datePattern = value; }
        }

        public string DateInput
        {
            get { return _dateInput; }
            set { _dateInput = value; }
        }

        public Color CellMarkedBack
        {
            get { return _cellMarkedBack; }
            set { _cellMarkedBack = value; }
        }

        public Color CellMarkedText
        {
            get { return _cellMarkedText; }
            set { _cellMarkedText = value; }
        }

        public Color CellCursorBack
        {
            get { return _cellCursorBack; }
            set { _cellCursorBack = value; }
        }

        public Color CellCursorText
        {
            get { return _cellCursorText; }
            set { _cellCursorText = value; }
        }

        public Color CellOddBack
        {
            get { return _cellOddBack; }
            set { _cellOddBack = value; }
        }

        public Color CellEvenBack
        {
            get { return _cellEvenBack; }
            set { _cellEvenBack = value; }
        }

        public Color CellOddText
        {
            get { return _cellOddText; }
            set { _cellOddText = value; }
        }

        public Color CellEvenText
        {
            get { return _cellEvenText; }
            set { _cellEvenText = value; }
        }

        public Color CellGrid
        {
            get { return _cellGrid; }
            set { _cellGrid = value; }
        }

        public Color CellHiText
        {
            get { return _cellHiText; }
            set { _cellHiText = value; }
        }

        public Color CellHiBack
        {
            get { return _cellHiBack; }
            set { _cellHiBack = value; }
        }

        public Color CellHiTextRO
        {
            get { return _cellHiTextRO; }
            set { _cellHiTextRO = value; }
        }

        public Color CellHiBackRO
        {
            get { return _cellHiBackRO; }
            set { _cellHiBackRO = value; }
        }

        public Color CellHeaderBack
        {
            get { return _cellHeaderBack; }
            set { _cellHeaderBack = value; }
        }

        public Color CellHeaderText
        {
            get { return _cellHeaderText; }
            set { _cellHeaderText = value; }
        }

        public Color CellMatchText
        {
            get { return _cellMatchText; }
            set { _cellMatchText = value; }
        }

        public Color CellMatchBack
        {
            get { return _cellMatchBack; }
            set { _cellMatchBack = value; }
        }

        public Color HeaderPNCText
        {
            get { return _headerPNCText; }
            set { _headerPNCText = value; }
        }

        public Color HeaderPNCBack
        {
            get { return _headerPNCBack; }
            set { _headerPNCBack = value; }
        }

        public Color HeaderPNBText
        {
            get { return _headerPNBText; }
            set { _headerPNBText = value; }
        }

        public Color HeaderPNBBack
        {
            get { return _headerPNBBack; }
            set { _headerPNBBack = value; }
        }

        public Color HeaderFDCText
        {
            get { return _headerFDCText; }
            set { _headerFDCText = value; }
        }

        public Color HeaderFDCBack
        {
            get { return _headerFDCBack; }
            set { _headerFDCBack = value; }
        }

        public Color HeaderGRDText
        {
            get { return _headerGRDText; }
            set { _headerGRDText = value; }
        }

        public Color HeaderGRDBack
        {
            get { return _headerGRDBack; }
            set { _headerGRDBack = value; }
        }

        public Color HeaderPWLText
        {
            get { return _headerPWLText; }
            set { _headerPWLText = value; }
        }

        public Color HeaderPWLBack
        {
            get { return _headerPWLBack; }
            set { _headerPWLBack = value; }
        }

        public Color HeaderPSLText
        {
            get { return _headerPSLText; }
            set { _headerPSLText = value; }
        }

        public Color HeaderPSLBack
        {
            get { return _headerPSLBack; }
            set { _headerPSLBack = value; }
        }

        public Color QVImageBack
        {
            get { return _qvImageBack; }
            set { _qvImageBack = value; }
        }

        public Color InvRecordBack
        {
            get { return _invRecordBack; }
            set { _invRecordBack = value; }
        }

        public Color InvRecordText
        {
            get { return _invRecordText; }
            set { _invRecordText = value; }
        }

        public Constants.ImageViewSet ViewSet
        {
            get { return _viewSet; }
            set { _viewSet = value; }
        }

        public Constants.ImageViewType ViewType
        {
            get { return _viewType; }
            set { _viewType = value; }
        }

        public int QVImageCount
        {
            get { return _qvImageCount; }
            set { _qvImageCount = value; }
        }

        public InterpolationMode CellImageQuality
        {
            get { return _cellImageQuality; }
            set { _cellImageQuality = value; }
        }

        public Color CellImageBack
        {
            get { return _cellImageBack; }
            set { _cellImageBack = value; }
        }

        public int CellImageSize
        {
            get { return _cellImageSize; }
            set { _cellImageSize = value; }
        }

        public bool CacheEnable
        {
            get { return _cacheEnable; }
            set { _cacheEnable = value; }
        }

        public bool ShortRV
        {
            get { return _shortRV; }
            set { _shortRV = value; }
        }

        public int SlideDelay
        {
            get { return _slideDelay; }
            set { _slideDelay = value; }
        }

        public bool AutoHide
        {
            get { return _autoHide; }
            set { _autoHide = value; }
        }

        public bool QVImages
        {
            get { return _qvImages; }
            set { _qvImages = value; }
        }

        public bool CacheClear
        {
            get { return _cacheClear; }
            set { _cacheClear = value; }
        }

        public Constants.ZeroSupress SuppressZeroes
        {
            get { return _suppressZeroes; }
            set { _suppressZeroes = value; }
        }

        /// <summary>
        /// Meaningful after a false return from DateFromString or ConvertDateTime; Copy also
        /// carries it to the target.
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        /// <summary>
        /// Tries three parses in turn, each using the current culture because the provider is null:
        /// exact DateInput, exact DatePattern, then free-form DateTime.TryParse. Before each exact
        /// try, the separators in value are rewritten to match the pattern's, and the rewritten
        /// text carries forward to the later tries. Any time of day that parses is kept. If every
        /// try fails, it returns false, sets outValue to Common.NoDate() and sets ErrorMessage. A
        /// null value throws.
        /// </summary>
        public bool DateFromString(string value, out DateTime outValue)
        {
            _errorMessage = string.Empty;
            DateTime dt;
            bool good = true;
            // IndexOf > 0 ignores a separator at index 0 of the pattern. With the default MMddyyyy
            // neither branch rewrites anything, so the first exact try sees the text as typed.
            if (DateInput.IndexOf('-') > 0)
            {
                if (value.IndexOf('/') > 0)
                {
                    value = value.Replace('/', '-');
                }
            }
            else
            {
                if ((DateInput.IndexOf('/') > 0) && (value.IndexOf('-') > 0))
                {
                    value = value.Replace('-', '/');
                }
            }
            // With the default MMddyyyy, only eight bare digits pass here; text typed with
            // separators falls through to the DatePattern attempt.
            if (DateTime.TryParseExact(value, DateInput, null, System.Globalization.DateTimeStyles.None, out dt))
            {
                outValue = dt;
            }
            else
            {
                // Example with the defaults: a month-day-year typed with dashes fails MMddyyyy.
                // DatePattern holds '/' and no '-', so the dashes become slashes below and the
                // M/d/yyyy try then succeeds.
                if (DatePattern.IndexOf('-') > 0)
                {
                    if (value.IndexOf('/') > 0)
                    {
                        value = value.Replace('/', '-');
                    }
                }
                else
                {
                    if (DatePattern.IndexOf('/') > 0)
                    {
                        if (value.IndexOf('-') > 0)
                        {
                            value = value.Replace('-', '/');
                        }
                    }
                }
                // Works on the text as changed by either separator step above, not on the caller's
                // original string.
                if (DateTime.TryParseExact(value, DatePattern, null, System.Globalization.DateTimeStyles.None, out dt))
                {
                    outValue = dt;
                }
                else
                {
                    // Last resort, accepting any form the current culture understands; this parse
                    // follows the culture's day and month order, not DatePattern's.
                    if (DateTime.TryParse(value, out dt))
                    {
                        outValue = dt;
                    }
                    else
                    {
                        _errorMessage = "Date Format Wrong";
                        outValue = Common.NoDate();
                        good = false;
                    }
                }
            }
            return good;
        }

        /// <summary>
        /// Same order of attempts as DateFromString, but without rewriting separators. Each result
        /// is cut to midnight by rebuilding it from year, month and day. An empty string counts as
        /// success and yields Common.NoDate(), while a failed parse also yields NoDate but returns
        /// false, so only the return value tells them apart. A null string throws at the Length
        /// check.
        /// </summary>
        public bool ConvertDateTime(string dateString, out DateTime value)
        {
            _errorMessage = string.Empty;
            // Empty means no date rather than an error, so ErrorMessage stays empty and the result
            // is true.
            if (dateString.Length == 0)
            {
                value = Common.NoDate();
                return true;
            }
            DateTime dt;
            if (DateTime.TryParseExact(dateString, DateInput, null, System.Globalization.DateTimeStyles.None, out dt))
            {
                // Rebuilding from the date parts drops any time of day, and the new value's Kind
                // is Unspecified.
                value = new DateTime(dt.Year, dt.Month, dt.Day);
                return true;
            }
            // Tried on the raw string. Unlike DateFromString, dashes are not turned into slashes
            // first, so dash-typed text that fails DateInput goes on to the free-form parse.
            if (DateTime.TryParseExact(dateString, DatePattern, null, System.Globalization.DateTimeStyles.None, out dt))
            {
                value = new DateTime(dt.Year, dt.Month, dt.Day);
                return true;
            }
            if (DateTime.TryParse(dateString, out dt))
            {
                value = new DateTime(dt.Year, dt.Month, dt.Day);
                return true;
            }
            else
            {
                value = Common.NoDate();
                _errorMessage = "Date Format Wrong";
                return false;
            }
        }

        /// <summary>
        /// Same as the two-argument form with nonZero false, so zero is formatted like any other
        /// amount.
        /// </summary>
        public string FormatPrice(decimal value)
        {
            return FormatPrice(value, false);
        }

        /// <summary>
        /// With nonZero set, exactly zero gives an empty string and Common.PriceString is never
        /// called. Every other value, negatives included, goes to PriceString with CurDec,
        /// CurSymbol and a fixed factor of 1.0M.
        /// </summary>
        public string FormatPrice(decimal value, bool nonZero)
        {
            if (nonZero)
            {
                if (value == 0)
                    return string.Empty;
            }
            return Common.PriceString(value, CurDec, CurSymbol, 1.0M);
        }

        /// <summary>
        /// Parses text with the same decimals, symbol and 1.0M factor that FormatPrice passes, so
        /// both directions depend on the same currency settings.
        /// </summary>
        public Decimal UnformatPrice(string value)
        {
            return Common.PriceValue(value, CurDec, CurSymbol, 1.0M);
        }

        /// <summary>
        /// Wraps ShowError with the fixed caption "Input Error".
        /// </summary>
        public void ShowInputError(string errorMessage)
        {
            ShowError("Input Error", errorMessage);
        }

        /// <summary>
        /// Builds a new EzMessage with the error flag set, shows it modally and discards the
        /// result. Close and Dispose follow because a form shown with ShowDialog is hidden, not
        /// disposed, when it closes. Passing _smartMouse makes each dialog follow the SmartMouse
        /// setting.
        /// </summary>
        public void ShowError(string caption, string errorMessage)
        {
            var dlg = new EzMessage(_smartMouse, caption, errorMessage, true);
            DialogResult r = dlg.ShowDialog();
            dlg.Close();
            dlg.Dispose();
        }

        /// <summary>
        /// Same modal show, close and dispose sequence as ShowError, but the dialog is built
        /// without the error flag.
        /// </summary>
        public void ShowInfo(string caption, string infoMessage)
        {
            var dlg = new EzMessage(_smartMouse, caption, infoMessage);
            DialogResult r = dlg.ShowDialog();
            dlg.Close();
            dlg.Dispose();
        }

        /// <summary>
        /// Returns true only when the dialog ends with DialogResult.OK; any other result counts as
        /// false. defYes goes to EzMessage together with the YesNo buttons and the Confirmation
        /// type.
        /// </summary>
        public bool ShowConfirm(string caption, string confirmMessage, bool defYes)
        {
            var dlg = new EzMessage(_smartMouse, caption, confirmMessage, EzMessage.ButtonType.YesNo,
                EzMessage.MessageType.Confirmation, defYes);
            bool result = (dlg.ShowDialog() == DialogResult.OK);
            dlg.Close();
            dlg.Dispose();
            return result;
        }

        /// <summary>
        /// Turns a comma list into a path under DirApplication: the first item is joined with
        /// Path.Combine and each later item is appended after DirectorySeparatorChar. For example,
        /// on Windows with DirApplication "base", the list "Img,Thumbs" gives "base\Img\Thumbs".
        /// Items are not trimmed, an empty item as in "a,,b" doubles the separator, and an empty
        /// list returns DirApplication itself. A rooted first item replaces DirApplication, because
        /// Path.Combine discards the earlier part. A null list throws.
        /// </summary>
        public string GetAppSubfolder(string list)
        {
            string[] elements = list.Split(',');
            StringBuilder builder = new StringBuilder();
            builder.Append(Path.Combine(_dirApplication, elements[0]));
            for (int i = 1; i < elements.Length; i++)
            {
                builder.Append(Path.DirectorySeparatorChar);
                builder.Append(elements[i]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// This copies every field, including the read-only PNBK and PNCK values and the last
        /// ErrorMessage, onto an existing target instance. It copies fields directly, TVFont aside,
        /// so setter checks such as ClipSaveFormat and CommentLevel are not applied. A new field must be
        /// added here or it will not be copied.
        /// </summary>
        public void Copy(ref AppSettings target)
        {
            // A null target throws here, before any field changes. Colors, enums and numbers are
            // value types and strings are immutable, so assigning them shares nothing mutable;
            // only the Font needs its own instance.
            target._advFromTo = _advFromTo;
            target._aGenPath = _aGenPath;
            target._altCatReport = _altCatReport;
            target._autoBackup = _autoBackup;
            target._autoHide = _autoHide;
            target._cacheClear = _cacheClear;
            target._cacheEnable = _cacheEnable;
            target._cellCursorBack = _cellCursorBack;
            target._cellCursorText = _cellCursorText;
            target._cellEvenBack = _cellEvenBack;
            target._cellEvenText = _cellEvenText;
            target._cellGrid = _cellGrid;
            target._cellHeaderBack = _cellHeaderBack;
            target._cellHeaderText = _cellHeaderText;
            target._cellHeightAdj = _cellHeightAdj;
            target._cellHiBack = _cellHiBack;
            target._cellHiBackRO = _cellHiBackRO;
            target._cellHiText = _cellHiText;
            target._cellHiTextRO = _cellHiTextRO;
            target._cellImageBack = _cellImageBack;
            target._cellImageQuality = _cellImageQuality;
            target._cellImageSize = _cellImageSize;
            target._cellMarkedBack = _cellMarkedBack;
            target._cellMarkedText = _cellMarkedText;
            target._cellMatchBack = _cellMatchBack;
            target._cellMatchText = _cellMatchText;
            target._cellOddBack = _cellOddBack;
            target._cellOddText = _cellOddText;
            target._clipSaveFormat = _clipSaveFormat;
            target._commentLevel = _commentLevel;
            target._countryFolder = _countryFolder;
            target._curDec = _curDec;
            target._curFactor = _curFactor;
            target._curSymbol = _curSymbol;
            target._dateInput = _dateInput;
            target._datePattern = _datePattern;
            target._delInvSupp = _delInvSupp;
            target._diffBack = _diffBack;
            target._diffFore = _diffFore;
            target._diffShow = _diffShow;
            target._dirAltImage = _dirAltImage;
            target._dirApplication = _dirApplication;
            target._dirBackup = _dirBackup;
            target._dirCache = _dirCache;
            target._dirCD = _dirCD;
            target._dirCustomImage = _dirCustomImage;
            target._dirDB = _dirDB;
            target._dirHDImage = _dirHDImage;
            target._errorMessage = _errorMessage;
            target._ezEmail = _ezEmail;
            target._ezSubject = _ezSubject;
            target._ezUrl = _ezUrl;
            target._headerFDCBack = _headerFDCBack;
            target._headerFDCText = _headerFDCText;
            target._headerGRDBack = _headerGRDBack;
            target._headerGRDText = _headerGRDText;
            target._headerPNBBack = _headerPNBBack;
            target._headerPNBText = _headerPNBText;
            target._headerPNCBack = _headerPNCBack;
            target._headerPNCText = _headerPNCText;
            target._headerPSLBack = _headerPSLBack;
            target._headerPSLText = _headerPSLText;
            target._headerPWLBack = _headerPWLBack;
            target._headerPWLText = _headerPWLText;
            target._highValueBack = _highValueBack;
            target._highValueFore = _highValueFore;
            target._highValueMin = _highValueMin;
            target._highValueUse = _highValueUse;
            target._imageBack = _imageBack;
            target._imageExpand = _imageExpand;
            target._imageMode = _imageMode;
            target._invRecordBack = _invRecordBack;
            target._invRecordText = _invRecordText;
            target._listSortMode = _listSortMode;
            target._maxListSize = _maxListSize;
            target._memSort = _memSort;
            target._navRepProfile = _navRepProfile;
            target._netProfitSell = _netProfitSell;
            target._noWarn = _noWarn;
            target._quickPL = _quickPL;
            target._qvImageBack = _qvImageBack;
            target._qvImageCount = _qvImageCount;
            target._qvImages = _qvImages;
            target._countryLabels = _countryLabels;
            target._searchReport = _searchReport;
            target._shortRV = _shortRV;
            target._showCustom = _showCustom;
            target._showPSL = _showPSL;
            target._showPWL = _showPWL;
            target._slideDelay = _slideDelay;
            target._smartMouse = _smartMouse;
            target._coinEntry = _coinEntry;
            target._stepDups = _stepDups;
            target._pnbK = _pnbK;
            target._pnck = _pnck;
            target._suppressZeroes = _suppressZeroes;
            target._tvAlpha = _tvAlpha;
            target._tvBack = _tvBack;
            target._tvBorder = _tvBorder;
            target._tvCols = _tvCols;
            target._tvExpand = _tvExpand;
            // The TVFont setter rebuilds the Font, so each instance keeps and disposes its own.
            target.TVFont = _tvFont;
            target._tvGridLines = _tvGridLines;
            target._tvLabelBCust = _tvLabelBCust;
            target._tvLabelBNorm = _tvLabelBNorm;
            target._tvLabelBUser = _tvLabelBUser;
            target._tvLabels = _tvLabels;
            target._tvLabelText = _tvLabelText;
            target._tvMCols = _tvMCols;
            target._tvMRows = _tvMRows;
            target._tvQuality = _tvQuality;
            target._tvRows = _tvRows;
            target._tvSelector = _tvSelector;
            target._tvType = _tvType;
            target._userEmail = _userEmail;
            target._userKV = _userKV;
            target._userName = _userName;
            target._userPhone = _userPhone;
            target._viewSet = _viewSet;
            target._viewType = _viewType;
            target._wgtComboHeight = _wgtComboHeight;
            target._wgtDiff = _wgtDiff;
            target._wgtLabelHeight = _wgtLabelHeight;
            target._wgtLabelWidth = _wgtLabelWidth;
            target._wgtOffX = _wgtOffX;
            target._wgtOffY = _wgtOffY;
            target._wgtSpacing = _wgtSpacing;
            target._wgtTextBoxHeight = _wgtTextBoxHeight;
            target._xcComp = _xcComp;
            target._xcFile = _xcFile;
            target._xcZip = _xcZip;
        }

        /// <summary>
        /// Restores starting values and replaces TVFont. It leaves CoinEntry, PNBK, PNCK,
        /// ErrorMessage, the Ez and XC strings and the Wgt sizes as they were. It resets the object
        /// in place, so every holder of the reference sees the new values.
        /// </summary>
        public void ResetDefaults()
        {
            // Even and odd rows get different backgrounds, so grid rows alternate.
            _cellEvenBack = Color.FromArgb(192, 192, 192);
            _cellOddBack = Color.FromArgb(255, 255, 255);
            _cellHiBack = Color.FromArgb(192, 224, 255);
            _cellHiText = Color.FromArgb(0, 0, 0);
            _cellCursorBack = Color.FromArgb(0, 0, 128);
            _cellCursorText = Color.FromArgb(255, 255, 255);
            _cellHiBackRO = Color.FromArgb(192, 192, 255);
            _cellHiTextRO = Color.FromArgb(224, 224, 224);
            // FromKnownColor keeps a system color, so these entries follow the Windows color
            // scheme instead of a fixed RGB value.
            _cellGrid = Color.FromKnownColor(KnownColor.ControlDark);
            _cellEvenText = Color.FromKnownColor(KnownColor.ControlText);
            _cellHeaderText = Color.FromKnownColor(KnownColor.ControlText);
            _cellHeaderBack = Color.FromKnownColor(KnownColor.ButtonFace);
            _cellMarkedBack = Color.FromArgb(128, 0, 0);
            _cellMarkedText = Color.FromArgb(255, 255, 255);
            _cellImageSize = 50;
            _cellMatchBack = Color.FromArgb(255, 255, 0);
            _cellMatchText = Color.FromArgb(0, 0, 0);
            _headerPNCBack = Color.FromArgb(224, 224, 224);
            _headerPNBBack = Color.FromArgb(224, 224, 224);
            _headerFDCBack = Color.FromArgb(224, 224, 224);
            _headerGRDBack = Color.FromArgb(224, 224, 224);
            _headerPWLBack = Color.FromArgb(224, 224, 224);
            _headerPSLBack = Color.FromArgb(224, 224, 224);
            _qvImageBack = Color.FromArgb(0, 0, 0);
            _userName = string.Empty;
            _userKV = string.Empty;
            _userPhone = string.Empty;
            _userEmail = string.Empty;
            _aGenPath = string.Empty;
            _headerPNCText = Color.FromArgb(0, 0, 0);
            _headerPNBText = Color.FromArgb(0, 0, 0);
            _headerFDCText = Color.FromArgb(0, 0, 0);
            _headerGRDText = Color.FromArgb(0, 0, 0);
            _headerPWLText = Color.FromArgb(0, 0, 0);
            _headerPSLText = Color.FromArgb(0, 0, 0);
            // Copies the even-row text color assigned above, so this line must stay after that
            // assignment; both then follow the system ControlText color.
            _cellOddText = _cellEvenText;
            _dirCustomImage = string.Empty;
            _dirAltImage = string.Empty;
            _dirHDImage = string.Empty;
            _dirCD = string.Empty;
            _dirApplication = string.Empty;
            _dirBackup = string.Empty;
            _dirCache = string.Empty;
            _dirDB = string.Empty;
            _countryFolder = string.Empty;
            _showCustom = false;
            _showPSL = false;
            _showPWL = false;
            _memSort = false;
            // Currency and date defaults used by FormatPrice, UnformatPrice and both date parsers.
            _curDec = 2;
            _curSymbol = @"$";
            _curFactor = 1.0M;
            _datePattern = @"M/d/yyyy";
            _dateInput = @"MMddyyyy";
            // 10 lies inside the range the CommentLevel setter accepts.
            _commentLevel = 10;
            _autoBackup = true;
            _imageBack = Color.Black;
            _imageExpand = false;
            _imageMode = InterpolationMode.HighQualityBicubic;
            _viewSet = Constants.ImageViewSet.Images14;
            _viewType = Constants.ImageViewType.Single;
            _qvImageCount = 1;
            _tvBack = Color.Black;
            _tvBorder = Color.White;
            // Two grid sizes: 14 columns by 6 rows for the TV fields and 10 by 3 for the TVM
            // fields.
            _tvCols = 14;
            _tvRows = 6;
            _tvMCols = 10;
            _tvMRows = 3;
            // The constructor comes here before any font exists; a reset frees the old one.
            if (_tvFont != null)
            {
                _tvFont.Dispose();
            }
            _tvFont = new Font("Tahoma", 8.0f, FontStyle.Regular);
            _tvGridLines = true;
            _tvLabelBCust = Color.FromArgb(128, 255, 128);
            _tvLabelBNorm = Color.FromArgb(224, 224, 224);
            _tvLabelBUser = Color.FromArgb(0, 255, 255);
            _tvLabelText = Color.Black;
            _tvExpand = false;
            _tvQuality = InterpolationMode.HighQualityBicubic;
            _tvLabels = true;
            _tvAlpha = 5;
            // Must follow the _tvAlpha assignment, because the selector's alpha is computed from
            // it through Common.Ten255.
            _tvSelector = Color.FromArgb(Common.Ten255(_tvAlpha), 255, 0, 0);
            _tvType = Constants.TVImageType.Image1;
            _shortRV = false;
            _advFromTo = false;
            _diffShow = true;
            _diffFore = Color.FromArgb(255, 255, 255);
            _diffBack = Color.FromArgb(128, 0, 0);
            _netProfitSell = false;
            _slideDelay = 5;
            _qvImages = false;
            _smartMouse = true;
            _stepDups = true;
            _quickPL = false;
            // Written to the field directly, skipping the setter check; "CSV" is one of the values
            // that check accepts.
            _clipSaveFormat = "CSV";
            _listSortMode = Constants.ListSortMode.Alpha;
            // The list limit goes back to the class constant rather than a literal, so changing
            // that constant changes both construction and reset.
            _maxListSize = _defaultMaxListSize;
            _highValueBack = Color.FromArgb(128, 0, 0);
            _highValueFore = Color.FromArgb(255, 255, 255);
            _highValueUse = false;
            _highValueMin = 1000.0M;
            _cellHeightAdj = 0;
            _dirHDImage = string.Empty;
            _autoHide = false;
            _navRepProfile = string.Empty;
            _cellImageSize = 50;
            _cellImageBack = Color.FromArgb(0, 0, 0);
            _cellImageQuality = InterpolationMode.HighQualityBicubic;
            _cacheClear = true;
            _cacheEnable = true;
            _suppressZeroes = Constants.ZeroSupress.ReportLevel;
            _invRecordText = Color.FromArgb(0, 0, 0);
            _invRecordBack = Color.FromArgb(192, 255, 192);
            _delInvSupp = true;
            _countryLabels = false;
            _noWarn = false;
            _altCatReport = true;
            _searchReport = true;
        }
    }
}
