namespace DataBrowser.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.6.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DataPath {
            get {
                return ((string)(this["DataPath"]));
            }
            set {
                this["DataPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UpgradeRequired {
            get {
                return ((bool)(this["UpgradeRequired"]));
            }
            set {
                this["UpgradeRequired"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0, 0, 0")]
        public global::System.Drawing.Rectangle MainWindowBounds {
            get {
                return ((global::System.Drawing.Rectangle)(this["MainWindowBounds"]));
            }
            set {
                this["MainWindowBounds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("248")]
        public int TreeWidth {
            get {
                return ((int)(this["TreeWidth"]));
            }
            set {
                this["TreeWidth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string gridLayout {
            get {
                return ((string)(this["gridLayout"]));
            }
            set {
                this["gridLayout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("0.02")]
        public decimal CorrelationWindow {
            get {
                return ((decimal)(this["CorrelationWindow"]));
            }
            set {
                this["CorrelationWindow"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoReadCompounds {
            get {
                return ((bool)(this["AutoReadCompounds"]));
            }
            set {
                this["AutoReadCompounds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoCorrelatePeaks {
            get {
                return ((bool)(this["AutoCorrelatePeaks"]));
            }
            set {
                this["AutoCorrelatePeaks"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LimsPath {
            get {
                return ((string)(this["LimsPath"]));
            }
            set {
                this["LimsPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SubFolders {
            get {
                return ((bool)(this["SubFolders"]));
            }
            set {
                this["SubFolders"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FindText {
            get {
                return ((string)(this["FindText"]));
            }
            set {
                this["FindText"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ColumnsOrderReview {
            get {
                return ((string)(this["ColumnsOrderReview"]));
            }
            set {
                this["ColumnsOrderReview"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ColumnsOrderExport {
            get {
                return ((string)(this["ColumnsOrderExport"]));
            }
            set {
                this["ColumnsOrderExport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("Name")]
        public string SortCompounds {
            get {
                return ((string)(this["SortCompounds"]));
            }
            set {
                this["SortCompounds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LoadAndSaveColumnSettingsFromMethod {
            get {
                return ((bool)(this["LoadAndSaveColumnSettingsFromMethod"]));
            }
            set {
                this["LoadAndSaveColumnSettingsFromMethod"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int AreaDecimal {
            get {
                return ((int)(this["AreaDecimal"]));
            }
            set {
                this["AreaDecimal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int HeightDecimal {
            get {
                return ((int)(this["HeightDecimal"]));
            }
            set {
                this["HeightDecimal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int AmountDecimal {
            get {
                return ((int)(this["AmountDecimal"]));
            }
            set {
                this["AmountDecimal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int RtDecimal {
            get {
                return ((int)(this["RtDecimal"]));
            }
            set {
                this["RtDecimal"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MinimizedChemStationCalculation {
            get {
                return ((bool)(this["MinimizedChemStationCalculation"]));
            }
            set {
                this["MinimizedChemStationCalculation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool OpenExport {
            get {
                return ((bool)(this["OpenExport"]));
            }
            set {
                this["OpenExport"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsProviderAttribute(typeof(global::DataBrowser.MySettingsProvider))]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int R2Decimal {
            get {
                return ((int)(this["R2Decimal"]));
            }
            set {
                this["R2Decimal"] = value;
            }
        }
    }
}
