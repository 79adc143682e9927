/*
 * Hosts a WebBrowser whose pages come from a loopback listener that is set up once per process,
 * while each browser instance supplies its own content through events. The static constructor
 * binds the first free port in a fixed range and starts a background thread that hands each
 * accepted connection to a Session. Each instance registers a SessionEvent with Session and gets
 * back a number, which becomes the folder part of its TargetURL. The registered callbacks send
 * page and stylesheet paths to ReadHtml or ReadCss through OnLoadString, and other files to
 * ReadFile through OnLoadFile. BeginLoadCustomHtml navigates the control to index.htm under that
 * folder, and Dispose unregisters the number.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;

namespace EvreMex.Component {
    public class CustomBrowser : WebBrowser {

        // 最初に読み込むページ
        private static readonly string IndexUrl = @"index.htm";

        private static HashSet<int> usednumber = new HashSet<int>();
        private static Socket listensocket;
        /// <summary>
        /// Holds only the most recently accepted connection, because each Accept overwrites it.
        /// </summary>
        private static Socket sessionsocket;
        // ローカルサーバのポート
        private static int port = 6867;
        public static string BaseURL;

        /// <summary>
        /// Tries ports 6867 through 6967 in turn and keeps a port only if binding, listening and
        /// starting the accept thread all succeed. If every port fails, listensocket stays null,
        /// BaseURL stays null and EnableListener reports false.
        /// </summary>
        static CustomBrowser() {
            while (port <= 6967) {
                try {
                    listensocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    listensocket.Bind(new IPEndPoint(IPAddress.Loopback, port));
                    listensocket.Listen(10);

                    Thread thread = new Thread(AcceptSocket);
                    thread.IsBackground = true;
                    thread.Start();
                }
                catch (Exception) {
                    // Closes the half-set-up socket before the loop moves on to the next port.
                    if (listensocket != null) {
                        listensocket.Close();
                    }
                    listensocket = null;
                }

                if (listensocket != null) {
                    BaseURL = string.Format("http://{0}:{1}/", IPAddress.Loopback, port);
                    break;
                }

                port++;
            }
        }

        /// <summary>
        /// Runs on the background thread for as long as the process does. Accept blocks until a
        /// client connects, and each connection gets its own Session.
        /// </summary>
        private static void AcceptSocket() {
            while (true) {
                // Acceptで受入待ち状態
                sessionsocket = listensocket.Accept();

                Session session = new Session(sessionsocket);
                session.StartSession();
            }
        }

        // 登録番号からTargetURLへ変換する
        private static string GetTargetURL(int number) {
            return string.Format("{0}vvtemp{1:000}/", BaseURL, number);
        }

        private int targetnumber;

        public CustomBrowser() {
            WebBrowserShortcutsEnabled = false;

            SessionEvent evt = new SessionEvent();
            evt.LoadFile = this.OnLoadFile;
            evt.LoadString = this.OnLoadString;

            // The number from Session.AppendEvent identifies this instance in TargetURL, and
            // RemoveTarget later passes it back to Session.RemoveEvent.
            targetnumber = Session.AppendEvent(evt);
        }

        ~CustomBrowser() {
            RemoveTarget();
        }

        private void RemoveTarget() {
            Session.RemoveEvent(targetnumber);
        }


        public bool EnableListener {
            get { return listensocket != null; }
        }


        public delegate string ReadTextHandler();

        public event ReadTextHandler ReadHtml;

        public event ReadTextHandler ReadCss;

        /// <summary>
        /// Picks a handler from the lowercased extension, so "INDEX.HTM" goes to ReadHtml. Any
        /// other extension, or a missing subscriber, gives null.
        /// </summary>
        private string OnLoadString(string path) {
            string ext = System.IO.Path.GetExtension(path).ToLower();
            if (ext == ".htm" || ext == ".html") {
                if (ReadHtml != null) {
                    return ReadHtml();
                }
            }
            else if (ext == ".css") {
                if (ReadCss != null) {
                    return ReadCss();
                }
            }

            return null;
        }



        public delegate byte[] ReadFileHandler(string baseurl);

        public event ReadFileHandler ReadFile;

        /// <summary>
        /// Passes the requested path straight to ReadFile, and gives null when nothing is
        /// subscribed.
        /// </summary>
        private byte[] OnLoadFile(string path) {
            if (ReadFile != null) {
                return ReadFile(path);
            }

            return null;
        }



        public string TargetURL {
            get { return GetTargetURL(targetnumber); }
        }


        [System.Runtime.InteropServices.DllImport("wininet", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool DeleteUrlCacheEntry(string lpszUrlName);

        /// <summary>
        /// Removes the cached copy of TargetURL from the WinINet cache before unregistering, then
        /// lets the base class release the control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            DeleteUrlCacheEntry(TargetURL);
            RemoveTarget();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Goes through the underlying ActiveX IWebBrowser2 instead of WebBrowser.Navigate so that
        /// a flags argument can be passed; the URL is TargetURL followed by index.htm.
        /// </summary>
        public void BeginLoadCustomHtml() {
            SHDocVw.IWebBrowser2 browser = (SHDocVw.IWebBrowser2)this.ActiveXInstance;

            // IWebBrowser.Navigate(string szUrl, object pvFlags , object pvTargetFrame, object pvPostData, object pvHeaders) 
            object URL = GetTargetURL(targetnumber) + IndexUrl;
            object Flags = 14;
            object TargetFrameName = null;
            object PostData = null;
            object Headers = null;
            browser.Navigate2(ref URL, ref Flags, ref TargetFrameName, ref PostData, ref Headers);
        }
    }
}
