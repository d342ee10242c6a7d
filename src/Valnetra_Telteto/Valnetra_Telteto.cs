using System.Web;
using System.Web.Services;

using Welnedor.com.valbenex.valnetra;
using Welnedor.Messaging;

namespace Welnedor.Valnetra_Telteto
{
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void createUserCompletedEventHandler(object sender, createUserCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void deactivateUserCompletedEventHandler(object sender, deactivateUserCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void getAccessLevelListCompletedEventHandler(object sender, getAccessLevelListCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void getUserListCompletedEventHandler(object sender, getUserListCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void getUserLogCompletedEventHandler(object sender, getUserLogCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void requestDataCompletedEventHandler(object sender, requestDataCompletedEventArgs e);
}
