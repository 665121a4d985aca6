using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Answers the public IP and connection check URLs from pages the test sets, so no request
    /// leaves this machine. A URL without a page fails as an unreachable host would.
    /// </summary>
    class CannedWeb : WebRequest, IWebRequestCreate
    {
        private static readonly Dictionary<string, string> Pages = new Dictionary<string, string>();
        private Uri uri;

        static CannedWeb()
        {
            RegisterPrefix("http://checkip.dyndns.org/", new CannedWeb());
            RegisterPrefix("http://www.google.com/", new CannedWeb());
        }

        /// <summary>
        /// Sets the page served for url; null makes the url unreachable.
        /// </summary>
        public static void Answer(string url, string page)
        {
            lock (Pages)
            {
                Pages.Remove(url);
                if (page != null)
                {
                    Pages.Add(url, page);
                }
            }
        }

        public WebRequest Create(Uri uri)
        {
            return new CannedWeb { uri = uri };
        }

        public override string Method { get; set; }
        public override WebHeaderCollection Headers { get; set; } = new WebHeaderCollection();
        public override ICredentials Credentials { get; set; }
        public override IWebProxy Proxy { get; set; }

        public override WebResponse GetResponse()
        {
            string page;
            lock (Pages)
            {
                if (!Pages.TryGetValue(uri.AbsoluteUri, out page))
                {
                    throw new WebException("No route to " + uri);
                }
            }
            return new Response(page);
        }

        class Response : WebResponse
        {
            private readonly string page;

            public Response(string page)
            {
                this.page = page;
            }

            public override Stream GetResponseStream()
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(page));
            }

            public override void Close()
            {
            }
        }
    }
}
