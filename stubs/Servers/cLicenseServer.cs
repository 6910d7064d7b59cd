// Stand-in for the product's licence server (see Program.cs). It takes the registration that
// APIControllerNew posts - POST /license/register with the UTF-8 form Key, Product, Version, UID -
// and always refuses it: for any key the answer (200, text) is DISABLED, the name of a
// LICENSE_STATUS that is not ACTIVE. No key makes a copy registered.
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace Servers
{
    public sealed class cLicenseServer : IServerPart
    {
        private const string REGISTER_PATH = "/license/register";

        /// <summary>
        /// The answer to every key.
        /// </summary>
        public const string REFUSAL = "DISABLED";

        public bool Answers(string sPath)
        {
            return sPath.Equals(REGISTER_PATH, StringComparison.OrdinalIgnoreCase);
        }

        public void Answer(HttpListenerContext oContext)
        {
            string sKey = cWebService.ReadForm(oContext.Request).Where(f => f.Key == "Key").Select(f => f.Value).FirstOrDefault();
            Console.WriteLine("register {0} -> {1}", sKey, REFUSAL);

            byte[] abAnswer = Encoding.UTF8.GetBytes(REFUSAL);
            oContext.Response.ContentType = "text/plain; charset=utf-8";
            oContext.Response.ContentLength64 = abAnswer.Length;
            oContext.Response.OutputStream.Write(abAnswer, 0, abAnswer.Length);
        }
    }
}
