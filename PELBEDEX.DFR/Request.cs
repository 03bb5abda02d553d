using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Threading;
using System.Windows.Controls;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// Holds one pending request id; a newer Make overwrites an untaken one, so only the latest
    /// request survives.
    /// </summary>
    public class Request
    {
        int m_request = (int)RequestId.None;

        /// <summary>
        /// Take the pending request and reset it to None.
        /// The previous value is returned.
        /// </summary>
        public RequestId Take()
        {
            // The atomic swap lets the panel thread and the host thread share the slot without a
            // lock, and a request is taken at most once.
            return (RequestId)Interlocked.Exchange(ref m_request, (int)RequestId.None);
        }

        public void Make(RequestId request)
        {
            // FilePath is set separately and is not part of this atomic write.
            Interlocked.Exchange(ref m_request, (int)request);
        }
        
        /// <summary>
        /// Full path of the file to place
        /// </summary>
        public string FilePath { get; set; }
    }
}
