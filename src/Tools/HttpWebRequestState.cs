/*
 * Narrows the request and response held by WebRequestState to their HTTP types, keeping the base
 * class's buffer handling.
 */
using System.Net;
using System.Net.Cache;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Windows;

namespace Welnedor.Tools
{
    public class HttpWebRequestState : WebRequestState
    {
        HttpWebRequest _request;
        HttpWebResponse _response;

        public override WebRequest request
        {
            get
            {
                return _request;
            }
            set
            {
                // A non-HTTP request fails this cast, while null is stored as it is.
                _request = (HttpWebRequest)value;
            }
        }

        public override WebResponse response
        {
            get
            {
                return _response;
            }
            set
            {
                _response = (HttpWebResponse)value;
            }
        }

        /// <summary>
        /// The buffer size goes unchanged to the base class.
        /// </summary>
        public HttpWebRequestState(int buffSize)
            : base(buffSize)
        {
        }
    }

}
