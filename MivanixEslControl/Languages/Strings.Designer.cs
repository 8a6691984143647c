namespace Mivanix.EslControl.Languages {
    /// <summary>
    ///   A strongly-typed resource class over Strings.resx: the texts of the program's windows.
    ///   Keep it in step with the .resx. Besides these properties the program reads the
    ///   ColumnHeader* keys by name through <see cref="ResourceManager"/>.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        ///   Protected, so that the program can reach these texts through a class of its own
        ///   namespace that derives from this one.
        /// </summary>
        protected internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Mivanix.EslControl.Languages.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string ButtonAdd {
            get {
                return ResourceManager.GetString("ButtonAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply.
        /// </summary>
        public static string ButtonApply {
            get {
                return ResourceManager.GetString("ButtonApply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string ButtonCancel {
            get {
                return ResourceManager.GetString("ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Link to item.
        /// </summary>
        public static string ButtonCopyMAC {
            get {
                return ResourceManager.GetString("ButtonCopyMAC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivate ESLs.
        /// </summary>
        public static string ButtonDeactivate {
            get {
                return ResourceManager.GetString("ButtonDeactivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Energy Scan.
        /// </summary>
        public static string ButtonEnergyScan {
            get {
                return ResourceManager.GetString("ButtonEnergyScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find.
        /// </summary>
        public static string ButtonFind {
            get {
                return ResourceManager.GetString("ButtonFind", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string ButtonOk {
            get {
                return ResourceManager.GetString("ButtonOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reactivate ESLs.
        /// </summary>
        public static string ButtonReactivateEsl {
            get {
                return ResourceManager.GetString("ButtonReactivateEsl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reload.
        /// </summary>
        public static string ButtonReload {
            get {
                return ResourceManager.GetString("ButtonReload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string ButtonReset {
            get {
                return ResourceManager.GetString("ButtonReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RF Test mode.
        /// </summary>
        public static string ButtonRfTest {
            get {
                return ResourceManager.GetString("ButtonRfTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Changes.
        /// </summary>
        public static string ButtonSaveChanges {
            get {
                return ResourceManager.GetString("ButtonSaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan.
        /// </summary>
        public static string ButtonScan {
            get {
                return ResourceManager.GetString("ButtonScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select.
        /// </summary>
        public static string ButtonSelect {
            get {
                return ResourceManager.GetString("ButtonSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start.
        /// </summary>
        public static string ButtonStart {
            get {
                return ResourceManager.GetString("ButtonStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start RF Test.
        /// </summary>
        public static string ButtonStartRfTest {
            get {
                return ResourceManager.GetString("ButtonStartRfTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop.
        /// </summary>
        public static string ButtonStop {
            get {
                return ResourceManager.GetString("ButtonStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop RF Test.
        /// </summary>
        public static string ButtonStopRfTest {
            get {
                return ResourceManager.GetString("ButtonStopRfTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View.
        /// </summary>
        public static string ButtonView {
            get {
                return ResourceManager.GetString("ButtonView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MAC address range.
        /// </summary>
        public static string CheckBoxAddressRange {
            get {
                return ResourceManager.GetString("CheckBoxAddressRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default image after unlinking.
        /// </summary>
        public static string CheckBoxUnlinkAction {
            get {
                return ResourceManager.GetString("CheckBoxUnlinkAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backlight.
        /// </summary>
        public static string ColumnHeaderBacklight {
            get {
                return ResourceManager.GetString("ColumnHeaderBacklight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base Station.
        /// </summary>
        public static string ColumnHeaderBaseStation {
            get {
                return ResourceManager.GetString("ColumnHeaderBaseStation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Battery.
        /// </summary>
        public static string ColumnHeaderBatteryStatus {
            get {
                return ResourceManager.GetString("ColumnHeaderBatteryStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voltage.
        /// </summary>
        public static string ColumnHeaderBatteryVoltage {
            get {
                return ResourceManager.GetString("ColumnHeaderBatteryVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Boot Counter.
        /// </summary>
        public static string ColumnHeaderBootCounter {
            get {
                return ResourceManager.GetString("ColumnHeaderBootCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel.
        /// </summary>
        public static string ColumnHeaderChannel {
            get {
                return ResourceManager.GetString("ColumnHeaderChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string ColumnHeaderDescription {
            get {
                return ResourceManager.GetString("ColumnHeaderDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Options.
        /// </summary>
        public static string ColumnHeaderDisplayOptions {
            get {
                return ResourceManager.GetString("ColumnHeaderDisplayOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ESLs.
        /// </summary>
        public static string ColumnHeaderEsls {
            get {
                return ResourceManager.GetString("ColumnHeaderEsls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Status.
        /// </summary>
        public static string ColumnHeaderFirmwareStatus {
            get {
                return ResourceManager.GetString("ColumnHeaderFirmwareStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Sub Version.
        /// </summary>
        public static string ColumnHeaderFirmwareSubVersion {
            get {
                return ResourceManager.GetString("ColumnHeaderFirmwareSubVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Version.
        /// </summary>
        public static string ColumnHeaderFirmwareVersion {
            get {
                return ResourceManager.GetString("ColumnHeaderFirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string ColumnHeaderGroup {
            get {
                return ResourceManager.GetString("ColumnHeaderGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unique ID.
        /// </summary>
        public static string ColumnHeaderId {
            get {
                return ResourceManager.GetString("ColumnHeaderId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image File.
        /// </summary>
        public static string ColumnHeaderImageFile {
            get {
                return ResourceManager.GetString("ColumnHeaderImageFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image ID (ESL).
        /// </summary>
        public static string ColumnHeaderImageIdEsl {
            get {
                return ResourceManager.GetString("ColumnHeaderImageIdEsl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image ID (Local).
        /// </summary>
        public static string ColumnHeaderImageIdLocal {
            get {
                return ResourceManager.GetString("ColumnHeaderImageIdLocal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Status.
        /// </summary>
        public static string ColumnHeaderImageStatus {
            get {
                return ResourceManager.GetString("ColumnHeaderImageStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP Address.
        /// </summary>
        public static string ColumnHeaderIpAddress {
            get {
                return ResourceManager.GetString("ColumnHeaderIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LAN ID.
        /// </summary>
        public static string ColumnHeaderLanId {
            get {
                return ResourceManager.GetString("ColumnHeaderLanId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Image.
        /// </summary>
        public static string ColumnHeaderLastImage {
            get {
                return ResourceManager.GetString("ColumnHeaderLastImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Info.
        /// </summary>
        public static string ColumnHeaderLastInfo {
            get {
                return ResourceManager.GetString("ColumnHeaderLastInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Poll.
        /// </summary>
        public static string ColumnHeaderLastPoll {
            get {
                return ResourceManager.GetString("ColumnHeaderLastPoll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LED Options.
        /// </summary>
        public static string ColumnHeaderLedOptions {
            get {
                return ResourceManager.GetString("ColumnHeaderLedOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LQI.
        /// </summary>
        public static string ColumnHeaderLqi {
            get {
                return ResourceManager.GetString("ColumnHeaderLqi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LQI Rx.
        /// </summary>
        public static string ColumnHeaderLqiRx {
            get {
                return ResourceManager.GetString("ColumnHeaderLqiRx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MAC Address.
        /// </summary>
        public static string ColumnHeaderMacAddress {
            get {
                return ResourceManager.GetString("ColumnHeaderMacAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model.
        /// </summary>
        public static string ColumnHeaderModel {
            get {
                return ResourceManager.GetString("ColumnHeaderModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string ColumnHeaderName {
            get {
                return ResourceManager.GetString("ColumnHeaderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NFC Options.
        /// </summary>
        public static string ColumnHeaderNfcOptions {
            get {
                return ResourceManager.GetString("ColumnHeaderNfcOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PAN ID.
        /// </summary>
        public static string ColumnHeaderPanId {
            get {
                return ResourceManager.GetString("ColumnHeaderPanId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Poll Interval.
        /// </summary>
        public static string ColumnHeaderPollInterval {
            get {
                return ResourceManager.GetString("ColumnHeaderPollInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Poll Timeout.
        /// </summary>
        public static string ColumnHeaderPollTimeout {
            get {
                return ResourceManager.GetString("ColumnHeaderPollTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port.
        /// </summary>
        public static string ColumnHeaderPort {
            get {
                return ResourceManager.GetString("ColumnHeaderPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Roaming.
        /// </summary>
        public static string ColumnHeaderRoaming {
            get {
                return ResourceManager.GetString("ColumnHeaderRoaming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Channels.
        /// </summary>
        public static string ColumnHeaderScanChannels {
            get {
                return ResourceManager.GetString("ColumnHeaderScanChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Interval.
        /// </summary>
        public static string ColumnHeaderScanInterval {
            get {
                return ResourceManager.GetString("ColumnHeaderScanInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string ColumnHeaderStatus {
            get {
                return ResourceManager.GetString("ColumnHeaderStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string ColumnHeaderTemperature {
            get {
                return ResourceManager.GetString("ColumnHeaderTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variant.
        /// </summary>
        public static string ColumnHeaderVariant {
            get {
                return ResourceManager.GetString("ColumnHeaderVariant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string ColumnHeaderVersion {
            get {
                return ResourceManager.GetString("ColumnHeaderVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All.
        /// </summary>
        public static string ComboBoxAll {
            get {
                return ResourceManager.GetString("ComboBoxAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flipped.
        /// </summary>
        public static string ComboBoxDisplayOptionFlipped {
            get {
                return ResourceManager.GetString("ComboBoxDisplayOptionFlipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string ComboBoxDisplayOptionNormal {
            get {
                return ResourceManager.GetString("ComboBoxDisplayOptionNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear LAN ID.
        /// </summary>
        public static string ComboBoxEslActionClearLanId {
            get {
                return ResourceManager.GetString("ComboBoxEslActionClearLanId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivate.
        /// </summary>
        public static string ComboBoxEslActionDeactivate {
            get {
                return ResourceManager.GetString("ComboBoxEslActionDeactivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show default image.
        /// </summary>
        public static string ComboBoxEslActionDefaultImage {
            get {
                return ResourceManager.GetString("ComboBoxEslActionDefaultImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delete.
        /// </summary>
        public static string ComboBoxEslActionDelete {
            get {
                return ResourceManager.GetString("ComboBoxEslActionDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Factory default.
        /// </summary>
        public static string ComboBoxEslActionFactoryDefault {
            get {
                return ResourceManager.GetString("ComboBoxEslActionFactoryDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kick from base station.
        /// </summary>
        public static string ComboBoxEslActionKickFromBs {
            get {
                return ResourceManager.GetString("ComboBoxEslActionKickFromBs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Link.
        /// </summary>
        public static string ComboBoxEslActionLink {
            get {
                return ResourceManager.GetString("ComboBoxEslActionLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move to base station.
        /// </summary>
        public static string ComboBoxEslActionMoveToBs {
            get {
                return ResourceManager.GetString("ComboBoxEslActionMoveToBs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Program MAC address.
        /// </summary>
        public static string ComboBoxEslActionProgramMac {
            get {
                return ResourceManager.GetString("ComboBoxEslActionProgramMac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reassociate.
        /// </summary>
        public static string ComboBoxEslActionReassociate {
            get {
                return ResourceManager.GetString("ComboBoxEslActionReassociate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Refresh image.
        /// </summary>
        public static string ComboBoxEslActionRefreshImage {
            get {
                return ResourceManager.GetString("ComboBoxEslActionRefreshImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request settings.
        /// </summary>
        public static string ComboBoxEslActionRequestSettings {
            get {
                return ResourceManager.GetString("ComboBoxEslActionRequestSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resend image.
        /// </summary>
        public static string ComboBoxEslActionResendImage {
            get {
                return ResourceManager.GetString("ComboBoxEslActionResendImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string ComboBoxEslActionReset {
            get {
                return ResourceManager.GetString("ComboBoxEslActionReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RF test.
        /// </summary>
        public static string ComboBoxEslActionRfTest {
            get {
                return ResourceManager.GetString("ComboBoxEslActionRfTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set LAN ID.
        /// </summary>
        public static string ComboBoxEslActionSetLanId {
            get {
                return ResourceManager.GetString("ComboBoxEslActionSetLanId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Store image.
        /// </summary>
        public static string ComboBoxEslActionStoreImage {
            get {
                return ResourceManager.GetString("ComboBoxEslActionStoreImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlink.
        /// </summary>
        public static string ComboBoxEslActionUnlink {
            get {
                return ResourceManager.GetString("ComboBoxEslActionUnlink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select model.
        /// </summary>
        public static string ComboBoxModel {
            get {
                return ResourceManager.GetString("ComboBoxModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial Ports.
        /// </summary>
        public static string ComboBoxSerialPort {
            get {
                return ResourceManager.GetString("ComboBoxSerialPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show active.
        /// </summary>
        public static string ComboBoxShowActive {
            get {
                return ResourceManager.GetString("ComboBoxShowActive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show active and linked.
        /// </summary>
        public static string ComboBoxShowActiveLinked {
            get {
                return ResourceManager.GetString("ComboBoxShowActiveLinked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show all.
        /// </summary>
        public static string ComboBoxShowAll {
            get {
                return ResourceManager.GetString("ComboBoxShowAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show inactive.
        /// </summary>
        public static string ComboBoxShowInactive {
            get {
                return ResourceManager.GetString("ComboBoxShowInactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show linked.
        /// </summary>
        public static string ComboBoxShowLinked {
            get {
                return ResourceManager.GetString("ComboBoxShowLinked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show pending.
        /// </summary>
        public static string ComboBoxShowPending {
            get {
                return ResourceManager.GetString("ComboBoxShowPending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show unlinked.
        /// </summary>
        public static string ComboBoxShowUnlinked {
            get {
                return ResourceManager.GetString("ComboBoxShowUnlinked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communication.
        /// </summary>
        public static string GroupBoxCommunication {
            get {
                return ResourceManager.GetString("GroupBoxCommunication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration.
        /// </summary>
        public static string GroupBoxConfiguration {
            get {
                return ResourceManager.GetString("GroupBoxConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivate.
        /// </summary>
        public static string GroupBoxDeactivate {
            get {
                return ResourceManager.GetString("GroupBoxDeactivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Example data.
        /// </summary>
        public static string GroupBoxExampleData {
            get {
                return ResourceManager.GetString("GroupBoxExampleData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Update.
        /// </summary>
        public static string GroupBoxFirmwareUpdate {
            get {
                return ResourceManager.GetString("GroupBoxFirmwareUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Templates found.
        /// </summary>
        public static string GroupBoxFoundTemplates {
            get {
                return ResourceManager.GetString("GroupBoxFoundTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Links.
        /// </summary>
        public static string GroupBoxLinks {
            get {
                return ResourceManager.GetString("GroupBoxLinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Product Data.
        /// </summary>
        public static string GroupBoxProductData {
            get {
                return ResourceManager.GetString("GroupBoxProductData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setup.
        /// </summary>
        public static string GroupBoxSetup {
            get {
                return ResourceManager.GetString("GroupBoxSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test Mode.
        /// </summary>
        public static string GroupBoxTestMode {
            get {
                return ResourceManager.GetString("GroupBoxTestMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Associate interval (sec).
        /// </summary>
        public static string LabelAssociateInterval {
            get {
                return ResourceManager.GetString("LabelAssociateInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Barcode.
        /// </summary>
        public static string LabelBarcodeField {
            get {
                return ResourceManager.GetString("LabelBarcodeField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base Station Status Table.
        /// </summary>
        public static string LabelBaseStationTable {
            get {
                return ResourceManager.GetString("LabelBaseStationTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RF Channel :.
        /// </summary>
        public static string LabelChannel {
            get {
                return ResourceManager.GetString("LabelChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Channel.
        /// </summary>
        public static string LabelChannelSelect {
            get {
                return ResourceManager.GetString("LabelChannelSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected: {0} / Total: {1}.
        /// </summary>
        public static string LabelCountTotal {
            get {
                return ResourceManager.GetString("LabelCountTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CSV parser.
        /// </summary>
        public static string LabelCsvParser {
            get {
                return ResourceManager.GetString("LabelCsvParser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Culture Info.
        /// </summary>
        public static string LabelCultureInfo {
            get {
                return ResourceManager.GetString("LabelCultureInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Currency Symbol.
        /// </summary>
        public static string LabelCurrency {
            get {
                return ResourceManager.GetString("LabelCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current image:.
        /// </summary>
        public static string LabelCurrentImage {
            get {
                return ResourceManager.GetString("LabelCurrentImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database.
        /// </summary>
        public static string LabelDatabase {
            get {
                return ResourceManager.GetString("LabelDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database Format:.
        /// </summary>
        public static string LabelDbFormat {
            get {
                return ResourceManager.GetString("LabelDbFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decimal Symbol.
        /// </summary>
        public static string LabelDecimalSymbol {
            get {
                return ResourceManager.GetString("LabelDecimalSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string LabelDescriptionField {
            get {
                return ResourceManager.GetString("LabelDescriptionField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discount %.
        /// </summary>
        public static string LabelDiscountField {
            get {
                return ResourceManager.GetString("LabelDiscountField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display orientation.
        /// </summary>
        public static string LabelDisplayOrientation {
            get {
                return ResourceManager.GetString("LabelDisplayOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Duration (sec).
        /// </summary>
        public static string LabelDurationSelect {
            get {
                return ResourceManager.GetString("LabelDurationSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ESL Status Table.
        /// </summary>
        public static string LabelEslStatusTable {
            get {
                return ResourceManager.GetString("LabelEslStatusTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ethernet Settings :.
        /// </summary>
        public static string LabelEthernetSettings {
            get {
                return ResourceManager.GetString("LabelEthernetSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Numbers.
        /// </summary>
        public static string LabelFieldNumbers {
            get {
                return ResourceManager.GetString("LabelFieldNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Separator.
        /// </summary>
        public static string LabelFieldSeparator {
            get {
                return ResourceManager.GetString("LabelFieldSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From Price.
        /// </summary>
        public static string LabelFromPriceField {
            get {
                return ResourceManager.GetString("LabelFromPriceField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string LabelGroupField {
            get {
                return ResourceManager.GetString("LabelGroupField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Folder.
        /// </summary>
        public static string LabelImageFolder {
            get {
                return ResourceManager.GetString("LabelImageFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Folder.
        /// </summary>
        public static string LabelInputFolder {
            get {
                return ResourceManager.GetString("LabelInputFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP Address :.
        /// </summary>
        public static string LabelIpAddress {
            get {
                return ResourceManager.GetString("LabelIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Leading Zero.
        /// </summary>
        public static string LabelLeadingZero {
            get {
                return ResourceManager.GetString("LabelLeadingZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Link Table.
        /// </summary>
        public static string LabelLinkTables {
            get {
                return ResourceManager.GetString("LabelLinkTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local name :.
        /// </summary>
        public static string LabelLocalName {
            get {
                return ResourceManager.GetString("LabelLocalName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log Message Table.
        /// </summary>
        public static string LabelLogMessageTable {
            get {
                return ResourceManager.GetString("LabelLogMessageTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MAC:.
        /// </summary>
        public static string LabelMac {
            get {
                return ResourceManager.GetString("LabelMac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model :.
        /// </summary>
        public static string LabelModel {
            get {
                return ResourceManager.GetString("LabelModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ESL Server is still running. Double-click the icon to open it..
        /// </summary>
        public static string LabelNotifyIconBalloonTip {
            get {
                return ResourceManager.GetString("LabelNotifyIconBalloonTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Folder.
        /// </summary>
        public static string LabelOutputFolder {
            get {
                return ResourceManager.GetString("LabelOutputFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PAN / LAN ID :.
        /// </summary>
        public static string LabelPanId {
            get {
                return ResourceManager.GetString("LabelPanId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string LabelPassword {
            get {
                return ResourceManager.GetString("LabelPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Poll - Info ratio (1 : x).
        /// </summary>
        public static string LabelPollInfoRatio {
            get {
                return ResourceManager.GetString("LabelPollInfoRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min. Poll interval (sec).
        /// </summary>
        public static string LabelPollInterval {
            get {
                return ResourceManager.GetString("LabelPollInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Poll time out (polls).
        /// </summary>
        public static string LabelPollTimeout {
            get {
                return ResourceManager.GetString("LabelPollTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port :.
        /// </summary>
        public static string LabelPortNumber {
            get {
                return ResourceManager.GetString("LabelPortNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Product Table.
        /// </summary>
        public static string LabelProductTables {
            get {
                return ResourceManager.GetString("LabelProductTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pending / Total :.
        /// </summary>
        public static string LabelProgressStatus {
            get {
                return ResourceManager.GetString("LabelProgressStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resetting base station....
        /// </summary>
        public static string LabelResetBaseStation {
            get {
                return ResourceManager.GetString("LabelResetBaseStation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan channels.
        /// </summary>
        public static string LabelScanChannels {
            get {
                return ResourceManager.GetString("LabelScanChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sell Price.
        /// </summary>
        public static string LabelSelPriceField {
            get {
                return ResourceManager.GetString("LabelSelPriceField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select action:.
        /// </summary>
        public static string LabelSelectAction {
            get {
                return ResourceManager.GetString("LabelSelectAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server address.
        /// </summary>
        public static string LabelSqlServer {
            get {
                return ResourceManager.GetString("LabelSqlServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Link Staging Table.
        /// </summary>
        public static string LabelStagingTableLinks {
            get {
                return ResourceManager.GetString("LabelStagingTableLinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Product Staging Table.
        /// </summary>
        public static string LabelStagingTableProduct {
            get {
                return ResourceManager.GetString("LabelStagingTableProduct", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template Folder.
        /// </summary>
        public static string LabelTemplateFolder {
            get {
                return ResourceManager.GetString("LabelTemplateFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test started.
        /// </summary>
        public static string LabelTestStarted {
            get {
                return ResourceManager.GetString("LabelTestStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unique ID.
        /// </summary>
        public static string LabelUidField {
            get {
                return ResourceManager.GetString("LabelUidField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User ID.
        /// </summary>
        public static string LabelUserId {
            get {
                return ResourceManager.GetString("LabelUserId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for the ESL to respond....
        /// </summary>
        public static string LabelWaitRf {
            get {
                return ResourceManager.GetString("LabelWaitRf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel {0}.
        /// </summary>
        public static string ListBoxScanChannel {
            get {
                return ResourceManager.GetString("ListBoxScanChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnecting ESLs....
        /// </summary>
        public static string MessageDisconnectEsls {
            get {
                return ResourceManager.GetString("MessageDisconnectEsls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string MessageError {
            get {
                return ResourceManager.GetString("MessageError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        public static string MessageInformation {
            get {
                return ResourceManager.GetString("MessageInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading links.
        /// </summary>
        public static string MessageLoadingLinks {
            get {
                return ResourceManager.GetString("MessageLoadingLinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading products.
        /// </summary>
        public static string MessageLoadingProducts {
            get {
                return ResourceManager.GetString("MessageLoadingProducts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to not found.
        /// </summary>
        public static string MessageNotFound {
            get {
                return ResourceManager.GetString("MessageNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nothing to save.
        /// </summary>
        public static string MessageNothingToSave {
            get {
                return ResourceManager.GetString("MessageNothingToSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong user name or password.
        /// </summary>
        public static string MessagePasswordWrong {
            get {
                return ResourceManager.GetString("MessagePasswordWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to reprocess all links?.
        /// </summary>
        public static string MessageReprocessLinks {
            get {
                return ResourceManager.GetString("MessageReprocessLinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error saving links.
        /// </summary>
        public static string MessageSavingLinks {
            get {
                return ResourceManager.GetString("MessageSavingLinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error saving products.
        /// </summary>
        public static string MessageSavingProducts {
            get {
                return ResourceManager.GetString("MessageSavingProducts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string MessageWarning {
            get {
                return ResourceManager.GetString("MessageWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Echo.
        /// </summary>
        public static string RadioButtonEcho {
            get {
                return ResourceManager.GetString("RadioButtonEcho", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receive.
        /// </summary>
        public static string RadioButtonReveive {
            get {
                return ResourceManager.GetString("RadioButtonReveive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transmit.
        /// </summary>
        public static string RadioButtonTransmit {
            get {
                return ResourceManager.GetString("RadioButtonTransmit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base Stations.
        /// </summary>
        public static string TabPageBaseStations {
            get {
                return ResourceManager.GetString("TabPageBaseStations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data.
        /// </summary>
        public static string TabPageData {
            get {
                return ResourceManager.GetString("TabPageData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ESLs.
        /// </summary>
        public static string TabPageEsls {
            get {
                return ResourceManager.GetString("TabPageEsls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        public static string TabPageSettings {
            get {
                return ResourceManager.GetString("TabPageSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Templates.
        /// </summary>
        public static string TabPageTemplates {
            get {
                return ResourceManager.GetString("TabPageTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closing.
        /// </summary>
        public static string TitleClosing {
            get {
                return ResourceManager.GetString("TitleClosing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deactivate ESLs / Change IEEE address.
        /// </summary>
        public static string TitleDeactivate {
            get {
                return ResourceManager.GetString("TitleDeactivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discovering....
        /// </summary>
        public static string TitleDiscover {
            get {
                return ResourceManager.GetString("TitleDiscover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ESL Server.
        /// </summary>
        public static string TitleMain {
            get {
                return ResourceManager.GetString("TitleMain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RF Test.
        /// </summary>
        public static string TitleRfTest {
            get {
                return ResourceManager.GetString("TitleRfTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected links / total links.
        /// </summary>
        public static string ToolTipLabels {
            get {
                return ResourceManager.GetString("ToolTipLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected products / total products.
        /// </summary>
        public static string ToolTipProductData {
            get {
                return ResourceManager.GetString("ToolTipProductData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Every ESL that polls within the selected address range will be deactivated. Do you want to continue?.
        /// </summary>
        public static string WarningDeactivateMessage {
            get {
                return ResourceManager.GetString("WarningDeactivateMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daily at:.
        /// </summary>
        public static string labelDaily {
            get {
                return ResourceManager.GetString("labelDaily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interval:.
        /// </summary>
        public static string labelInterval {
            get {
                return ResourceManager.GetString("labelInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Roaming (LAN ID must be set on EBS and ESL).
        /// </summary>
        public static string labelRoaming {
            get {
                return ResourceManager.GetString("labelRoaming", resourceCulture);
            }
        }
    }
}
