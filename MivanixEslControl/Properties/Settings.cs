/*
 * Keeps the program's user-scoped settings in one shared instance built on
 * ApplicationSettingsBase, with one typed property per setting. Each property reads and writes the
 * base indexer under its own name. The base class loads stored values on first access, falls back
 * to the attribute's default text converted to the property type, and holds changes in memory.
 * Callers change values through Default and then call Save. On Mono, Save first reassigns every
 * value so the provider serializes what the properties hold, then hands over to the base save.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;

namespace Mivanix.EslControl.Properties
{
    /// <summary>
    /// The settings of the server and its library, one user-scoped store kept in the user's
    /// user.config and written by Save(). Not sealed, so that the program can reach the same
    /// store through a class in its own namespace. DBForm finds the table and field settings by
    /// name through PropertyValues, so the property names must stay as they are.
    /// </summary>
    public partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Built once, when the type is initialized. Synchronized marks the instance for
        /// thread-synchronized access to its values and returns that same object, which is why the
        /// cast back to Settings holds. Every caller of Default shares this one instance, so a
        /// change made anywhere is what the next Save writes.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Mono's SettingsPropertyValue serializes a value again only when it is assigned. So a
        /// setting never read is written empty (a string default such as "." then comes back as
        /// ""), and a StringCollection changed in place is written as it was loaded. Assigning
        /// every value to itself before saving makes Mono write what the properties hold. .NET
        /// needs none of this.
        /// </summary>
        public override void Save()
        {
            // Type.GetType returns null when no type of that name can be found, as under .NET, so
            // the loop runs only on the Mono runtime.
            if (Type.GetType("Mono.Runtime") != null)
            {
                // Properties lists every setting declared by the attributes below, so each one is
                // reassigned whether or not it was read. A setting added later needs no change
                // here.
                foreach (SettingsProperty property in Properties)
                {
                    // Reading through the indexer makes the base class load the value, or build it
                    // from its default text, before it is written back. That is what turns a
                    // never-read "." default into a real value that Mono will then serialize.
                    object value = this[property.Name];
                    // The value goes straight into PropertyValues, not through the indexer setter.
                    // The entry counts as assigned and is serialized again, and no SettingChanging
                    // or PropertyChanged event is raised for a value that has not changed.
                    PropertyValues[property.Name].PropertyValue = value;
                }
            }
            // Runs on every runtime, after the loop, so on Mono the provider already sees the
            // reassigned values. The base class writes the user-scoped values to user.config.
            base.Save();
        }

        /// <summary>
        /// Every property below follows this pattern. UserScopedSetting puts the value in the
        /// per-user store that Save writes. DefaultSettingValue is the text the base class converts
        /// to the property type when nothing is stored; here it gives the bool false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AllowChannel27_28
        {
            // nameof keeps the key equal to the property name, so renaming the property also
            // renames its stored key, and a value saved under the old name is no longer read. The
            // cast unboxes the stored object, whose type must match the declared type exactly.
            get { return (bool)this[nameof(AllowChannel27_28)]; }
            // The setter only changes the value in memory; nothing reaches disk until Save is
            // called. No range is checked here, so any value of the property's type is kept as
            // given.
            set { this[nameof(AllowChannel27_28)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AllowDeactivation
        {
            get { return (bool)this[nameof(AllowDeactivation)]; }
            set { this[nameof(AllowDeactivation)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AllowDynamicPollIntervals
        {
            get { return (bool)this[nameof(AllowDynamicPollIntervals)]; }
            set { this[nameof(AllowDynamicPollIntervals)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AllowMacProgramming
        {
            get { return (bool)this[nameof(AllowMacProgramming)]; }
            set { this[nameof(AllowMacProgramming)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool AutoBalancing
        {
            get { return (bool)this[nameof(AutoBalancing)]; }
            set { this[nameof(AutoBalancing)] = value; }
        }

        /// <summary>Hours between balancing runs: 6, 12 or 24 (the interval combo's items without "h").</summary>
        [UserScopedSetting]
        [DefaultSettingValue("24")]
        public int AutoBalancingInt
        {
            // Stored as int, unlike the decimal field numbers. The default text "24" converts to
            // 24, so with no saved value the interval is 24 hours.
            get { return (int)this[nameof(AutoBalancingInt)]; }
            set { this[nameof(AutoBalancingInt)] = value; }
        }

        /// <summary>Only the time of day is shown; the date is the designer value of the picker.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("2014-08-15T00:00:00")]
        public DateTime AutoBalancingTime
        {
            // The default text parses to a DateTime at midnight, so with no saved value the time
            // of day read from it is 00:00.
            get { return (DateTime)this[nameof(AutoBalancingTime)]; }
            set { this[nameof(AutoBalancingTime)] = value; }
        }

        /// <summary>
        /// The field-number defaults give each field its own position: Id 0, Barcode 1, Description
        /// 2, Group 3, FromPrice 4, SellPrice 5, Discount 6. They are decimal, so a caller that
        /// needs an index must convert; with the default, (int)BarcodeFieldNr gives 1.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public decimal BarcodeFieldNr
        {
            get { return (decimal)this[nameof(BarcodeFieldNr)]; }
            set { this[nameof(BarcodeFieldNr)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CloseToTray
        {
            get { return (bool)this[nameof(CloseToTray)]; }
            set { this[nameof(CloseToTray)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ConfigFile
        {
            // An empty DefaultSettingValue gives string settings such as this one an empty string,
            // not null, when nothing is stored.
            get { return (string)this[nameof(ConfigFile)]; }
            set { this[nameof(ConfigFile)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(".csv")]
        public string CsvExtensions
        {
            get { return (string)this[nameof(CsvExtensions)]; }
            set { this[nameof(CsvExtensions)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CurrencySymbol
        {
            get { return (string)this[nameof(CurrencySymbol)]; }
            set { this[nameof(CurrencySymbol)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DatabaseParserUtilFile
        {
            get { return (string)this[nameof(DatabaseParserUtilFile)]; }
            set { this[nameof(DatabaseParserUtilFile)] = value; }
        }

        /// <summary>0 CSV, 1 MSSQL, 2 MySQL, 3 Oracle, 4 SQLite, 5 PostgreSQL, 6 ODBC, 7 Firebird.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal DbFormat
        {
            // Read as decimal like the field numbers. The default 0 selects the first entry of the
            // list above.
            get { return (decimal)this[nameof(DbFormat)]; }
            set { this[nameof(DbFormat)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DeactivateRangeEnd
        {
            get { return (string)this[nameof(DeactivateRangeEnd)]; }
            set { this[nameof(DeactivateRangeEnd)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DeactivateRangeStart
        {
            get { return (string)this[nameof(DeactivateRangeStart)]; }
            set { this[nameof(DeactivateRangeStart)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(".")]
        public char DecimalSymbol
        {
            // The default text "." converts to the single char '.'. A char setting holds exactly
            // one character, so a symbol longer than one character cannot be stored here.
            get { return (char)this[nameof(DecimalSymbol)]; }
            set { this[nameof(DecimalSymbol)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("png")]
        public string Default24bppFormat
        {
            get { return (string)this[nameof(Default24bppFormat)]; }
            set { this[nameof(Default24bppFormat)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DefaultImageOnUnlink
        {
            get { return (bool)this[nameof(DefaultImageOnUnlink)]; }
            set { this[nameof(DefaultImageOnUnlink)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultTemplateFile
        {
            get { return (string)this[nameof(DefaultTemplateFile)]; }
            set { this[nameof(DefaultTemplateFile)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2")]
        public decimal DescriptionFieldNr
        {
            get { return (decimal)this[nameof(DescriptionFieldNr)]; }
            set { this[nameof(DescriptionFieldNr)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("6")]
        public decimal DiscountFieldNr
        {
            get { return (decimal)this[nameof(DiscountFieldNr)]; }
            set { this[nameof(DiscountFieldNr)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DisplayTestEnabled
        {
            get { return (bool)this[nameof(DisplayTestEnabled)]; }
            set { this[nameof(DisplayTestEnabled)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool EnableRfTestMode
        {
            get { return (bool)this[nameof(EnableRfTestMode)]; }
            set { this[nameof(EnableRfTestMode)] = value; }
        }

        /// <summary>
        /// The default is an empty ArrayOfString serialized as XML, so on first read the property
        /// gives an empty collection rather than null. Items added with Add change the collection
        /// in place without calling the setter, which is the case the Mono step in Save covers.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public StringCollection EslFilterValues1
        {
            get { return (StringCollection)this[nameof(EslFilterValues1)]; }
            set { this[nameof(EslFilterValues1)] = value; }
        }

        /// <summary>Comma-separated column IDs; empty means the list's own defaults.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string EslVisibleColumns
        {
            get { return (string)this[nameof(EslVisibleColumns)]; }
            set { this[nameof(EslVisibleColumns)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(";")]
        public char FieldSeparator
        {
            // Also a single char. With the defaults, ';' separates fields and '.' is the decimal
            // symbol, so the two differ.
            get { return (char)this[nameof(FieldSeparator)]; }
            set { this[nameof(FieldSeparator)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Microsoft Sans Serif")]
        public string Font
        {
            get { return (string)this[nameof(Font)]; }
            set { this[nameof(Font)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool ForwardPolls
        {
            // ForwardPolls and WebServiceEnabled are the two bool settings here whose default is
            // True; every other bool starts as False.
            get { return (bool)this[nameof(ForwardPolls)]; }
            set { this[nameof(ForwardPolls)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("4")]
        public decimal FromPriceFieldNr
        {
            get { return (decimal)this[nameof(FromPriceFieldNr)]; }
            set { this[nameof(FromPriceFieldNr)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public decimal GroupFieldNr
        {
            get { return (decimal)this[nameof(GroupFieldNr)]; }
            set { this[nameof(GroupFieldNr)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal IdFieldNr
        {
            // Id takes position 0, the lowest of the field-number defaults.
            get { return (decimal)this[nameof(IdFieldNr)]; }
            set { this[nameof(IdFieldNr)] = value; }
        }

        /// <summary>
        /// ImageFolder, OutputFolder and TemplateFolder default to ".". This is the string default
        /// that Mono would write back as "" if the setting were never read, and the reassignment in
        /// Save keeps the ".".
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(".")]
        public string ImageFolder
        {
            get { return (string)this[nameof(ImageFolder)]; }
            set { this[nameof(ImageFolder)] = value; }
        }

        /// <summary>
        /// InputFolder is the one folder setting whose default is neither "." nor empty.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("data")]
        public string InputFolder
        {
            get { return (string)this[nameof(InputFolder)]; }
            set { this[nameof(InputFolder)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Layering
        {
            get { return (bool)this[nameof(Layering)]; }
            set { this[nameof(Layering)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public char LeadingZero
        {
            // The default text "0" converts to the character '0', not the number zero.
            get { return (char)this[nameof(LeadingZero)]; }
            set { this[nameof(LeadingZero)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool LoadOnlyLinkedProducts
        {
            get { return (bool)this[nameof(LoadOnlyLinkedProducts)]; }
            set { this[nameof(LoadOnlyLinkedProducts)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal LogDbFormat
        {
            get { return (decimal)this[nameof(LogDbFormat)]; }
            set { this[nameof(LogDbFormat)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool MinimizeToTray
        {
            get { return (bool)this[nameof(MinimizeToTray)]; }
            set { this[nameof(MinimizeToTray)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NfcEnabled
        {
            get { return (bool)this[nameof(NfcEnabled)]; }
            set { this[nameof(NfcEnabled)] = value; }
        }

        /// <summary>Encrypted text.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NfcPassword
        {
            get { return (string)this[nameof(NfcPassword)]; }
            set { this[nameof(NfcPassword)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NfcRedirectURL
        {
            get { return (string)this[nameof(NfcRedirectURL)]; }
            set { this[nameof(NfcRedirectURL)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NfcServerAddress
        {
            get { return (string)this[nameof(NfcServerAddress)]; }
            set { this[nameof(NfcServerAddress)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NfcUserName
        {
            get { return (string)this[nameof(NfcUserName)]; }
            set { this[nameof(NfcUserName)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OdbcDSN
        {
            get { return (string)this[nameof(OdbcDSN)]; }
            set { this[nameof(OdbcDSN)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public decimal OdbcFormat
        {
            get { return (decimal)this[nameof(OdbcFormat)]; }
            set { this[nameof(OdbcFormat)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(".")]
        public string OutputFolder
        {
            get { return (string)this[nameof(OutputFolder)]; }
            set { this[nameof(OutputFolder)] = value; }
        }

        /// <summary>Minutes.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public int PassWordSessionTimeout
        {
            // With no saved value the timeout is 5 minutes. As an int, it holds whole minutes
            // only.
            get { return (int)this[nameof(PassWordSessionTimeout)]; }
            set { this[nameof(PassWordSessionTimeout)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ReadOnlyProductTable
        {
            get { return (bool)this[nameof(ReadOnlyProductTable)]; }
            set { this[nameof(ReadOnlyProductTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("11")]
        public decimal RfTestChannel
        {
            // Decimal like the field numbers; with no saved value it reads 11, and RfTestMinLQI
            // reads 50.
            get { return (decimal)this[nameof(RfTestChannel)]; }
            set { this[nameof(RfTestChannel)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("50")]
        public decimal RfTestMinLQI
        {
            get { return (decimal)this[nameof(RfTestMinLQI)]; }
            set { this[nameof(RfTestMinLQI)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool RoamingEnabled
        {
            get { return (bool)this[nameof(RoamingEnabled)]; }
            set { this[nameof(RoamingEnabled)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SelectedFilterMode
        {
            // Stored as int, with 0 when nothing is saved.
            get { return (int)this[nameof(SelectedFilterMode)]; }
            set { this[nameof(SelectedFilterMode)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public decimal SellPriceFieldNr
        {
            get { return (decimal)this[nameof(SellPriceFieldNr)]; }
            set { this[nameof(SellPriceFieldNr)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public StringCollection SerialComports
        {
            // Same empty-XML default as EslFilterValues1, so it starts as an empty, non-null
            // collection. Items changed in place also rely on the Mono step in Save.
            get { return (StringCollection)this[nameof(SerialComports)]; }
            set { this[nameof(SerialComports)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ActionPending")]
        public string SqlActionPendingTable
        {
            // The Sql...Table settings each default to a fixed table name. The Sql...Field
            // settings default to empty strings, so a field name has no value until one is set and
            // saved.
            get { return (string)this[nameof(SqlActionPendingTable)]; }
            set { this[nameof(SqlActionPendingTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ActionResult")]
        public string SqlActionResultTable
        {
            get { return (string)this[nameof(SqlActionResultTable)]; }
            set { this[nameof(SqlActionResultTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ActionStaging")]
        public string SqlActionStagingTable
        {
            get { return (string)this[nameof(SqlActionStagingTable)]; }
            set { this[nameof(SqlActionStagingTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlBarcodeField
        {
            get { return (string)this[nameof(SqlBarcodeField)]; }
            set { this[nameof(SqlBarcodeField)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("BaseStationStatus")]
        public string SqlBaseStationTable
        {
            get { return (string)this[nameof(SqlBaseStationTable)]; }
            set { this[nameof(SqlBaseStationTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ChangeLog")]
        public string SqlChangeLogTable
        {
            get { return (string)this[nameof(SqlChangeLogTable)]; }
            set { this[nameof(SqlChangeLogTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlCultureInfo
        {
            get { return (string)this[nameof(SqlCultureInfo)]; }
            set { this[nameof(SqlCultureInfo)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlDatabase
        {
            get { return (string)this[nameof(SqlDatabase)]; }
            set { this[nameof(SqlDatabase)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlDescriptionField
        {
            get { return (string)this[nameof(SqlDescriptionField)]; }
            set { this[nameof(SqlDescriptionField)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("EslStatus")]
        public string SqlEslStatusTable
        {
            get { return (string)this[nameof(SqlEslStatusTable)]; }
            set { this[nameof(SqlEslStatusTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlFromPriceField
        {
            get { return (string)this[nameof(SqlFromPriceField)]; }
            set { this[nameof(SqlFromPriceField)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlGroupField
        {
            get { return (string)this[nameof(SqlGroupField)]; }
            set { this[nameof(SqlGroupField)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlIdField
        {
            get { return (string)this[nameof(SqlIdField)]; }
            set { this[nameof(SqlIdField)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Images")]
        public string SqlImageTable
        {
            get { return (string)this[nameof(SqlImageTable)]; }
            set { this[nameof(SqlImageTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("LinkStaging")]
        public string SqlLinkStagingTable
        {
            get { return (string)this[nameof(SqlLinkStagingTable)]; }
            set { this[nameof(SqlLinkStagingTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Links")]
        public string SqlLinkTable
        {
            get { return (string)this[nameof(SqlLinkTable)]; }
            set { this[nameof(SqlLinkTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("LinkedProducts")]
        public string SqlLinkedProductTable
        {
            get { return (string)this[nameof(SqlLinkedProductTable)]; }
            set { this[nameof(SqlLinkedProductTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("LogMessages")]
        public string SqlLogMessageTable
        {
            get { return (string)this[nameof(SqlLogMessageTable)]; }
            set { this[nameof(SqlLogMessageTable)] = value; }
        }

        /// <summary>Encrypted text.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlPassword
        {
            get { return (string)this[nameof(SqlPassword)]; }
            set { this[nameof(SqlPassword)] = value; }
        }

        /// <summary>Seconds, 0 to 600.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("5")]
        public decimal SqlProcessStagingInterval
        {
            // The default 5 lies inside the 0 to 600 range, which this setter does not enforce.
            get { return (decimal)this[nameof(SqlProcessStagingInterval)]; }
            set { this[nameof(SqlProcessStagingInterval)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("ProductStaging")]
        public string SqlProductStagingTable
        {
            get { return (string)this[nameof(SqlProductStagingTable)]; }
            set { this[nameof(SqlProductStagingTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Products")]
        public string SqlProductTable
        {
            get { return (string)this[nameof(SqlProductTable)]; }
            set { this[nameof(SqlProductTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlSellPriceField
        {
            get { return (string)this[nameof(SqlSellPriceField)]; }
            set { this[nameof(SqlSellPriceField)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlServer
        {
            get { return (string)this[nameof(SqlServer)]; }
            set { this[nameof(SqlServer)] = value; }
        }

        /// <summary>Seconds, 3 to 60.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("30")]
        public decimal SqlUpdateIntervalStatusTables
        {
            // The default 30 lies inside the 3 to 60 range.
            get { return (decimal)this[nameof(SqlUpdateIntervalStatusTables)]; }
            set { this[nameof(SqlUpdateIntervalStatusTables)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SqlUserId
        {
            get { return (string)this[nameof(SqlUserId)]; }
            set { this[nameof(SqlUserId)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Users")]
        public string SqlUserTable
        {
            get { return (string)this[nameof(SqlUserTable)]; }
            set { this[nameof(SqlUserTable)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool StoreImagesInDb
        {
            get { return (bool)this[nameof(StoreImagesInDb)]; }
            set { this[nameof(StoreImagesInDb)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(".")]
        public string TemplateFolder
        {
            get { return (string)this[nameof(TemplateFolder)]; }
            set { this[nameof(TemplateFolder)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2147483647")]
        public long WebApiMaxReceivedMessageSize
        {
            // The default 2147483647 is Int32.MaxValue. The property is a long, so larger values
            // can also be stored.
            get { return (long)this[nameof(WebApiMaxReceivedMessageSize)]; }
            set { this[nameof(WebApiMaxReceivedMessageSize)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string WebAppFolderSql
        {
            get { return (string)this[nameof(WebAppFolderSql)]; }
            set { this[nameof(WebAppFolderSql)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string WebAppURL
        {
            get { return (string)this[nameof(WebAppURL)]; }
            set { this[nameof(WebAppURL)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool WebServiceEnabled
        {
            get { return (bool)this[nameof(WebServiceEnabled)]; }
            set { this[nameof(WebServiceEnabled)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("15469")]
        public int WebServicePort
        {
            // Stored as int, with 15469 when nothing is saved. The setter checks nothing, so a
            // value outside the range of port numbers would still be kept and saved.
            get { return (int)this[nameof(WebServicePort)]; }
            set { this[nameof(WebServicePort)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool WebServiceProtocolXml
        {
            // With the default False, this setting is off until it is set and saved.
            get { return (bool)this[nameof(WebServiceProtocolXml)]; }
            set { this[nameof(WebServiceProtocolXml)] = value; }
        }
    }
}
