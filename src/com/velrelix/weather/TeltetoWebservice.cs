using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace Welnedor.com.velrelix.weather
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "TeltetoWebserviceSoap", Namespace = "http://weather.network.example/")]
    public partial class TeltetoWebservice : SoapHttpClientProtocol
    {
        private SendOrPostCallback EcxtraOperationCompleted;

        public TeltetoWebservice()
        {
            this.Url = global::Welnedor.Properties.Settings.Default.Ecxtra_com_velrelix_weather_TeltetoWebservice;
        }

        public event EcxtraCompletedEventHandler EcxtraCompleted;

        [SoapDocumentMethod("http://weather.network.example/Moisture_Sensor", RequestNamespace = "http://weather.network.example/", ResponseNamespace = "http://weather.network.example/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] Moisture_Sensor(string zip, string longitude, string latitude)
        {
            object[] results = this.Invoke("Moisture_Sensor", new object[] { zip, longitude, latitude });
            return ((string[])(results[0]));
        }

        [SoapDocumentMethod("http://weather.network.example/Ecxtra", RequestNamespace = "http://weather.network.example/", ResponseNamespace = "http://weather.network.example/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public XmlNode Ecxtra(string zip, string latitude, string longitude)
        {
            object[] results = this.Invoke("Ecxtra", new object[] { zip, latitude, longitude });
            return ((XmlNode)(results[0]));
        }

        public void EcxtraAsync(string zip, string latitude, string longitude)
        {
            if ((this.EcxtraOperationCompleted == null))
            {
                this.EcxtraOperationCompleted = new SendOrPostCallback(this.OnEcxtraOperationCompleted);
            }
            this.InvokeAsync("Ecxtra", new object[] { zip, latitude, longitude }, this.EcxtraOperationCompleted, null);
        }

        private void OnEcxtraOperationCompleted(object arg)
        {
            if ((this.EcxtraCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.EcxtraCompleted(this, new EcxtraCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
