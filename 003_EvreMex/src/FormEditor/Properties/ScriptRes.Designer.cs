namespace EvreMex.FormEditor.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ScriptRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScriptRes() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvreMex.FormEditor.Properties.ScriptRes", typeof(ScriptRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   すべての検索リソースに対して、現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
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
        ///   System.Drawing.Bitmap に型指定されたローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Bitmap img_Method {
            get {
                object obj = ResourceManager.GetObject("img_Method", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string prop_visible {
            get {
                return ResourceManager.GetString("prop_visible", resourceCulture);
            }
        }
        
        internal static string str_js_array {
            get {
                return ResourceManager.GetString("str_js_array", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_concat {
            get {
                return ResourceManager.GetString("str_js_Ary_concat", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_join {
            get {
                return ResourceManager.GetString("str_js_Ary_join", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_joinpm {
            get {
                return ResourceManager.GetString("str_js_Ary_joinpm", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_pop {
            get {
                return ResourceManager.GetString("str_js_Ary_pop", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_push {
            get {
                return ResourceManager.GetString("str_js_Ary_push", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_reverse {
            get {
                return ResourceManager.GetString("str_js_Ary_reverse", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_shift {
            get {
                return ResourceManager.GetString("str_js_Ary_shift", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_slice {
            get {
                return ResourceManager.GetString("str_js_Ary_slice", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_soft_pm {
            get {
                return ResourceManager.GetString("str_js_Ary_soft_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_sort {
            get {
                return ResourceManager.GetString("str_js_Ary_sort", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_splice {
            get {
                return ResourceManager.GetString("str_js_Ary_splice", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_splice_pm1 {
            get {
                return ResourceManager.GetString("str_js_Ary_splice_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_splice_pm2 {
            get {
                return ResourceManager.GetString("str_js_Ary_splice_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_splice_pm3 {
            get {
                return ResourceManager.GetString("str_js_Ary_splice_pm3", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_unshift {
            get {
                return ResourceManager.GetString("str_js_Ary_unshift", resourceCulture);
            }
        }
        
        internal static string str_js_Ary_unshift_pm {
            get {
                return ResourceManager.GetString("str_js_Ary_unshift_pm", resourceCulture);
            }
        }
        
        internal static string str_js_attachevent {
            get {
                return ResourceManager.GetString("str_js_attachevent", resourceCulture);
            }
        }
        
        internal static string str_js_bgcolor {
            get {
                return ResourceManager.GetString("str_js_bgcolor", resourceCulture);
            }
        }
        
        internal static string str_js_Calc_calc {
            get {
                return ResourceManager.GetString("str_js_Calc_calc", resourceCulture);
            }
        }
        
        internal static string str_js_Calc_calctype {
            get {
                return ResourceManager.GetString("str_js_Calc_calctype", resourceCulture);
            }
        }
        
        internal static string str_js_Calc_formula {
            get {
                return ResourceManager.GetString("str_js_Calc_formula", resourceCulture);
            }
        }
        
        internal static string str_js_charat_pm {
            get {
                return ResourceManager.GetString("str_js_charat_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Chk_check {
            get {
                return ResourceManager.GetString("str_js_Chk_check", resourceCulture);
            }
        }
        
        internal static string str_js_Cld_value {
            get {
                return ResourceManager.GetString("str_js_Cld_value", resourceCulture);
            }
        }
        
        internal static string str_js_Cmb_image {
            get {
                return ResourceManager.GetString("str_js_Cmb_image", resourceCulture);
            }
        }
        
        internal static string str_js_Cmb_text {
            get {
                return ResourceManager.GetString("str_js_Cmb_text", resourceCulture);
            }
        }
        
        internal static string str_js_Cmb_value {
            get {
                return ResourceManager.GetString("str_js_Cmb_value", resourceCulture);
            }
        }
        
        internal static string str_js_date {
            get {
                return ResourceManager.GetString("str_js_date", resourceCulture);
            }
        }
        
        internal static string str_js_Date_date {
            get {
                return ResourceManager.GetString("str_js_Date_date", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getdate {
            get {
                return ResourceManager.GetString("str_js_Date_getdate", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getday {
            get {
                return ResourceManager.GetString("str_js_Date_getday", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getfullyear {
            get {
                return ResourceManager.GetString("str_js_Date_getfullyear", resourceCulture);
            }
        }
        
        internal static string str_js_Date_gethours {
            get {
                return ResourceManager.GetString("str_js_Date_gethours", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getmilliseconds {
            get {
                return ResourceManager.GetString("str_js_Date_getmilliseconds", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getminutes {
            get {
                return ResourceManager.GetString("str_js_Date_getminutes", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getmonth {
            get {
                return ResourceManager.GetString("str_js_Date_getmonth", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getseconds {
            get {
                return ResourceManager.GetString("str_js_Date_getseconds", resourceCulture);
            }
        }
        
        internal static string str_js_Date_gettime {
            get {
                return ResourceManager.GetString("str_js_Date_gettime", resourceCulture);
            }
        }
        
        internal static string str_js_Date_gettimezoneoffset {
            get {
                return ResourceManager.GetString("str_js_Date_gettimezoneoffset", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getutcdate {
            get {
                return ResourceManager.GetString("str_js_Date_getutcdate", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getutcday {
            get {
                return ResourceManager.GetString("str_js_Date_getutcday", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getutcfullyear {
            get {
                return ResourceManager.GetString("str_js_Date_getutcfullyear", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getutcminutes {
            get {
                return ResourceManager.GetString("str_js_Date_getutcminutes", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getutcmonth {
            get {
                return ResourceManager.GetString("str_js_Date_getutcmonth", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getutcms {
            get {
                return ResourceManager.GetString("str_js_Date_getutcms", resourceCulture);
            }
        }
        
        internal static string str_js_Date_getutcseconds {
            get {
                return ResourceManager.GetString("str_js_Date_getutcseconds", resourceCulture);
            }
        }
        
        internal static string str_js_Date_parse {
            get {
                return ResourceManager.GetString("str_js_Date_parse", resourceCulture);
            }
        }
        
        internal static string str_js_Date_parse_pm {
            get {
                return ResourceManager.GetString("str_js_Date_parse_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setdate {
            get {
                return ResourceManager.GetString("str_js_Date_setdate", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setfullyear {
            get {
                return ResourceManager.GetString("str_js_Date_setfullyear", resourceCulture);
            }
        }
        
        internal static string str_js_Date_sethours {
            get {
                return ResourceManager.GetString("str_js_Date_sethours", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setminutes {
            get {
                return ResourceManager.GetString("str_js_Date_setminutes", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setmonth {
            get {
                return ResourceManager.GetString("str_js_Date_setmonth", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setms {
            get {
                return ResourceManager.GetString("str_js_Date_setms", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setseconds {
            get {
                return ResourceManager.GetString("str_js_Date_setseconds", resourceCulture);
            }
        }
        
        internal static string str_js_Date_settime {
            get {
                return ResourceManager.GetString("str_js_Date_settime", resourceCulture);
            }
        }
        
        internal static string str_js_Date_settime_pm {
            get {
                return ResourceManager.GetString("str_js_Date_settime_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setutcdate {
            get {
                return ResourceManager.GetString("str_js_Date_setutcdate", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setutcfullyear {
            get {
                return ResourceManager.GetString("str_js_Date_setutcfullyear", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setutchours {
            get {
                return ResourceManager.GetString("str_js_Date_setutchours", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setutcminutes {
            get {
                return ResourceManager.GetString("str_js_Date_setutcminutes", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setutcmonth {
            get {
                return ResourceManager.GetString("str_js_Date_setutcmonth", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setutcms {
            get {
                return ResourceManager.GetString("str_js_Date_setutcms", resourceCulture);
            }
        }
        
        internal static string str_js_Date_setutcseconds {
            get {
                return ResourceManager.GetString("str_js_Date_setutcseconds", resourceCulture);
            }
        }
        
        internal static string str_js_Date_todatestring {
            get {
                return ResourceManager.GetString("str_js_Date_todatestring", resourceCulture);
            }
        }
        
        internal static string str_js_Date_tolocaledatestring {
            get {
                return ResourceManager.GetString("str_js_Date_tolocaledatestring", resourceCulture);
            }
        }
        
        internal static string str_js_Date_tolocalestring {
            get {
                return ResourceManager.GetString("str_js_Date_tolocalestring", resourceCulture);
            }
        }
        
        internal static string str_js_Date_tolocaletimestring {
            get {
                return ResourceManager.GetString("str_js_Date_tolocaletimestring", resourceCulture);
            }
        }
        
        internal static string str_js_Date_totimestring {
            get {
                return ResourceManager.GetString("str_js_Date_totimestring", resourceCulture);
            }
        }
        
        internal static string str_js_Date_toutcstring {
            get {
                return ResourceManager.GetString("str_js_Date_toutcstring", resourceCulture);
            }
        }
        
        internal static string str_js_Date_UTC {
            get {
                return ResourceManager.GetString("str_js_Date_UTC", resourceCulture);
            }
        }
        
        internal static string str_js_DB_execcommand {
            get {
                return ResourceManager.GetString("str_js_DB_execcommand", resourceCulture);
            }
        }
        
        internal static string str_js_DB_execnonquery {
            get {
                return ResourceManager.GetString("str_js_DB_execnonquery", resourceCulture);
            }
        }
        
        internal static string str_js_DB_execscalar {
            get {
                return ResourceManager.GetString("str_js_DB_execscalar", resourceCulture);
            }
        }
        
        internal static string str_js_DB_sql {
            get {
                return ResourceManager.GetString("str_js_DB_sql", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_abort {
            get {
                return ResourceManager.GetString("str_js_Dlg_abort", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_abortretryignore {
            get {
                return ResourceManager.GetString("str_js_Dlg_abortretryignore", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_cancel {
            get {
                return ResourceManager.GetString("str_js_Dlg_cancel", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_color {
            get {
                return ResourceManager.GetString("str_js_Dlg_color", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_color_pm {
            get {
                return ResourceManager.GetString("str_js_Dlg_color_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_error {
            get {
                return ResourceManager.GetString("str_js_Dlg_error", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_ignore {
            get {
                return ResourceManager.GetString("str_js_Dlg_ignore", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_information {
            get {
                return ResourceManager.GetString("str_js_Dlg_information", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_input {
            get {
                return ResourceManager.GetString("str_js_Dlg_input", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_message {
            get {
                return ResourceManager.GetString("str_js_Dlg_message", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_message_pm1 {
            get {
                return ResourceManager.GetString("str_js_Dlg_message_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_message_pm2 {
            get {
                return ResourceManager.GetString("str_js_Dlg_message_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_message_pm3 {
            get {
                return ResourceManager.GetString("str_js_Dlg_message_pm3", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_message_pm4 {
            get {
                return ResourceManager.GetString("str_js_Dlg_message_pm4", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_no {
            get {
                return ResourceManager.GetString("str_js_Dlg_no", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_ok {
            get {
                return ResourceManager.GetString("str_js_Dlg_ok", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_okcancel {
            get {
                return ResourceManager.GetString("str_js_Dlg_okcancel", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_open {
            get {
                return ResourceManager.GetString("str_js_Dlg_open", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_pmessage {
            get {
                return ResourceManager.GetString("str_js_Dlg_pmessage", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_question {
            get {
                return ResourceManager.GetString("str_js_Dlg_question", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_resok {
            get {
                return ResourceManager.GetString("str_js_Dlg_resok", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_retry {
            get {
                return ResourceManager.GetString("str_js_Dlg_retry", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_retrycancel {
            get {
                return ResourceManager.GetString("str_js_Dlg_retrycancel", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_save {
            get {
                return ResourceManager.GetString("str_js_Dlg_save", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_select {
            get {
                return ResourceManager.GetString("str_js_Dlg_select", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_select_pm2 {
            get {
                return ResourceManager.GetString("str_js_Dlg_select_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_warning {
            get {
                return ResourceManager.GetString("str_js_Dlg_warning", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_yes {
            get {
                return ResourceManager.GetString("str_js_Dlg_yes", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_yesno {
            get {
                return ResourceManager.GetString("str_js_Dlg_yesno", resourceCulture);
            }
        }
        
        internal static string str_js_Dlg_yesnocancel {
            get {
                return ResourceManager.GetString("str_js_Dlg_yesnocancel", resourceCulture);
            }
        }
        
        internal static string str_js_dots {
            get {
                return ResourceManager.GetString("str_js_dots", resourceCulture);
            }
        }
        
        internal static string str_js_eventname {
            get {
                return ResourceManager.GetString("str_js_eventname", resourceCulture);
            }
        }
        
        internal static string str_js_fgcolor {
            get {
                return ResourceManager.GetString("str_js_fgcolor", resourceCulture);
            }
        }
        
        internal static string str_js_Field_getvalue {
            get {
                return ResourceManager.GetString("str_js_Field_getvalue", resourceCulture);
            }
        }
        
        internal static string str_js_Field_getvalue_pm {
            get {
                return ResourceManager.GetString("str_js_Field_getvalue_pm", resourceCulture);
            }
        }
        
        internal static string str_js_File_exec {
            get {
                return ResourceManager.GetString("str_js_File_exec", resourceCulture);
            }
        }
        
        internal static string str_js_File_getdirname {
            get {
                return ResourceManager.GetString("str_js_File_getdirname", resourceCulture);
            }
        }
        
        internal static string str_js_File_getdrive {
            get {
                return ResourceManager.GetString("str_js_File_getdrive", resourceCulture);
            }
        }
        
        internal static string str_js_File_getext {
            get {
                return ResourceManager.GetString("str_js_File_getext", resourceCulture);
            }
        }
        
        internal static string str_js_File_getfilename {
            get {
                return ResourceManager.GetString("str_js_File_getfilename", resourceCulture);
            }
        }
        
        internal static string str_js_File_path {
            get {
                return ResourceManager.GetString("str_js_File_path", resourceCulture);
            }
        }
        
        internal static string str_js_File_readalltext {
            get {
                return ResourceManager.GetString("str_js_File_readalltext", resourceCulture);
            }
        }
        
        internal static string str_js_File_repath {
            get {
                return ResourceManager.GetString("str_js_File_repath", resourceCulture);
            }
        }
        
        internal static string str_js_File_toabsolute {
            get {
                return ResourceManager.GetString("str_js_File_toabsolute", resourceCulture);
            }
        }
        
        internal static string str_js_File_torelative {
            get {
                return ResourceManager.GetString("str_js_File_torelative", resourceCulture);
            }
        }
        
        internal static string str_js_File_writealltext {
            get {
                return ResourceManager.GetString("str_js_File_writealltext", resourceCulture);
            }
        }
        
        internal static string str_js_fromcharcode_pm {
            get {
                return ResourceManager.GetString("str_js_fromcharcode_pm", resourceCulture);
            }
        }
        
        internal static string str_js_function {
            get {
                return ResourceManager.GetString("str_js_function", resourceCulture);
            }
        }
        
        internal static string str_js_FV_fullpath {
            get {
                return ResourceManager.GetString("str_js_FV_fullpath", resourceCulture);
            }
        }
        
        internal static string str_js_FV_path {
            get {
                return ResourceManager.GetString("str_js_FV_path", resourceCulture);
            }
        }
        
        internal static string str_js_FV_thumbnail {
            get {
                return ResourceManager.GetString("str_js_FV_thumbnail", resourceCulture);
            }
        }
        
        internal static string str_js_height {
            get {
                return ResourceManager.GetString("str_js_height", resourceCulture);
            }
        }
        
        internal static string str_js_hours {
            get {
                return ResourceManager.GetString("str_js_hours", resourceCulture);
            }
        }
        
        internal static string str_js_image {
            get {
                return ResourceManager.GetString("str_js_image", resourceCulture);
            }
        }
        
        internal static string str_js_Image_loaddb {
            get {
                return ResourceManager.GetString("str_js_Image_loaddb", resourceCulture);
            }
        }
        
        internal static string str_js_Image_loaddb_pm1 {
            get {
                return ResourceManager.GetString("str_js_Image_loaddb_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_Image_loaddb_pm2 {
            get {
                return ResourceManager.GetString("str_js_Image_loaddb_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_Image_loaddb_pm3 {
            get {
                return ResourceManager.GetString("str_js_Image_loaddb_pm3", resourceCulture);
            }
        }
        
        internal static string str_js_Image_loadfile {
            get {
                return ResourceManager.GetString("str_js_Image_loadfile", resourceCulture);
            }
        }
        
        internal static string str_js_Image_loadfile_pm {
            get {
                return ResourceManager.GetString("str_js_Image_loadfile_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Image_loadthumb {
            get {
                return ResourceManager.GetString("str_js_Image_loadthumb", resourceCulture);
            }
        }
        
        internal static string str_js_Image_save {
            get {
                return ResourceManager.GetString("str_js_Image_save", resourceCulture);
            }
        }
        
        internal static string str_js_Image_save_pm {
            get {
                return ResourceManager.GetString("str_js_Image_save_pm", resourceCulture);
            }
        }
        
        internal static string str_js_indexof_pm {
            get {
                return ResourceManager.GetString("str_js_indexof_pm", resourceCulture);
            }
        }
        
        internal static string str_js_indexof_pm2 {
            get {
                return ResourceManager.GetString("str_js_indexof_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_left {
            get {
                return ResourceManager.GetString("str_js_left", resourceCulture);
            }
        }
        
        internal static string str_js_length {
            get {
                return ResourceManager.GetString("str_js_length", resourceCulture);
            }
        }
        
        internal static string str_js_List_count {
            get {
                return ResourceManager.GetString("str_js_List_count", resourceCulture);
            }
        }
        
        internal static string str_js_List_getvalue {
            get {
                return ResourceManager.GetString("str_js_List_getvalue", resourceCulture);
            }
        }
        
        internal static string str_js_List_selcount {
            get {
                return ResourceManager.GetString("str_js_List_selcount", resourceCulture);
            }
        }
        
        internal static string str_js_List_setvalue {
            get {
                return ResourceManager.GetString("str_js_List_setvalue", resourceCulture);
            }
        }
        
        internal static string str_js_List_setvalue_pm3 {
            get {
                return ResourceManager.GetString("str_js_List_setvalue_pm3", resourceCulture);
            }
        }
        
        internal static string str_js_List_value_pm1 {
            get {
                return ResourceManager.GetString("str_js_List_value_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_List_value_pm2 {
            get {
                return ResourceManager.GetString("str_js_List_value_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_localocompare_pm {
            get {
                return ResourceManager.GetString("str_js_localocompare_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Mask_mask {
            get {
                return ResourceManager.GetString("str_js_Mask_mask", resourceCulture);
            }
        }
        
        internal static string str_js_match_pm {
            get {
                return ResourceManager.GetString("str_js_match_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Math_abs {
            get {
                return ResourceManager.GetString("str_js_Math_abs", resourceCulture);
            }
        }
        
        internal static string str_js_Math_acos {
            get {
                return ResourceManager.GetString("str_js_Math_acos", resourceCulture);
            }
        }
        
        internal static string str_js_Math_asin {
            get {
                return ResourceManager.GetString("str_js_Math_asin", resourceCulture);
            }
        }
        
        internal static string str_js_Math_atan {
            get {
                return ResourceManager.GetString("str_js_Math_atan", resourceCulture);
            }
        }
        
        internal static string str_js_Math_atan2 {
            get {
                return ResourceManager.GetString("str_js_Math_atan2", resourceCulture);
            }
        }
        
        internal static string str_js_Math_ceil {
            get {
                return ResourceManager.GetString("str_js_Math_ceil", resourceCulture);
            }
        }
        
        internal static string str_js_Math_cos {
            get {
                return ResourceManager.GetString("str_js_Math_cos", resourceCulture);
            }
        }
        
        internal static string str_js_Math_E {
            get {
                return ResourceManager.GetString("str_js_Math_E", resourceCulture);
            }
        }
        
        internal static string str_js_Math_exp {
            get {
                return ResourceManager.GetString("str_js_Math_exp", resourceCulture);
            }
        }
        
        internal static string str_js_Math_floor {
            get {
                return ResourceManager.GetString("str_js_Math_floor", resourceCulture);
            }
        }
        
        internal static string str_js_Math_LN10 {
            get {
                return ResourceManager.GetString("str_js_Math_LN10", resourceCulture);
            }
        }
        
        internal static string str_js_Math_LN2 {
            get {
                return ResourceManager.GetString("str_js_Math_LN2", resourceCulture);
            }
        }
        
        internal static string str_js_Math_log {
            get {
                return ResourceManager.GetString("str_js_Math_log", resourceCulture);
            }
        }
        
        internal static string str_js_Math_LOG10E {
            get {
                return ResourceManager.GetString("str_js_Math_LOG10E", resourceCulture);
            }
        }
        
        internal static string str_js_Math_LOG2E {
            get {
                return ResourceManager.GetString("str_js_Math_LOG2E", resourceCulture);
            }
        }
        
        internal static string str_js_Math_max {
            get {
                return ResourceManager.GetString("str_js_Math_max", resourceCulture);
            }
        }
        
        internal static string str_js_Math_min {
            get {
                return ResourceManager.GetString("str_js_Math_min", resourceCulture);
            }
        }
        
        internal static string str_js_Math_PI {
            get {
                return ResourceManager.GetString("str_js_Math_PI", resourceCulture);
            }
        }
        
        internal static string str_js_Math_pow {
            get {
                return ResourceManager.GetString("str_js_Math_pow", resourceCulture);
            }
        }
        
        internal static string str_js_Math_random {
            get {
                return ResourceManager.GetString("str_js_Math_random", resourceCulture);
            }
        }
        
        internal static string str_js_Math_round {
            get {
                return ResourceManager.GetString("str_js_Math_round", resourceCulture);
            }
        }
        
        internal static string str_js_Math_sin {
            get {
                return ResourceManager.GetString("str_js_Math_sin", resourceCulture);
            }
        }
        
        internal static string str_js_Math_sqrt {
            get {
                return ResourceManager.GetString("str_js_Math_sqrt", resourceCulture);
            }
        }
        
        internal static string str_js_Math_SQRT1_2 {
            get {
                return ResourceManager.GetString("str_js_Math_SQRT1_2", resourceCulture);
            }
        }
        
        internal static string str_js_Math_SQRT2 {
            get {
                return ResourceManager.GetString("str_js_Math_SQRT2", resourceCulture);
            }
        }
        
        internal static string str_js_Math_tan {
            get {
                return ResourceManager.GetString("str_js_Math_tan", resourceCulture);
            }
        }
        
        internal static string str_js_Math_targetnum {
            get {
                return ResourceManager.GetString("str_js_Math_targetnum", resourceCulture);
            }
        }
        
        internal static string str_js_minutes {
            get {
                return ResourceManager.GetString("str_js_minutes", resourceCulture);
            }
        }
        
        internal static string str_js_month {
            get {
                return ResourceManager.GetString("str_js_month", resourceCulture);
            }
        }
        
        internal static string str_js_ms {
            get {
                return ResourceManager.GetString("str_js_ms", resourceCulture);
            }
        }
        
        internal static string str_js_Net_down_pm1 {
            get {
                return ResourceManager.GetString("str_js_Net_down_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_Net_down_pm2 {
            get {
                return ResourceManager.GetString("str_js_Net_down_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_Net_downtext {
            get {
                return ResourceManager.GetString("str_js_Net_downtext", resourceCulture);
            }
        }
        
        internal static string str_js_Net_downxml {
            get {
                return ResourceManager.GetString("str_js_Net_downxml", resourceCulture);
            }
        }
        
        internal static string str_js_optional {
            get {
                return ResourceManager.GetString("str_js_optional", resourceCulture);
            }
        }
        
        internal static string str_js_POF_alias {
            get {
                return ResourceManager.GetString("str_js_POF_alias", resourceCulture);
            }
        }
        
        internal static string str_js_POF_enabled {
            get {
                return ResourceManager.GetString("str_js_POF_enabled", resourceCulture);
            }
        }
        
        internal static string str_js_POF_focus {
            get {
                return ResourceManager.GetString("str_js_POF_focus", resourceCulture);
            }
        }
        
        internal static string str_js_POF_font {
            get {
                return ResourceManager.GetString("str_js_POF_font", resourceCulture);
            }
        }
        
        internal static string str_js_POF_fontsize {
            get {
                return ResourceManager.GetString("str_js_POF_fontsize", resourceCulture);
            }
        }
        
        internal static string str_js_POF_tabindex {
            get {
                return ResourceManager.GetString("str_js_POF_tabindex", resourceCulture);
            }
        }
        
        internal static string str_js_POF_visible {
            get {
                return ResourceManager.GetString("str_js_POF_visible", resourceCulture);
            }
        }
        
        internal static string str_js_propimage {
            get {
                return ResourceManager.GetString("str_js_propimage", resourceCulture);
            }
        }
        
        internal static string str_js_Rdo_text {
            get {
                return ResourceManager.GetString("str_js_Rdo_text", resourceCulture);
            }
        }
        
        internal static string str_js_Rdo_value {
            get {
                return ResourceManager.GetString("str_js_Rdo_value", resourceCulture);
            }
        }
        
        internal static string str_js_replace_pm1 {
            get {
                return ResourceManager.GetString("str_js_replace_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_replace_pm2 {
            get {
                return ResourceManager.GetString("str_js_replace_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_search_pm {
            get {
                return ResourceManager.GetString("str_js_search_pm", resourceCulture);
            }
        }
        
        internal static string str_js_seconds {
            get {
                return ResourceManager.GetString("str_js_seconds", resourceCulture);
            }
        }
        
        internal static string str_js_slice_pm1 {
            get {
                return ResourceManager.GetString("str_js_slice_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_slice_pm2 {
            get {
                return ResourceManager.GetString("str_js_slice_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_split_pm1 {
            get {
                return ResourceManager.GetString("str_js_split_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_split_pm2 {
            get {
                return ResourceManager.GetString("str_js_split_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_Str_charat {
            get {
                return ResourceManager.GetString("str_js_Str_charat", resourceCulture);
            }
        }
        
        internal static string str_js_Str_charcodeat {
            get {
                return ResourceManager.GetString("str_js_Str_charcodeat", resourceCulture);
            }
        }
        
        internal static string str_js_Str_concat {
            get {
                return ResourceManager.GetString("str_js_Str_concat", resourceCulture);
            }
        }
        
        internal static string str_js_Str_concatpm {
            get {
                return ResourceManager.GetString("str_js_Str_concatpm", resourceCulture);
            }
        }
        
        internal static string str_js_Str_fromcharcode {
            get {
                return ResourceManager.GetString("str_js_Str_fromcharcode", resourceCulture);
            }
        }
        
        internal static string str_js_Str_indexof {
            get {
                return ResourceManager.GetString("str_js_Str_indexof", resourceCulture);
            }
        }
        
        internal static string str_js_Str_lastindexof {
            get {
                return ResourceManager.GetString("str_js_Str_lastindexof", resourceCulture);
            }
        }
        
        internal static string str_js_Str_localocompare {
            get {
                return ResourceManager.GetString("str_js_Str_localocompare", resourceCulture);
            }
        }
        
        internal static string str_js_Str_match {
            get {
                return ResourceManager.GetString("str_js_Str_match", resourceCulture);
            }
        }
        
        internal static string str_js_Str_replace {
            get {
                return ResourceManager.GetString("str_js_Str_replace", resourceCulture);
            }
        }
        
        internal static string str_js_Str_search {
            get {
                return ResourceManager.GetString("str_js_Str_search", resourceCulture);
            }
        }
        
        internal static string str_js_Str_slice {
            get {
                return ResourceManager.GetString("str_js_Str_slice", resourceCulture);
            }
        }
        
        internal static string str_js_Str_split {
            get {
                return ResourceManager.GetString("str_js_Str_split", resourceCulture);
            }
        }
        
        internal static string str_js_Str_substring {
            get {
                return ResourceManager.GetString("str_js_Str_substring", resourceCulture);
            }
        }
        
        internal static string str_js_Str_tolocalelowercase {
            get {
                return ResourceManager.GetString("str_js_Str_tolocalelowercase", resourceCulture);
            }
        }
        
        internal static string str_js_Str_tolocaleuppercase {
            get {
                return ResourceManager.GetString("str_js_Str_tolocaleuppercase", resourceCulture);
            }
        }
        
        internal static string str_js_Str_tolowercase {
            get {
                return ResourceManager.GetString("str_js_Str_tolowercase", resourceCulture);
            }
        }
        
        internal static string str_js_Str_touppercase {
            get {
                return ResourceManager.GetString("str_js_Str_touppercase", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_hiragana {
            get {
                return ResourceManager.GetString("str_js_StrConv_hiragana", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_katakana {
            get {
                return ResourceManager.GetString("str_js_StrConv_katakana", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_narrow {
            get {
                return ResourceManager.GetString("str_js_StrConv_narrow", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_pm {
            get {
                return ResourceManager.GetString("str_js_StrConv_pm", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_proper {
            get {
                return ResourceManager.GetString("str_js_StrConv_proper", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_trim {
            get {
                return ResourceManager.GetString("str_js_StrConv_trim", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_trim_pm {
            get {
                return ResourceManager.GetString("str_js_StrConv_trim_pm", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_wide {
            get {
                return ResourceManager.GetString("str_js_StrConv_wide", resourceCulture);
            }
        }
        
        internal static string str_js_StrConv_yomigana {
            get {
                return ResourceManager.GetString("str_js_StrConv_yomigana", resourceCulture);
            }
        }
        
        internal static string str_js_string {
            get {
                return ResourceManager.GetString("str_js_string", resourceCulture);
            }
        }
        
        internal static string str_js_substring_pm1 {
            get {
                return ResourceManager.GetString("str_js_substring_pm1", resourceCulture);
            }
        }
        
        internal static string str_js_substring_pm2 {
            get {
                return ResourceManager.GetString("str_js_substring_pm2", resourceCulture);
            }
        }
        
        internal static string str_js_targetitem {
            get {
                return ResourceManager.GetString("str_js_targetitem", resourceCulture);
            }
        }
        
        internal static string str_js_text {
            get {
                return ResourceManager.GetString("str_js_text", resourceCulture);
            }
        }
        
        internal static string str_js_Text_maxlen {
            get {
                return ResourceManager.GetString("str_js_Text_maxlen", resourceCulture);
            }
        }
        
        internal static string str_js_Text_value {
            get {
                return ResourceManager.GetString("str_js_Text_value", resourceCulture);
            }
        }
        
        internal static string str_js_Text_valuetype {
            get {
                return ResourceManager.GetString("str_js_Text_valuetype", resourceCulture);
            }
        }
        
        internal static string str_js_TextBase_reset {
            get {
                return ResourceManager.GetString("str_js_TextBase_reset", resourceCulture);
            }
        }
        
        internal static string str_js_TextBase_seltext {
            get {
                return ResourceManager.GetString("str_js_TextBase_seltext", resourceCulture);
            }
        }
        
        internal static string str_js_top {
            get {
                return ResourceManager.GetString("str_js_top", resourceCulture);
            }
        }
        
        internal static string str_js_tostring {
            get {
                return ResourceManager.GetString("str_js_tostring", resourceCulture);
            }
        }
        
        internal static string str_js_value1 {
            get {
                return ResourceManager.GetString("str_js_value1", resourceCulture);
            }
        }
        
        internal static string str_js_value2 {
            get {
                return ResourceManager.GetString("str_js_value2", resourceCulture);
            }
        }
        
        internal static string str_js_WB_html {
            get {
                return ResourceManager.GetString("str_js_WB_html", resourceCulture);
            }
        }
        
        internal static string str_js_WB_navigate {
            get {
                return ResourceManager.GetString("str_js_WB_navigate", resourceCulture);
            }
        }
        
        internal static string str_js_WB_navigate_pm {
            get {
                return ResourceManager.GetString("str_js_WB_navigate_pm", resourceCulture);
            }
        }
        
        internal static string str_js_WB_url {
            get {
                return ResourceManager.GetString("str_js_WB_url", resourceCulture);
            }
        }
        
        internal static string str_js_width {
            get {
                return ResourceManager.GetString("str_js_width", resourceCulture);
            }
        }
        
        internal static string str_js_Win_alt {
            get {
                return ResourceManager.GetString("str_js_Win_alt", resourceCulture);
            }
        }
        
        internal static string str_js_Win_ctrl {
            get {
                return ResourceManager.GetString("str_js_Win_ctrl", resourceCulture);
            }
        }
        
        internal static string str_js_Win_modkey {
            get {
                return ResourceManager.GetString("str_js_Win_modkey", resourceCulture);
            }
        }
        
        internal static string str_js_Win_modkey_pm {
            get {
                return ResourceManager.GetString("str_js_Win_modkey_pm", resourceCulture);
            }
        }
        
        internal static string str_js_Win_shift {
            get {
                return ResourceManager.GetString("str_js_Win_shift", resourceCulture);
            }
        }
        
        internal static string str_js_Xml_value {
            get {
                return ResourceManager.GetString("str_js_Xml_value", resourceCulture);
            }
        }
        
        internal static string str_js_xmlnode {
            get {
                return ResourceManager.GetString("str_js_xmlnode", resourceCulture);
            }
        }
        
        internal static string str_js_XmlNode_getattribute {
            get {
                return ResourceManager.GetString("str_js_XmlNode_getattribute", resourceCulture);
            }
        }
        
        internal static string str_js_XmlNode_getattribute_pm {
            get {
                return ResourceManager.GetString("str_js_XmlNode_getattribute_pm", resourceCulture);
            }
        }
        
        internal static string str_js_XmlNode_getnode_pm {
            get {
                return ResourceManager.GetString("str_js_XmlNode_getnode_pm", resourceCulture);
            }
        }
        
        internal static string str_js_XmlNode_getnodes {
            get {
                return ResourceManager.GetString("str_js_XmlNode_getnodes", resourceCulture);
            }
        }
        
        internal static string str_js_XmlNode_getsinglenode {
            get {
                return ResourceManager.GetString("str_js_XmlNode_getsinglenode", resourceCulture);
            }
        }
        
        internal static string str_js_year {
            get {
                return ResourceManager.GetString("str_js_year", resourceCulture);
            }
        }
        
        internal static string str_ScriptApplyMsg {
            get {
                return ResourceManager.GetString("str_ScriptApplyMsg", resourceCulture);
            }
        }
    }
}
