namespace EvreMex.FormEditor.PartsState
{
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio などのツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PartsResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PartsResource() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvreMex.FormEditor.PartsState.PartsResource", typeof(PartsResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用し、すべての資源検索に対して
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Browser {
            get {
                object obj = ResourceManager.GetObject("img_Browser", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Button {
            get {
                object obj = ResourceManager.GetObject("img_Button", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Calendar {
            get {
                object obj = ResourceManager.GetObject("img_Calendar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_CheckBox {
            get {
                object obj = ResourceManager.GetObject("img_CheckBox", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Combo {
            get {
                object obj = ResourceManager.GetObject("img_Combo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_FileViewer {
            get {
                object obj = ResourceManager.GetObject("img_FileViewer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_HTMLEditor {
            get {
                object obj = ResourceManager.GetObject("img_HTMLEditor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_IntList {
            get {
                object obj = ResourceManager.GetObject("img_IntList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Label {
            get {
                object obj = ResourceManager.GetObject("img_Label", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_MaskEdit {
            get {
                object obj = ResourceManager.GetObject("img_MaskEdit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Pointer {
            get {
                object obj = ResourceManager.GetObject("img_Pointer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_QWEditor {
            get {
                object obj = ResourceManager.GetObject("img_QWEditor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Radio {
            get {
                object obj = ResourceManager.GetObject("img_Radio", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Statistics {
            get {
                object obj = ResourceManager.GetObject("img_Statistics", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Tab {
            get {
                object obj = ResourceManager.GetObject("img_Tab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Textbox {
            get {
                object obj = ResourceManager.GetObject("img_Textbox", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap Picture {
            get {
                object obj = ResourceManager.GetObject("Picture", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   ブラウザ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Browser {
            get {
                return ResourceManager.GetString("str_Browser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ボタン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Button {
            get {
                return ResourceManager.GetString("str_Button", resourceCulture);
            }
        }
        
        /// <summary>
        ///   計算 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Calculation {
            get {
                return ResourceManager.GetString("str_Calculation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カレンダー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Calendar {
            get {
                return ResourceManager.GetString("str_Calendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   チェックボックス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_CheckBox {
            get {
                return ResourceManager.GetString("str_CheckBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コードエディタ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_CodeEditor {
            get {
                return ResourceManager.GetString("str_CodeEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   コンボボックス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_ComboBox {
            get {
                return ResourceManager.GetString("str_ComboBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CSS(*.css)|*.css に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_FileFilter_CSS {
            get {
                return ResourceManager.GetString("str_FileFilter_CSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Highlight(*.vvscm)|*.vvscm;*.highxml;*.highset|XML(*.highxml)|*.highxml に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_FileFilter_Highlight {
            get {
                return ResourceManager.GetString("str_FileFilter_Highlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ECMAScript(*.js)|*.js に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_FileFilter_Script {
            get {
                return ResourceManager.GetString("str_FileFilter_Script", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ファイル参照 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_FileViewer {
            get {
                return ResourceManager.GetString("str_FileViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フォーム に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Form {
            get {
                return ResourceManager.GetString("str_Form", resourceCulture);
            }
        }
        
        /// <summary>
        ///   HTMLエディタ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_HTMLEditor {
            get {
                return ResourceManager.GetString("str_HTMLEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   内部リスト に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_InternalList {
            get {
                return ResourceManager.GetString("str_InternalList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ラベル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Label {
            get {
                return ResourceManager.GetString("str_Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   マスクエディット に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_MaskedText {
            get {
                return ResourceManager.GetString("str_MaskedText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ポインタ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Pointer {
            get {
                return ResourceManager.GetString("str_Pointer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ラジオボタン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_RadioList {
            get {
                return ResourceManager.GetString("str_RadioList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   検索 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Search {
            get {
                return ResourceManager.GetString("str_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テキストエリア に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_SimpleText {
            get {
                return ResourceManager.GetString("str_SimpleText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   タブ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string str_Tab {
            get {
                return ResourceManager.GetString("str_Tab", resourceCulture);
            }
        }
    }
}
