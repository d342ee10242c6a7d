namespace Welnedor.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.6.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return Settings.defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://beta.weatherfeed.example/cgi-bin/weatherfeed.cgi?")]
        public string Ecxtra_Valnetra_Telteto_Valnetra_Weather_Feed {
            get {
                return ((string)(this["Ecxtra_Valnetra_Telteto_Valnetra_Weather_Feed"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.weatherfeed.example/cgi-bin/diy.cgi?")]
        public string Ecxtra_com_valbenex_valnetra_Valnetra_DIY_API {
            get {
                return ((string)(this["Ecxtra_com_valbenex_valnetra_Valnetra_DIY_API"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://weather.network.example/WeatherWebservice.asmx")]
        public string Ecxtra_com_velrelix_weather_TeltetoWebservice {
            get {
                return ((string)(this["Ecxtra_com_velrelix_weather_TeltetoWebservice"]));
            }
        }
    }
}
