using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Web.Services;

namespace Welnedor.com.valbenex.valnetra
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void createUserCompletedEventHandler(object sender, createUserCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void deactivateUserCompletedEventHandler(object sender, deactivateUserCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void getAccessLevelListCompletedEventHandler(object sender, getAccessLevelListCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void getUserListCompletedEventHandler(object sender, getUserListCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void getUserLogCompletedEventHandler(object sender, getUserLogCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void requestDataCompletedEventHandler(object sender, requestDataCompletedEventArgs e);
}
