// Stand-in for the product's web servers (see Program.cs): the listener that hands each request
// to the part of the server whose paths it names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace Servers
{
    /// <summary>
    /// One part of the server (update, log web service, licence): the paths it answers and its
    /// answer.
    /// </summary>
    public interface IServerPart
    {
        bool Answers(string sPath);

        void Answer(HttpListenerContext oContext);
    }

    /// <summary>
    /// Listens on http://127.0.0.1:port/ and answers each request on a pool thread by the first
    /// part that answers its path; other paths get 404, a part that throws gives 500.
    /// </summary>
    public sealed class cServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly List<IServerPart> m_Parts;
        private Thread m_Thread;

        public cServer(int nPort, params IServerPart[] aoParts)
        {
            Prefix = string.Format("http://127.0.0.1:{0}/", nPort);
            m_Parts = aoParts.ToList();
            m_Listener.Prefixes.Add(Prefix);
        }

        public string Prefix { get; private set; }

        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Listen) { IsBackground = true, Name = "Servers" };
            m_Thread.Start();
        }

        public void Dispose()
        {
            if (m_Listener.IsListening)
            {
                m_Listener.Stop();
            }
            m_Listener.Close();
            if (m_Thread != null)
            {
                m_Thread.Join(5000);
            }
        }

        private void Listen()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext oContext;
                try
                {
                    oContext = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                ThreadPool.QueueUserWorkItem(o => Answer(oContext));
            }
        }

        private void Answer(HttpListenerContext oContext)
        {
            try
            {
                IServerPart oPart = m_Parts.FirstOrDefault(p => p.Answers(oContext.Request.Url.AbsolutePath));
                if (oPart == null)
                {
                    oContext.Response.StatusCode = 404;
                }
                else
                {
                    oPart.Answer(oContext);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("{0} {1}: {2}", oContext.Request.HttpMethod, oContext.Request.Url, ex.Message);
                try
                {
                    oContext.Response.StatusCode = 500;
                }
                catch (Exception)
                {
                    // headers already sent, or the client has gone
                }
            }
            finally
            {
                try
                {
                    oContext.Response.Close();
                }
                catch (Exception)
                {
                    // the client has gone
                }
            }
        }
    }
}
