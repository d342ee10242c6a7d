using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Web.Services;

namespace Welnedor.com.velrelix.weather
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void Climate_LogicCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void EcxtraCompletedEventHandler(object sender, EcxtraCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void Historical_ETCompletedEventHandler(object sender, Historical_ETCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void Lynx_CentralCompletedEventHandler(object sender, Lynx_CentralCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void Moisture_SensorCompletedEventHandler(object sender, Moisture_SensorCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void PC_ControlCompletedEventHandler(object sender, PC_ControlCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void Sentinel_GEO_ETCompletedEventHandler(object sender, Sentinel_GEO_ETCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void SiteVisionCompletedEventHandler(object sender, SiteVisionCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void TriComm_GEO_ETCompletedEventHandler(object sender, TriComm_GEO_ETCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void ZipCompletedEventHandler(object sender, ZipCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void ZipETCompletedEventHandler(object sender, ZipETCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void iCentralCompletedEventHandler(object sender, iCentralCompletedEventArgs e);
}
