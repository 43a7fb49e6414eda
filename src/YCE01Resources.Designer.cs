namespace GARDAREL {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class YCE01Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal YCE01Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GARDAREL.YCE01Resources", typeof(YCE01Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string CaptionInitialize {
            get {
                return ResourceManager.GetString("CaptionInitialize", resourceCulture);
            }
        }
        
        internal static string CaptionLoggerDataDownload {
            get {
                return ResourceManager.GetString("CaptionLoggerDataDownload", resourceCulture);
            }
        }
        
        internal static string CaptionLoggerDataErase {
            get {
                return ResourceManager.GetString("CaptionLoggerDataErase", resourceCulture);
            }
        }
        
        internal static string CaptionLoggerDataTransfer {
            get {
                return ResourceManager.GetString("CaptionLoggerDataTransfer", resourceCulture);
            }
        }
        
        internal static string CaptionPassword {
            get {
                return ResourceManager.GetString("CaptionPassword", resourceCulture);
            }
        }
        
        internal static string CaptionPrintToFile {
            get {
                return ResourceManager.GetString("CaptionPrintToFile", resourceCulture);
            }
        }
        
        internal static string CaptionProgramToRadio {
            get {
                return ResourceManager.GetString("CaptionProgramToRadio", resourceCulture);
            }
        }
        
        internal static string CaptionReadFromRadio {
            get {
                return ResourceManager.GetString("CaptionReadFromRadio", resourceCulture);
            }
        }
        
        internal static string CaptionStart {
            get {
                return ResourceManager.GetString("CaptionStart", resourceCulture);
            }
        }
        
        internal static string CaptionStart00 {
            get {
                return ResourceManager.GetString("CaptionStart00", resourceCulture);
            }
        }
        
        internal static string CaptionStart01 {
            get {
                return ResourceManager.GetString("CaptionStart01", resourceCulture);
            }
        }
        
        internal static string CaptionStartModel {
            get {
                return ResourceManager.GetString("CaptionStartModel", resourceCulture);
            }
        }

        internal static byte[] CommGpsReset {
            get {
                object obj = ResourceManager.GetObject("CommGpsReset", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] ConfigurationReset {
            get {
                object obj = ResourceManager.GetObject("ConfigurationReset", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string DefaultFile {
            get {
                return ResourceManager.GetString("DefaultFile", resourceCulture);
            }
        }
        
        internal static string Dialog00_01 {
            get {
                return ResourceManager.GetString("Dialog00_01", resourceCulture);
            }
        }
        
        internal static string Dialog00_02 {
            get {
                return ResourceManager.GetString("Dialog00_02", resourceCulture);
            }
        }
        
        internal static string Dialog00_03 {
            get {
                return ResourceManager.GetString("Dialog00_03", resourceCulture);
            }
        }
        
        internal static string Dialog00_04 {
            get {
                return ResourceManager.GetString("Dialog00_04", resourceCulture);
            }
        }
        
        internal static string Dialog00_05 {
            get {
                return ResourceManager.GetString("Dialog00_05", resourceCulture);
            }
        }
        
        internal static string Dialog00_06 {
            get {
                return ResourceManager.GetString("Dialog00_06", resourceCulture);
            }
        }
        
        internal static string Dialog00_07 {
            get {
                return ResourceManager.GetString("Dialog00_07", resourceCulture);
            }
        }
        
        internal static string Dialog00_08 {
            get {
                return ResourceManager.GetString("Dialog00_08", resourceCulture);
            }
        }
        
        internal static string Dialog00_09 {
            get {
                return ResourceManager.GetString("Dialog00_09", resourceCulture);
            }
        }
        
        internal static string Dialog00_10 {
            get {
                return ResourceManager.GetString("Dialog00_10", resourceCulture);
            }
        }
        
        internal static string Dialog00_11 {
            get {
                return ResourceManager.GetString("Dialog00_11", resourceCulture);
            }
        }
        
        internal static string Dialog00_12 {
            get {
                return ResourceManager.GetString("Dialog00_12", resourceCulture);
            }
        }
        
        internal static string Dialog00_13 {
            get {
                return ResourceManager.GetString("Dialog00_13", resourceCulture);
            }
        }
        
        internal static string Dialog00_14 {
            get {
                return ResourceManager.GetString("Dialog00_14", resourceCulture);
            }
        }
        
        internal static string Dialog00_15 {
            get {
                return ResourceManager.GetString("Dialog00_15", resourceCulture);
            }
        }
        
        internal static string Dialog00_16 {
            get {
                return ResourceManager.GetString("Dialog00_16", resourceCulture);
            }
        }
        
        internal static string Dialog00_17 {
            get {
                return ResourceManager.GetString("Dialog00_17", resourceCulture);
            }
        }
        
        internal static string Dialog00_18 {
            get {
                return ResourceManager.GetString("Dialog00_18", resourceCulture);
            }
        }
        
        internal static string Dialog00_23 {
            get {
                return ResourceManager.GetString("Dialog00_23", resourceCulture);
            }
        }
        
        internal static string Dialog01_01 {
            get {
                return ResourceManager.GetString("Dialog01_01", resourceCulture);
            }
        }
        
        internal static string Dialog01_02 {
            get {
                return ResourceManager.GetString("Dialog01_02", resourceCulture);
            }
        }
        
        internal static string Dialog01_03 {
            get {
                return ResourceManager.GetString("Dialog01_03", resourceCulture);
            }
        }
        
        internal static string Dialog01_05 {
            get {
                return ResourceManager.GetString("Dialog01_05", resourceCulture);
            }
        }
        
        internal static string Dialog01_06 {
            get {
                return ResourceManager.GetString("Dialog01_06", resourceCulture);
            }
        }
        
        internal static string Dialog01_07 {
            get {
                return ResourceManager.GetString("Dialog01_07", resourceCulture);
            }
        }
        
        internal static string Dialog01_08 {
            get {
                return ResourceManager.GetString("Dialog01_08", resourceCulture);
            }
        }
        
        internal static string Dialog01_11 {
            get {
                return ResourceManager.GetString("Dialog01_11", resourceCulture);
            }
        }
        
        internal static string Dialog01_14 {
            get {
                return ResourceManager.GetString("Dialog01_14", resourceCulture);
            }
        }
        
        internal static string Dialog01_15 {
            get {
                return ResourceManager.GetString("Dialog01_15", resourceCulture);
            }
        }
        
        internal static string Dialog01_16 {
            get {
                return ResourceManager.GetString("Dialog01_16", resourceCulture);
            }
        }
        
        internal static string Dialog01_17 {
            get {
                return ResourceManager.GetString("Dialog01_17", resourceCulture);
            }
        }
        
        internal static string Dialog01_18 {
            get {
                return ResourceManager.GetString("Dialog01_18", resourceCulture);
            }
        }
        
        internal static string Dialog01_19 {
            get {
                return ResourceManager.GetString("Dialog01_19", resourceCulture);
            }
        }
        
        internal static string Dialog01_20 {
            get {
                return ResourceManager.GetString("Dialog01_20", resourceCulture);
            }
        }
        
        internal static string Dialog01_21 {
            get {
                return ResourceManager.GetString("Dialog01_21", resourceCulture);
            }
        }
        
        internal static string Dialog01_22 {
            get {
                return ResourceManager.GetString("Dialog01_22", resourceCulture);
            }
        }
        
        internal static string Dialog01_23 {
            get {
                return ResourceManager.GetString("Dialog01_23", resourceCulture);
            }
        }
        
        internal static string Dialog02_01 {
            get {
                return ResourceManager.GetString("Dialog02_01", resourceCulture);
            }
        }
        
        internal static string Dialog02_02 {
            get {
                return ResourceManager.GetString("Dialog02_02", resourceCulture);
            }
        }
        
        internal static string Dialog02_03 {
            get {
                return ResourceManager.GetString("Dialog02_03", resourceCulture);
            }
        }
        
        internal static string Dialog02_04 {
            get {
                return ResourceManager.GetString("Dialog02_04", resourceCulture);
            }
        }
        
        internal static string Dialog02_05 {
            get {
                return ResourceManager.GetString("Dialog02_05", resourceCulture);
            }
        }
        
        internal static string Dialog02_06 {
            get {
                return ResourceManager.GetString("Dialog02_06", resourceCulture);
            }
        }
        
        internal static string Dialog02_07 {
            get {
                return ResourceManager.GetString("Dialog02_07", resourceCulture);
            }
        }
        
        internal static string Dialog02_08 {
            get {
                return ResourceManager.GetString("Dialog02_08", resourceCulture);
            }
        }
        
        internal static string Dialog02_09 {
            get {
                return ResourceManager.GetString("Dialog02_09", resourceCulture);
            }
        }
        
        internal static string Dialog02_10 {
            get {
                return ResourceManager.GetString("Dialog02_10", resourceCulture);
            }
        }
        
        internal static string Dialog02_11 {
            get {
                return ResourceManager.GetString("Dialog02_11", resourceCulture);
            }
        }
        
        internal static string Dialog02_12 {
            get {
                return ResourceManager.GetString("Dialog02_12", resourceCulture);
            }
        }
        
        internal static string Dialog02_13 {
            get {
                return ResourceManager.GetString("Dialog02_13", resourceCulture);
            }
        }
        
        internal static string Dialog04_01 {
            get {
                return ResourceManager.GetString("Dialog04_01", resourceCulture);
            }
        }
        
        internal static string Dialog04_02 {
            get {
                return ResourceManager.GetString("Dialog04_02", resourceCulture);
            }
        }
        
        internal static string DocumentName {
            get {
                return ResourceManager.GetString("DocumentName", resourceCulture);
            }
        }
        
        internal static byte[] FactoryReset {
            get {
                object obj = ResourceManager.GetObject("FactoryReset", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] FunctionReset {
            get {
                object obj = ResourceManager.GetObject("FunctionReset", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Generic_Document {
            get {
                object obj = ResourceManager.GetObject("Generic_Document", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string GPSLogError {
            get {
                return ResourceManager.GetString("GPSLogError", resourceCulture);
            }
        }
        
        internal static string IniFileFormat {
            get {
                return ResourceManager.GetString("IniFileFormat", resourceCulture);
            }
        }
        
        internal static byte[] MemoryReset {
            get {
                object obj = ResourceManager.GetObject("MemoryReset", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string Menu01 {
            get {
                return ResourceManager.GetString("Menu01", resourceCulture);
            }
        }
        
        internal static string Menu01_01 {
            get {
                return ResourceManager.GetString("Menu01_01", resourceCulture);
            }
        }
        
        internal static string Menu01_02 {
            get {
                return ResourceManager.GetString("Menu01_02", resourceCulture);
            }
        }
        
        internal static string Menu01_03 {
            get {
                return ResourceManager.GetString("Menu01_03", resourceCulture);
            }
        }
        
        internal static string Menu02 {
            get {
                return ResourceManager.GetString("Menu02", resourceCulture);
            }
        }
        
        internal static string Menu03 {
            get {
                return ResourceManager.GetString("Menu03", resourceCulture);
            }
        }
        
        internal static string Message00_01 {
            get {
                return ResourceManager.GetString("Message00_01", resourceCulture);
            }
        }
        
        internal static string Message00_02 {
            get {
                return ResourceManager.GetString("Message00_02", resourceCulture);
            }
        }
        
        internal static string Message00_03 {
            get {
                return ResourceManager.GetString("Message00_03", resourceCulture);
            }
        }
        
        internal static string Message00_04 {
            get {
                return ResourceManager.GetString("Message00_04", resourceCulture);
            }
        }
        
        internal static string ModelNameFTA750 {
            get {
                return ResourceManager.GetString("ModelNameFTA750", resourceCulture);
            }
        }
        
        internal static string PasswordCmd {
            get {
                return ResourceManager.GetString("PasswordCmd", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap PC {
            get {
                object obj = ResourceManager.GetObject("PC", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap PrintHS {
            get {
                object obj = ResourceManager.GetObject("PrintHS", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Program_to_Radio {
            get {
                object obj = ResourceManager.GetObject("Program_to_Radio", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap Radio {
            get {
                object obj = ResourceManager.GetObject("Radio", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon Read_from_Radio {
            get {
                object obj = ResourceManager.GetObject("Read_from_Radio", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        internal static string RegName01 {
            get {
                return ResourceManager.GetString("RegName01", resourceCulture);
            }
        }
        
        internal static string RegName02 {
            get {
                return ResourceManager.GetString("RegName02", resourceCulture);
            }
        }
        
        internal static string RegName03 {
            get {
                return ResourceManager.GetString("RegName03", resourceCulture);
            }
        }
        
        internal static string RegName04 {
            get {
                return ResourceManager.GetString("RegName04", resourceCulture);
            }
        }
        
        internal static string RegName05 {
            get {
                return ResourceManager.GetString("RegName05", resourceCulture);
            }
        }
        
        internal static string RegName06 {
            get {
                return ResourceManager.GetString("RegName06", resourceCulture);
            }
        }
        
        internal static string RegSubKey {
            get {
                return ResourceManager.GetString("RegSubKey", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap Save {
            get {
                object obj = ResourceManager.GetObject("Save", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string Status01 {
            get {
                return ResourceManager.GetString("Status01", resourceCulture);
            }
        }
        
        internal static string Status02 {
            get {
                return ResourceManager.GetString("Status02", resourceCulture);
            }
        }
        
        internal static string Status03 {
            get {
                return ResourceManager.GetString("Status03", resourceCulture);
            }
        }
        
        internal static string Status04 {
            get {
                return ResourceManager.GetString("Status04", resourceCulture);
            }
        }
        
        internal static string Status05 {
            get {
                return ResourceManager.GetString("Status05", resourceCulture);
            }
        }
        
        internal static string Status06 {
            get {
                return ResourceManager.GetString("Status06", resourceCulture);
            }
        }
        
        internal static string Status07 {
            get {
                return ResourceManager.GetString("Status07", resourceCulture);
            }
        }
        
        internal static string Status08 {
            get {
                return ResourceManager.GetString("Status08", resourceCulture);
            }
        }
        
        internal static string Status09 {
            get {
                return ResourceManager.GetString("Status09", resourceCulture);
            }
        }
        
        internal static string Status10 {
            get {
                return ResourceManager.GetString("Status10", resourceCulture);
            }
        }
        
        internal static string Status11 {
            get {
                return ResourceManager.GetString("Status11", resourceCulture);
            }
        }
        
        internal static string Status12 {
            get {
                return ResourceManager.GetString("Status12", resourceCulture);
            }
        }
        
        internal static string Status13 {
            get {
                return ResourceManager.GetString("Status13", resourceCulture);
            }
        }
        
        internal static string Status14 {
            get {
                return ResourceManager.GetString("Status14", resourceCulture);
            }
        }
        
        internal static string Status15 {
            get {
                return ResourceManager.GetString("Status15", resourceCulture);
            }
        }
        
        internal static string Status16 {
            get {
                return ResourceManager.GetString("Status16", resourceCulture);
            }
        }
        
        internal static string Status17 {
            get {
                return ResourceManager.GetString("Status17", resourceCulture);
            }
        }
        
        internal static string Status18 {
            get {
                return ResourceManager.GetString("Status18", resourceCulture);
            }
        }
        
        internal static string Status19 {
            get {
                return ResourceManager.GetString("Status19", resourceCulture);
            }
        }
        
        internal static string Status20 {
            get {
                return ResourceManager.GetString("Status20", resourceCulture);
            }
        }
        
        internal static string Status21 {
            get {
                return ResourceManager.GetString("Status21", resourceCulture);
            }
        }
        
        internal static string Status22 {
            get {
                return ResourceManager.GetString("Status22", resourceCulture);
            }
        }
        
        internal static string Status23 {
            get {
                return ResourceManager.GetString("Status23", resourceCulture);
            }
        }
        
        internal static global::System.Drawing.Bitmap DALTEZO_LOGO_130212 {
            get {
                object obj = ResourceManager.GetObject("DALTEZO_LOGO_130212", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Icon GARDAREL {
            get {
                object obj = ResourceManager.GetObject("GARDAREL", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
    }
}
