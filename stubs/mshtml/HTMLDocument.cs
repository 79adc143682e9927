// Stand-in: the MSHTML HTML document (coclass HTMLDocument) of Windows, for the places where EvreMex
// itself creates one to read and rewrite HTML: ExportData.OutputHtmlFiles (img src of exported HTML
// parts) and HTMLEditorControl.ModifyImageInHTML (links and images of pasted or dropped HTML).
// Mono has no MSHTML; this one parses with HtmlAgilityPack. It is compiled into EvreMex.exe because
// it implements the mshtml interfaces declared there (003_EvreMex/src/mshtml/EvreMex.cs). Members of
// those interfaces that no caller of a created document uses throw NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace mshtml
{
    /// <summary>HTML 文書 (coclass)。new で HTMLDocumentClass が作られます。</summary>
    [ComImport, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CoClass(typeof(HTMLDocumentClass))]
    public interface HTMLDocument
    {
        [DispId(1011)]
        IEnumerable images { get; }

        [DispId(1009)]
        IEnumerable links { get; }
    }

    /// <summary>write した HTML を close で解析し、body と img / リンク要素を読み書きさせます</summary>
    public class HTMLDocumentClass : HTMLDocument, IHTMLDocument2
    {
        private readonly StringBuilder written = new StringBuilder();
        private readonly HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();

        public void write(params object[] psarray)
        {
            foreach (object o in psarray) written.Append(o);
        }

        public void close()
        {
            document.LoadHtml(written.ToString());
            written.Length = 0;
        }

        /// <summary>body 要素 (断片を書いた場合は文書全体)</summary>
        public IHTMLElement body
        {
            get { return new HTMLElementStandIn(document.DocumentNode.SelectSingleNode("//body") ?? document.DocumentNode); }
        }

        private List<object> Select(string xpath)
        {
            List<object> list = new List<object>();
            HtmlAgilityPack.HtmlNodeCollection nodes = document.DocumentNode.SelectNodes(xpath);
            if (nodes != null)
                foreach (HtmlAgilityPack.HtmlNode node in nodes) list.Add(new HTMLElementStandIn(node));
            return list;
        }

        IEnumerable HTMLDocument.images { get { return Select("//img"); } }

        /// <summary>href を持つ a と area (DOM の document.links)</summary>
        IEnumerable HTMLDocument.links { get { return Select("//a[@href]|//area[@href]"); } }

        IHTMLElementCollection IHTMLDocument2.images { get { throw new NotSupportedException(); } }
        string IHTMLDocument2.designMode { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IHTMLSelectionObject IHTMLDocument2.selection { get { throw new NotSupportedException(); } }
        bool IHTMLDocument2.queryCommandEnabled(string cmdID) { throw new NotSupportedException(); }
    }

    /// <summary>要素。MSHTML と同じく、相対 URL の href / src は "about:" を付けて返します</summary>
    class HTMLElementStandIn : IHTMLElement, IHTMLAnchorElement, IHTMLImgElement
    {
        private static readonly Regex scheme = new Regex("^[A-Za-z][A-Za-z0-9+.-]*:");
        private readonly HtmlAgilityPack.HtmlNode node;

        public HTMLElementStandIn(HtmlAgilityPack.HtmlNode node)
        {
            this.node = node;
        }

        private string GetUrl(string name)
        {
            string value = System.Net.WebUtility.HtmlDecode(node.GetAttributeValue(name, string.Empty));
            return scheme.IsMatch(value) ? value : "about:" + value;
        }

        public string href { get { return GetUrl("href"); } set { node.SetAttributeValue("href", value); } }
        public string src { get { return GetUrl("src"); } set { node.SetAttributeValue("src", value); } }

        public string innerHTML { get { return node.InnerHtml; } set { throw new NotSupportedException(); } }
        public string innerText { get { return node.InnerText; } set { throw new NotSupportedException(); } }
        string IHTMLElement.className { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        IHTMLStyle IHTMLElement.style { get { throw new NotSupportedException(); } }
        object IHTMLElement.document { get { throw new NotSupportedException(); } }
    }
}
