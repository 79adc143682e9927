/*
 * Runs one HTTP exchange per accepted socket and serves content from handlers that the host
 * registers in a static event table. A Session is built from a connected socket, which records the
 * remote address, host name and request time. StartSession then runs SessionWorker on a background
 * thread, which calls ReceiveRequest and then SendResponse. ReceiveRequest parses the request line
 * and headers into the CGI-style vars dictionary. SendResponse picks a registered SessionEvent by
 * the index embedded in the URI, loads the file through it, and writes a 200 or 404 reply. The
 * socket is always closed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Collections.Specialized;
using System.Net;


namespace EvreMex.Component
{

    /// <summary>
    /// 文字列ファイルロードイベントハンドラ
    /// </summary>
    public delegate string LoadStringHandler(string fname);
    /// <summary>
    /// バイナリファイルロードイベントハンドラ
    /// </summary>
    public delegate byte[] LoadFileHandler(string fname);

    /// <summary>
    /// 特殊処理イベントクラス
    /// </summary>
    public class SessionEvent
    {
        /// <summary>
        /// 文字列ファイルロードイベントハンドラ
        /// </summary>
        public LoadStringHandler LoadString;
        /// <summary>
        /// バイナリファイルロードイベントハンドラ
        /// </summary>
        public LoadFileHandler LoadFile;
    }

    /// <summary>
    /// HTTPセッションクラス。
    /// 
    /// <see cref="StartSession"/> オブザーバースレッドが開始し、クライアントからの返答を受け取ります
    /// </summary>
    public class Session
    {
        /// <summary>
        /// サーバ側ソケット
        /// </summary>
        private Socket socket;
        /// <summary>
        /// サーバ--ソケットストリーム
        /// </summary>
        private NetworkStream scstream;
        /// <summary>
        /// メモリストリーム
        /// </summary>
        private MemoryStream mstream;
        /// <summary>
        /// リクエスト時間
        /// </summary>
        private string reqtime;

        /// <summary>
        /// プロパティ辞書
        /// </summary>
        private StringDictionary vars;

        /// <summary>
        /// リモートIPアドレス
        /// </summary>
        private static readonly string REMOTE_ADDR = "REMOTE_ADDR";
        /// <summary>
        /// リモートホスト
        /// </summary>
        private static readonly string REMOTE_HOST = "REMOTE_HOST";
        /// <summary>
        /// リクエストメソッド
        /// </summary>
        private static readonly string REQUEST_METHOD = "REQUEST_METHOD";
        /// <summary>
        /// クエリ付きのURI
        /// </summary>
        private static readonly string REQUEST_URI = "REQUEST_URI";
        /// <summary>
        /// HTTPプロトコルのバージョン文字列
        /// </summary>
        private static readonly string SERVER_PROTOCOL = "SERVER_PROTOCOL";
        /// <summary>
        /// ホスト名
        /// </summary>
        private static readonly string HTTP_HOST = "HTTP_HOST";
        /// <summary>
        /// POST時のバイナリの長さ
        /// </summary>
        private static readonly string CONTENT_LENGTH = "CONTENT_LENGTH";

        /// <summary>
        /// 特殊処理イベント登録リスト
        /// </summary>
        private static Dictionary<int, SessionEvent> scevents = new Dictionary<int, SessionEvent>();

        /// <summary>
        /// 特殊処理イベントの登録を行います。
        /// </summary>
        /// <param name="se">登録するイベントクラス</param>
        /// <returns>登録したイベントが持つ添字</returns>
        public static int AppendEvent(SessionEvent se)
        {
            // 未登録の添字を取得
            int index;
            // Finds the lowest non-negative key not yet used, so freed indexes are reused: with 0,
            // 1 and 3 registered, the loop stops at 2.
            for (index = 0; scevents.ContainsKey(index); index++) ;
            // イベント追加
            scevents[index] = se;
            // 添字返却
            return index;
        }

        /// <summary>
        /// 指定添字に該当する特殊処理イベントの登録を解除します。
        /// </summary>
        /// <param name="index">登録を解除する特殊処理イベントの添字</param>
        public static void RemoveEvent(int index)
        {
            // Removing an index that was never registered, or was already removed, does nothing.
            if (scevents.ContainsKey(index))
            {
                scevents.Remove(index);
            }
        }

        /// <summary>
        /// コンストラクタ。
        /// 
        /// 引数として与えられるSocketはServer.AcceptTcpClient().Client となる
        /// ソケットを用います
        /// </summary>
        /// <param name="sock">クライアントと接続したソケット</param>
        public Session(Socket sock)
        {
            // ネットワークソケット等生成
            this.socket = sock;
            // Both streams belong to this session; scstream is the one used for reading the
            // request and writing the reply.
            this.scstream = new NetworkStream(this.socket);
            this.mstream = new MemoryStream();

            this.vars = new StringDictionary();
            // RemoteEndPoint is cast to IPEndPoint, so the socket must be an IP socket that is
            // already connected.
            IPAddress remoteaddress = ((IPEndPoint)sock.RemoteEndPoint).Address;
            vars[REMOTE_ADDR] = remoteaddress.ToString();
            try
            {
                // Reverse DNS lookup of the client; if it throws, the textual address stands in,
                // so REMOTE_HOST is always set.
                vars[REMOTE_HOST] = Dns.GetHostEntry(remoteaddress).HostName;
            }
            catch (Exception)
            {
                vars[REMOTE_HOST] = vars[REMOTE_ADDR];
            }

            // The time is taken when the session is constructed, not when the request arrives, and
            // is only read back by Log.
            this.reqtime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// セッションを開始します。
        /// 
        /// これは新規スレッドの生成を行い、そのスレッド上でセッション動作が行われます。
        /// </summary>
        public void StartSession()
        {
            Thread thread = new Thread(SessionWorker);
            // A background thread does not keep the process alive, so pending sessions end when
            // the application exits.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// セッションの動作を行います（スレッドの処理）
        /// </summary>
        private void SessionWorker()
        {
            // Every exception from parsing, lookup or writing is swallowed here, and no error
            // response is sent for it.
            try
            {
                ReceiveRequest();
                SendResponse();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every path, so the connection always closes after one request, which
                // matches the Connection: close header.
                this.socket.Close();
            }
        }

        /// <summary>
        /// クライアント側からのHTTPリクエストを受け取ります。
        /// 
        /// GET、HEAD、POSTに対応しています
        /// </summary>
        private void ReceiveRequest()
        {
            // Headers are read line by line until an empty line, the blank separator before the
            // body, or the end of the stream.
            string line = ReadLine(this.scstream);
            while (!string.IsNullOrEmpty(line))
            {
                // GET / HTTP/x.xのような1行目
                Match match = Regex.Match(line, @"^(GET|HEAD|POST)\s+(\S+)\s*(.*)");
                // For a line such as "GET /x HTTP/1.0", group 1 is the method, group 2 the URI
                // with any query, and group 3 whatever follows.
                if (match.Success)
                {
                    vars[REQUEST_METHOD] = match.Result("$1");
                    vars[REQUEST_URI] = match.Result("$2");
                    vars[SERVER_PROTOCOL] = match.Result("$3");
                }
                else
                {
                    // Host: example.jp のような2行目以降
                    match = Regex.Match(line, @"(.*)\s*:\s*(.*)");
                    if (match.Success)
                    {
                        // Header names are converted CGI-style: "User-Agent" becomes USER_AGENT
                        // and then HTTP_USER_AGENT, while "Content-Length" stays CONTENT_LENGTH.
                        string name = match.Result("$1").Replace('-', '_').ToUpperInvariant();
                        string value = match.Result("$2");
                        if (!name.StartsWith("CONTENT_"))
                        {
                            name = "HTTP_" + name;
                        }
                        // A header that appears again overwrites the earlier value.
                        vars[name] = value;
                    }
                }
                line = ReadLine(this.scstream);
            }
            // Hostヘッダがなければ自ホスト名を用いる
            if (String.IsNullOrEmpty(vars[HTTP_HOST]))
            {
                // Later code can then rely on HTTP_HOST being non-empty.
                vars[HTTP_HOST] = Dns.GetHostName();
            }
            // POSTの場合バイナリが続く
            if (vars[REQUEST_METHOD] == "POST")
            {
                // A POST without a Content-Length header, or with a non-numeric one, makes
                // int.Parse throw, and SessionWorker then closes the socket without a reply.
                int len = int.Parse(vars[CONTENT_LENGTH]);
                byte[] buffer = new byte[4096];
                int remaining = len;
                while (remaining > 0)
                {
                    // Reads at most 4096 bytes at a time, and never more than what is left, so no
                    // bytes beyond the declared body are consumed; an early end of stream stops
                    // the loop with a short body.
                    int read = this.scstream.Read(buffer, 0, Math.Min(buffer.Length, remaining));
                    if (read <= 0)
                    {
                        break;
                    }
                    this.mstream.Write(buffer, 0, read);
                    remaining -= read;
                }
            }
        }

        /// <summary>
        /// 改行までの文字列を取得する。
        /// 
        /// ネットワークストリームから1文字ずつ読み取るので超非効率
        /// </summary>
        /// <param name="strm">文字を読み取るストリーム</param>
        /// <returns>取得した文字列</returns>
        private string ReadLine(System.IO.Stream strm)
        {
            MemoryStream ms = new MemoryStream();
            int v;
            // ReadByte returns -1 at end of stream; a zero byte also ends the line because the
            // test is > 0.
            while ((v = strm.ReadByte()) > 0)
            {
                if (v == '\r')
                {
                    // CR bytes are dropped, so both CRLF and bare LF line endings work.
                    continue;
                }
                else if (v == '\n')
                {
                    break;
                }
                ms.WriteByte((byte)v);
            }
            // Bytes are decoded as ASCII, so non-ASCII header bytes do not survive as their
            // original characters.
            return Encoding.ASCII.GetString(ms.ToArray(), 0, (int)ms.Length);
        }

        /// <summary>
        /// 要求されたファイルを返却する
        /// </summary>
        /// <remarks>URLは以下のルールに従う</remarks>
        /// /{event}/{request}
        private void SendResponse()
        {
            // Requestのデコード
            string decoded = HttpUtility.UrlDecode(vars[REQUEST_URI]);
            // [7]～[9]にイベントの添字
            int eventindex = int.Parse(decoded.Substring(7, 3));
            // For a decoded URI made of 7 characters followed by "012/page.html", eventindex is 12
            // and request is "page.html"; character 10 is skipped. A URI shorter than 11
            // characters throws before the try and ends the session without a reply.
            string request = decoded.Substring(11);
            // メディアタイプはファイルの拡張子で判別する
            string ext = Path.GetExtension(decoded);
            string media;
            // The extension is compared case-insensitively; anything not listed is served as
            // application/octet-stream.
            switch (ext.ToLower())
            {
                case ".txt":
                    media = "text/plain";
                    break;
                case ".htm":
                case ".html":
                    media = "text/html";
                    break;
                case ".css":
                    media = "text/css";
                    break;
                case ".png":
                    media = "image/png";
                    break;
                case ".jpg":
                case ".jpeg":
                    media = "image/jpeg";
                    break;
                case ".gif":
                    media = "image/gif";
                    break;
                default:
                    media = "application/octet-stream";
                    break;
            }
            // 指定されたEventで指定メディアで指定ファイルのrequest取得
            object data;
            try
            {
                // An unregistered index throws KeyNotFoundException, which the catch below turns
                // into a 404.
                SessionEvent ev = scevents[eventindex];
                if (media.StartsWith("text"))
                {
                    data = ev.LoadString(request);
                }
                else
                {
                    data = ev.LoadFile(request);
                }
                this.SendData(media, data);
            }
            catch (Exception)
            {
                // Whether a handler returned null or loading or sending threw, data ends up null
                // and a 404 follows.
                data = null;
            }
            if (data == null)
            {
                Send404Error();
            }
        }

        /// <summary>
        /// HTTPレスポンスを送り返す
        /// </summary>
        /// <param name="media"></param>
        /// <param name="data"></param>
        private void SendData(string media, object data)
        {
            string charset = "";
            byte[] body;
            // A string body gets a UTF-8 charset parameter; a byte[] body is sent as is with no
            // charset.
            if (data is string)
            {
                body = Encoding.UTF8.GetBytes((string)data);
                charset = "; charset=utf-8";
            }
            else
            {
                body = (byte[])data;
            }

            StringBuilder sb = new StringBuilder();
            // Header lines end with a bare LF, and "\n\n" on the Connection line closes the header
            // block.
            sb.Append("HTTP/1.0 200 OK\n");
            sb.Append("Date: " + DateTime.UtcNow.ToString("R") + "\n");
            sb.Append("Server: VVVirtualServer/1.00\n");
            // The length is that of the full body even for HEAD, which then sends the headers
            // only.
            sb.Append("Content-Length: " + body.Length.ToString() + "\n");
            sb.Append("Content-Type: " + media + charset + "\n");
            sb.Append("Connection: close\n\n");

            byte[] head = Encoding.ASCII.GetBytes(sb.ToString());
            this.scstream.Write(head, 0, head.Length);
            if (vars[REQUEST_METHOD] != "HEAD")
            {
                this.scstream.Write(body, 0, body.Length);
            }
        }

        /// <summary>
        /// エラー404を返す
        /// </summary>
        private void Send404Error()
        {
            // Only the status line and the empty header block are sent, with no body and no
            // Content-Length.
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 404 Not Found\n\n");
            this.scstream.Write(head, 0, head.Length);
        }

        /// <summary>
        /// リクエストログを返す
        /// </summary>
        public string Log
        {
            get
            {
                // Produces "reqtime [remote host] decoded URI", for example "2000/01/02 03:04:05
                // [host] /path".
                return string.Format("{0} [{1}] {2}",
                    this.reqtime, this.vars[REMOTE_HOST], HttpUtility.UrlDecode(this.vars[REQUEST_URI]));
            }
        }
    }
}
