using System;
using System.IO;
using System.Net;

namespace Welnedor.Tools
{
    /// <summary>
    /// The state carried through an asynchronous download: the request and its response, the read
    /// buffer and the callbacks that report on the transfer.
    /// </summary>
    public abstract class WebRequestState
    {
        public Uri fileURI;
        public DateTime transferStart;
        public long totalBytes;
        public int bytesRead;
        public Stream streamResponse;
        public byte[] bufferRead;
        public ResponseInfoDelegate respInfoCB;
        public ProgressDelegate progCB;
        public DoneDelegate doneCB;

        public virtual WebRequest request { get; set; }

        public virtual WebResponse response { get; set; }

        public WebRequestState(int buffSize)
        {
            bufferRead = new byte[buffSize];
        }
    }
}
