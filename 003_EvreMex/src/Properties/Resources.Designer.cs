namespace EvreMex.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvreMex.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Cards {
            get {
                object obj = ResourceManager.GetObject("img_Cards", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Cart {
            get {
                object obj = ResourceManager.GetObject("img_Cart", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_ConnectDB {
            get {
                object obj = ResourceManager.GetObject("img_ConnectDB", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Database {
            get {
                object obj = ResourceManager.GetObject("img_Database", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_EmptyForm {
            get {
                object obj = ResourceManager.GetObject("img_EmptyForm", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_FormEditor {
            get {
                object obj = ResourceManager.GetObject("img_FormEditor", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Help {
            get {
                object obj = ResourceManager.GetObject("img_Help", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Mouse {
            get {
                object obj = ResourceManager.GetObject("img_Mouse", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_New {
            get {
                object obj = ResourceManager.GetObject("img_New", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_new_database {
            get {
                object obj = ResourceManager.GetObject("img_new_database", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_new_formedit {
            get {
                object obj = ResourceManager.GetObject("img_new_formedit", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_new_netdb {
            get {
                object obj = ResourceManager.GetObject("img_new_netdb", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_new_script {
            get {
                object obj = ResourceManager.GetObject("img_new_script", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_new_syntax {
            get {
                object obj = ResourceManager.GetObject("img_new_syntax", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_new_table {
            get {
                object obj = ResourceManager.GetObject("img_new_table", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_new_template {
            get {
                object obj = ResourceManager.GetObject("img_new_template", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_pnl_pin {
            get {
                object obj = ResourceManager.GetObject("img_pnl_pin", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_pnl_right {
            get {
                object obj = ResourceManager.GetObject("img_pnl_right", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Print {
            get {
                object obj = ResourceManager.GetObject("img_Print", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Resource {
            get {
                object obj = ResourceManager.GetObject("img_Resource", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_SaveAs {
            get {
                object obj = ResourceManager.GetObject("img_SaveAs", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Skin {
            get {
                object obj = ResourceManager.GetObject("img_Skin", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_star_blue {
            get {
                object obj = ResourceManager.GetObject("img_star_blue", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_star_normal {
            get {
                object obj = ResourceManager.GetObject("img_star_normal", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Syntax {
            get {
                object obj = ResourceManager.GetObject("img_Syntax", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static byte[] skin {
            get {
                object obj = ResourceManager.GetObject("skin", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static string str_AddCard {
            get {
                return ResourceManager.GetString("str_AddCard", resourceCulture);
            }
        }
        
        internal static string str_AliasIsEmpty {
            get {
                return ResourceManager.GetString("str_AliasIsEmpty", resourceCulture);
            }
        }
        
        internal static string str_AlreadyExistFile {
            get {
                return ResourceManager.GetString("str_AlreadyExistFile", resourceCulture);
            }
        }
        
        internal static string str_Alter_AddField {
            get {
                return ResourceManager.GetString("str_Alter_AddField", resourceCulture);
            }
        }
        
        internal static string str_Alter_Change {
            get {
                return ResourceManager.GetString("str_Alter_Change", resourceCulture);
            }
        }
        
        internal static string str_Alter_Delete {
            get {
                return ResourceManager.GetString("str_Alter_Delete", resourceCulture);
            }
        }
        
        internal static string str_Alter_Finish {
            get {
                return ResourceManager.GetString("str_Alter_Finish", resourceCulture);
            }
        }
        
        internal static string str_Alter_Rename {
            get {
                return ResourceManager.GetString("str_Alter_Rename", resourceCulture);
            }
        }
        
        internal static string str_Alter_Reset {
            get {
                return ResourceManager.GetString("str_Alter_Reset", resourceCulture);
            }
        }
        
        internal static string str_Alter_Shunt {
            get {
                return ResourceManager.GetString("str_Alter_Shunt", resourceCulture);
            }
        }
        
        internal static string str_Alter_Update {
            get {
                return ResourceManager.GetString("str_Alter_Update", resourceCulture);
            }
        }
        
        internal static string str_AssociateExt {
            get {
                return ResourceManager.GetString("str_AssociateExt", resourceCulture);
            }
        }
        
        internal static string str_BuyNowAddress {
            get {
                return ResourceManager.GetString("str_BuyNowAddress", resourceCulture);
            }
        }
        
        internal static string str_CantConvert {
            get {
                return ResourceManager.GetString("str_CantConvert", resourceCulture);
            }
        }
        
        internal static string str_CantGetOSID {
            get {
                return ResourceManager.GetString("str_CantGetOSID", resourceCulture);
            }
        }
        
        internal static string str_CardIsEmpty {
            get {
                return ResourceManager.GetString("str_CardIsEmpty", resourceCulture);
            }
        }
        
        internal static string str_ChangeData {
            get {
                return ResourceManager.GetString("str_ChangeData", resourceCulture);
            }
        }
        
        internal static string str_Complete {
            get {
                return ResourceManager.GetString("str_Complete", resourceCulture);
            }
        }
        
        internal static string str_ConnectServer {
            get {
                return ResourceManager.GetString("str_ConnectServer", resourceCulture);
            }
        }
        
        internal static string str_DBFilter {
            get {
                return ResourceManager.GetString("str_DBFilter", resourceCulture);
            }
        }
        
        internal static string str_DefDelete {
            get {
                return ResourceManager.GetString("str_DefDelete", resourceCulture);
            }
        }
        
        internal static string str_DeleteCard {
            get {
                return ResourceManager.GetString("str_DeleteCard", resourceCulture);
            }
        }
        
        internal static string str_DeleteOldDB {
            get {
                return ResourceManager.GetString("str_DeleteOldDB", resourceCulture);
            }
        }
        
        internal static string str_DissociateExt {
            get {
                return ResourceManager.GetString("str_DissociateExt", resourceCulture);
            }
        }
        
        internal static string str_Editor {
            get {
                return ResourceManager.GetString("str_Editor", resourceCulture);
            }
        }
        
        internal static string str_ErrReason {
            get {
                return ResourceManager.GetString("str_ErrReason", resourceCulture);
            }
        }
        
        internal static string str_ErrTrace {
            get {
                return ResourceManager.GetString("str_ErrTrace", resourceCulture);
            }
        }
        
        internal static string str_ErrType {
            get {
                return ResourceManager.GetString("str_ErrType", resourceCulture);
            }
        }
        
        internal static string str_free_RegType {
            get {
                return ResourceManager.GetString("str_free_RegType", resourceCulture);
            }
        }
        
        internal static string str_free_Upgrade {
            get {
                return ResourceManager.GetString("str_free_Upgrade", resourceCulture);
            }
        }
        
        internal static string str_Get64bitOleDB {
            get {
                return ResourceManager.GetString("str_Get64bitOleDB", resourceCulture);
            }
        }
        
        internal static string str_Importing {
            get {
                return ResourceManager.GetString("str_Importing", resourceCulture);
            }
        }
        
        internal static string str_Information {
            get {
                return ResourceManager.GetString("str_Information", resourceCulture);
            }
        }
        
        internal static string str_InputNewTable {
            get {
                return ResourceManager.GetString("str_InputNewTable", resourceCulture);
            }
        }
        
        internal static string str_InputNewTableMsg {
            get {
                return ResourceManager.GetString("str_InputNewTableMsg", resourceCulture);
            }
        }
        
        internal static string str_NameEmpty {
            get {
                return ResourceManager.GetString("str_NameEmpty", resourceCulture);
            }
        }
        
        internal static string str_NameTooLong {
            get {
                return ResourceManager.GetString("str_NameTooLong", resourceCulture);
            }
        }
        
        internal static string str_NameFirstLetter {
            get {
                return ResourceManager.GetString("str_NameFirstLetter", resourceCulture);
            }
        }
        
        internal static string str_NameInvalidChar {
            get {
                return ResourceManager.GetString("str_NameInvalidChar", resourceCulture);
            }
        }
        
        internal static string str_NameReserved {
            get {
                return ResourceManager.GetString("str_NameReserved", resourceCulture);
            }
        }
        
        internal static string str_new_CardFile {
            get {
                return ResourceManager.GetString("str_new_CardFile", resourceCulture);
            }
        }
        
        internal static string str_new_Database {
            get {
                return ResourceManager.GetString("str_new_Database", resourceCulture);
            }
        }
        
        internal static string str_new_ExplainCard {
            get {
                return ResourceManager.GetString("str_new_ExplainCard", resourceCulture);
            }
        }
        
        internal static string str_new_ExplainForm {
            get {
                return ResourceManager.GetString("str_new_ExplainForm", resourceCulture);
            }
        }
        
        internal static string str_new_ExplainNet {
            get {
                return ResourceManager.GetString("str_new_ExplainNet", resourceCulture);
            }
        }
        
        internal static string str_new_ExplainRegular {
            get {
                return ResourceManager.GetString("str_new_ExplainRegular", resourceCulture);
            }
        }
        
        internal static string str_new_ExplainScript {
            get {
                return ResourceManager.GetString("str_new_ExplainScript", resourceCulture);
            }
        }
        
        internal static string str_new_ExplainSyntax {
            get {
                return ResourceManager.GetString("str_new_ExplainSyntax", resourceCulture);
            }
        }
        
        internal static string str_new_ExplainTemplate {
            get {
                return ResourceManager.GetString("str_new_ExplainTemplate", resourceCulture);
            }
        }
        
        internal static string str_new_Form {
            get {
                return ResourceManager.GetString("str_new_Form", resourceCulture);
            }
        }
        
        internal static string str_new_NetDB {
            get {
                return ResourceManager.GetString("str_new_NetDB", resourceCulture);
            }
        }
        
        internal static string str_new_Script {
            get {
                return ResourceManager.GetString("str_new_Script", resourceCulture);
            }
        }
        
        internal static string str_new_SelDBFile {
            get {
                return ResourceManager.GetString("str_new_SelDBFile", resourceCulture);
            }
        }
        
        internal static string str_new_SelTmplFile {
            get {
                return ResourceManager.GetString("str_new_SelTmplFile", resourceCulture);
            }
        }
        
        internal static string str_new_Syntax {
            get {
                return ResourceManager.GetString("str_new_Syntax", resourceCulture);
            }
        }
        
        internal static string str_new_Template {
            get {
                return ResourceManager.GetString("str_new_Template", resourceCulture);
            }
        }
        
        internal static string str_NoCompatibleItem {
            get {
                return ResourceManager.GetString("str_NoCompatibleItem", resourceCulture);
            }
        }
        
        internal static string str_NoDBFile {
            get {
                return ResourceManager.GetString("str_NoDBFile", resourceCulture);
            }
        }
        
        internal static string str_NoImportData {
            get {
                return ResourceManager.GetString("str_NoImportData", resourceCulture);
            }
        }
        
        internal static string str_NotSkinFile {
            get {
                return ResourceManager.GetString("str_NotSkinFile", resourceCulture);
            }
        }
        
        internal static string str_OleDBFilter {
            get {
                return ResourceManager.GetString("str_OleDBFilter", resourceCulture);
            }
        }
        
        internal static string str_Parts {
            get {
                return ResourceManager.GetString("str_Parts", resourceCulture);
            }
        }
        
        internal static string str_PluginErrOccur {
            get {
                return ResourceManager.GetString("str_PluginErrOccur", resourceCulture);
            }
        }
        
        internal static string str_Project {
            get {
                return ResourceManager.GetString("str_Project", resourceCulture);
            }
        }
        
        internal static string str_RegFailed {
            get {
                return ResourceManager.GetString("str_RegFailed", resourceCulture);
            }
        }
        
        internal static string str_RegSuccess {
            get {
                return ResourceManager.GetString("str_RegSuccess", resourceCulture);
            }
        }
        
        internal static string str_ResetShortcut {
            get {
                return ResourceManager.GetString("str_ResetShortcut", resourceCulture);
            }
        }
        
        internal static string str_RestoreTempDBFile {
            get {
                return ResourceManager.GetString("str_RestoreTempDBFile", resourceCulture);
            }
        }
        
        internal static string str_SaveVVTmp {
            get {
                return ResourceManager.GetString("str_SaveVVTmp", resourceCulture);
            }
        }
        
        internal static string str_sc_AdjustGrid {
            get {
                return ResourceManager.GetString("str_sc_AdjustGrid", resourceCulture);
            }
        }
        
        internal static string str_sc_ApplyCard {
            get {
                return ResourceManager.GetString("str_sc_ApplyCard", resourceCulture);
            }
        }
        
        internal static string str_sc_Bold {
            get {
                return ResourceManager.GetString("str_sc_Bold", resourceCulture);
            }
        }
        
        internal static string str_sc_ChangeHtmlMode {
            get {
                return ResourceManager.GetString("str_sc_ChangeHtmlMode", resourceCulture);
            }
        }
        
        internal static string str_sc_Connect {
            get {
                return ResourceManager.GetString("str_sc_Connect", resourceCulture);
            }
        }
        
        internal static string str_sc_Copy {
            get {
                return ResourceManager.GetString("str_sc_Copy", resourceCulture);
            }
        }
        
        internal static string str_sc_Cut {
            get {
                return ResourceManager.GetString("str_sc_Cut", resourceCulture);
            }
        }
        
        internal static string str_sc_DeleteCard {
            get {
                return ResourceManager.GetString("str_sc_DeleteCard", resourceCulture);
            }
        }
        
        internal static string str_sc_Extra {
            get {
                return ResourceManager.GetString("str_sc_Extra", resourceCulture);
            }
        }
        
        internal static string str_sc_Help {
            get {
                return ResourceManager.GetString("str_sc_Help", resourceCulture);
            }
        }
        
        internal static string str_sc_Indent {
            get {
                return ResourceManager.GetString("str_sc_Indent", resourceCulture);
            }
        }
        
        internal static string str_sc_InsHorizon {
            get {
                return ResourceManager.GetString("str_sc_InsHorizon", resourceCulture);
            }
        }
        
        internal static string str_sc_InsImage {
            get {
                return ResourceManager.GetString("str_sc_InsImage", resourceCulture);
            }
        }
        
        internal static string str_sc_InsLink {
            get {
                return ResourceManager.GetString("str_sc_InsLink", resourceCulture);
            }
        }
        
        internal static string str_sc_Italic {
            get {
                return ResourceManager.GetString("str_sc_Italic", resourceCulture);
            }
        }
        
        internal static string str_sc_Jump {
            get {
                return ResourceManager.GetString("str_sc_Jump", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifyBottom {
            get {
                return ResourceManager.GetString("str_sc_JustifyBottom", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifyCenter {
            get {
                return ResourceManager.GetString("str_sc_JustifyCenter", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifyHeight {
            get {
                return ResourceManager.GetString("str_sc_JustifyHeight", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifyLeft {
            get {
                return ResourceManager.GetString("str_sc_JustifyLeft", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifyMiddle {
            get {
                return ResourceManager.GetString("str_sc_JustifyMiddle", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifyRight {
            get {
                return ResourceManager.GetString("str_sc_JustifyRight", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifySize {
            get {
                return ResourceManager.GetString("str_sc_JustifySize", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifyTop {
            get {
                return ResourceManager.GetString("str_sc_JustifyTop", resourceCulture);
            }
        }
        
        internal static string str_sc_JustifyWidth {
            get {
                return ResourceManager.GetString("str_sc_JustifyWidth", resourceCulture);
            }
        }
        
        internal static string str_sc_LineJump {
            get {
                return ResourceManager.GetString("str_sc_LineJump", resourceCulture);
            }
        }
        
        internal static string str_sc_LoadMacro {
            get {
                return ResourceManager.GetString("str_sc_LoadMacro", resourceCulture);
            }
        }
        
        internal static string str_sc_MoveLast {
            get {
                return ResourceManager.GetString("str_sc_MoveLast", resourceCulture);
            }
        }
        
        internal static string str_sc_MoveNext {
            get {
                return ResourceManager.GetString("str_sc_MoveNext", resourceCulture);
            }
        }
        
        internal static string str_sc_MovePrev {
            get {
                return ResourceManager.GetString("str_sc_MovePrev", resourceCulture);
            }
        }
        
        internal static string str_sc_MoveTop {
            get {
                return ResourceManager.GetString("str_sc_MoveTop", resourceCulture);
            }
        }
        
        internal static string str_sc_New {
            get {
                return ResourceManager.GetString("str_sc_New", resourceCulture);
            }
        }
        
        internal static string str_sc_Open {
            get {
                return ResourceManager.GetString("str_sc_Open", resourceCulture);
            }
        }
        
        internal static string str_sc_OrderedList {
            get {
                return ResourceManager.GetString("str_sc_OrderedList", resourceCulture);
            }
        }
        
        internal static string str_sc_Outdent {
            get {
                return ResourceManager.GetString("str_sc_Outdent", resourceCulture);
            }
        }
        
        internal static string str_sc_Paste {
            get {
                return ResourceManager.GetString("str_sc_Paste", resourceCulture);
            }
        }
        
        internal static string str_sc_PausePlayMacro {
            get {
                return ResourceManager.GetString("str_sc_PausePlayMacro", resourceCulture);
            }
        }
        
        internal static string str_sc_Print {
            get {
                return ResourceManager.GetString("str_sc_Print", resourceCulture);
            }
        }
        
        internal static string str_sc_Property {
            get {
                return ResourceManager.GetString("str_sc_Property", resourceCulture);
            }
        }
        
        internal static string str_sc_RecordStopMacro {
            get {
                return ResourceManager.GetString("str_sc_RecordStopMacro", resourceCulture);
            }
        }
        
        internal static string str_sc_Redo {
            get {
                return ResourceManager.GetString("str_sc_Redo", resourceCulture);
            }
        }
        
        internal static string str_sc_RemoveFormat {
            get {
                return ResourceManager.GetString("str_sc_RemoveFormat", resourceCulture);
            }
        }
        
        internal static string str_sc_Replace {
            get {
                return ResourceManager.GetString("str_sc_Replace", resourceCulture);
            }
        }
        
        internal static string str_sc_ResetCard {
            get {
                return ResourceManager.GetString("str_sc_ResetCard", resourceCulture);
            }
        }
        
        internal static string str_sc_Save {
            get {
                return ResourceManager.GetString("str_sc_Save", resourceCulture);
            }
        }
        
        internal static string str_sc_SaveAs {
            get {
                return ResourceManager.GetString("str_sc_SaveAs", resourceCulture);
            }
        }
        
        internal static string str_sc_SaveMacro {
            get {
                return ResourceManager.GetString("str_sc_SaveMacro", resourceCulture);
            }
        }
        
        internal static string str_sc_Search {
            get {
                return ResourceManager.GetString("str_sc_Search", resourceCulture);
            }
        }
        
        internal static string str_sc_SelectAll {
            get {
                return ResourceManager.GetString("str_sc_SelectAll", resourceCulture);
            }
        }
        
        internal static string str_sc_ShowGrid {
            get {
                return ResourceManager.GetString("str_sc_ShowGrid", resourceCulture);
            }
        }
        
        internal static string str_sc_ShowRuler {
            get {
                return ResourceManager.GetString("str_sc_ShowRuler", resourceCulture);
            }
        }
        
        internal static string str_sc_SkipForward {
            get {
                return ResourceManager.GetString("str_sc_SkipForward", resourceCulture);
            }
        }
        
        internal static string str_sc_SkipPrev {
            get {
                return ResourceManager.GetString("str_sc_SkipPrev", resourceCulture);
            }
        }
        
        internal static string str_sc_Strike {
            get {
                return ResourceManager.GetString("str_sc_Strike", resourceCulture);
            }
        }
        
        internal static string str_sc_Subscript {
            get {
                return ResourceManager.GetString("str_sc_Subscript", resourceCulture);
            }
        }
        
        internal static string str_sc_Superscript {
            get {
                return ResourceManager.GetString("str_sc_Superscript", resourceCulture);
            }
        }
        
        internal static string str_sc_Underline {
            get {
                return ResourceManager.GetString("str_sc_Underline", resourceCulture);
            }
        }
        
        internal static string str_sc_Undo {
            get {
                return ResourceManager.GetString("str_sc_Undo", resourceCulture);
            }
        }
        
        internal static string str_sc_UnorderedList {
            get {
                return ResourceManager.GetString("str_sc_UnorderedList", resourceCulture);
            }
        }
        
        internal static string str_SelectPartSkinFolder {
            get {
                return ResourceManager.GetString("str_SelectPartSkinFolder", resourceCulture);
            }
        }
        
        internal static string str_SelSkinFolder {
            get {
                return ResourceManager.GetString("str_SelSkinFolder", resourceCulture);
            }
        }
        
        internal static string str_Settings {
            get {
                return ResourceManager.GetString("str_Settings", resourceCulture);
            }
        }
        
        internal static string str_SkinCreated {
            get {
                return ResourceManager.GetString("str_SkinCreated", resourceCulture);
            }
        }
    }
}
