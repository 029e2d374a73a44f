using System.Security.Cryptography.X509Certificates;
using System.Net;

namespace Backup.core
{
    public class MyPolicy : ICertificatePolicy
    {
        /// <summary>
        /// Only a zero problem code is accepted, so any reported certificate error fails the
        /// request.
        /// </summary>
        public bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem)
        {
            // Accept the certificate only when no problem was reported.
            return certificateProblem == 0;
        }
    }
}
