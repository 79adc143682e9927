namespace EvreMex.DBForm.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvreMex.DBForm.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static global::System.Drawing.Bitmap img_Back {
            get {
                object obj = ResourceManager.GetObject("img_Back", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Bold {
            get {
                object obj = ResourceManager.GetObject("img_Bold", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Down {
            get {
                object obj = ResourceManager.GetObject("img_Down", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_File {
            get {
                object obj = ResourceManager.GetObject("img_File", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_FontColor {
            get {
                object obj = ResourceManager.GetObject("img_FontColor", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Forward {
            get {
                object obj = ResourceManager.GetObject("img_Forward", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_GetUrl {
            get {
                object obj = ResourceManager.GetObject("img_GetUrl", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_HtmlMode {
            get {
                object obj = ResourceManager.GetObject("img_HtmlMode", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_HtmlPlus {
            get {
                object obj = ResourceManager.GetObject("img_HtmlPlus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_HyperLink {
            get {
                object obj = ResourceManager.GetObject("img_HyperLink", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Image {
            get {
                object obj = ResourceManager.GetObject("img_Image", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Indent {
            get {
                object obj = ResourceManager.GetObject("img_Indent", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Italic {
            get {
                object obj = ResourceManager.GetObject("img_Italic", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Marker {
            get {
                object obj = ResourceManager.GetObject("img_Marker", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Minus {
            get {
                object obj = ResourceManager.GetObject("img_Minus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_OrderedList {
            get {
                object obj = ResourceManager.GetObject("img_OrderedList", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Outdent {
            get {
                object obj = ResourceManager.GetObject("img_Outdent", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Plus {
            get {
                object obj = ResourceManager.GetObject("img_Plus", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Refresh {
            get {
                object obj = ResourceManager.GetObject("img_Refresh", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Relation {
            get {
                object obj = ResourceManager.GetObject("img_Relation", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Separator {
            get {
                object obj = ResourceManager.GetObject("img_Separator", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Stop {
            get {
                object obj = ResourceManager.GetObject("img_Stop", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Strike {
            get {
                object obj = ResourceManager.GetObject("img_Strike", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_SubScript {
            get {
                object obj = ResourceManager.GetObject("img_SubScript", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_SuperScript {
            get {
                object obj = ResourceManager.GetObject("img_SuperScript", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_TextCenter {
            get {
                object obj = ResourceManager.GetObject("img_TextCenter", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_TextLeft {
            get {
                object obj = ResourceManager.GetObject("img_TextLeft", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_TextMode {
            get {
                object obj = ResourceManager.GetObject("img_TextMode", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_TextReset {
            get {
                object obj = ResourceManager.GetObject("img_TextReset", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_TextRight {
            get {
                object obj = ResourceManager.GetObject("img_TextRight", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Underline {
            get {
                object obj = ResourceManager.GetObject("img_Underline", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_UnorderedList {
            get {
                object obj = ResourceManager.GetObject("img_UnorderedList", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Unrelation {
            get {
                object obj = ResourceManager.GetObject("img_Unrelation", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_Up {
            get {
                object obj = ResourceManager.GetObject("img_Up", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_lst_AddCard {
            get {
                object obj = ResourceManager.GetObject("img_lst_AddCard", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_lst_Newcard {
            get {
                object obj = ResourceManager.GetObject("img_lst_Newcard", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static global::System.Drawing.Bitmap img_lst_RmvCard {
            get {
                object obj = ResourceManager.GetObject("img_lst_RmvCard", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string str_AppendExistCard {
            get {
                return ResourceManager.GetString("str_AppendExistCard", resourceCulture);
            }
        }
        
        internal static string str_Back {
            get {
                return ResourceManager.GetString("str_Back", resourceCulture);
            }
        }
        
        internal static string str_ChangeRelation {
            get {
                return ResourceManager.GetString("str_ChangeRelation", resourceCulture);
            }
        }
        
        internal static string str_CheckTrial {
            get {
                return ResourceManager.GetString("str_CheckTrial", resourceCulture);
            }
        }
        
        internal static string str_DBList_DelCard {
            get {
                return ResourceManager.GetString("str_DBList_DelCard", resourceCulture);
            }
        }
        
        internal static string str_DeleteRegData {
            get {
                return ResourceManager.GetString("str_DeleteRegData", resourceCulture);
            }
        }
        
        internal static string str_FileError {
            get {
                return ResourceManager.GetString("str_FileError", resourceCulture);
            }
        }
        
        internal static string str_Forward {
            get {
                return ResourceManager.GetString("str_Forward", resourceCulture);
            }
        }
        
        internal static string str_GetURL {
            get {
                return ResourceManager.GetString("str_GetURL", resourceCulture);
            }
        }
        
        internal static string str_HTMLMode {
            get {
                return ResourceManager.GetString("str_HTMLMode", resourceCulture);
            }
        }
        
        internal static string str_InputNewName {
            get {
                return ResourceManager.GetString("str_InputNewName", resourceCulture);
            }
        }
        
        internal static string str_InputNewNameMsg {
            get {
                return ResourceManager.GetString("str_InputNewNameMsg", resourceCulture);
            }
        }
        
        internal static string str_InputPswd {
            get {
                return ResourceManager.GetString("str_InputPswd", resourceCulture);
            }
        }
        
        internal static string str_InputPswdMsg {
            get {
                return ResourceManager.GetString("str_InputPswdMsg", resourceCulture);
            }
        }
        
        internal static string str_MenuText {
            get {
                return ResourceManager.GetString("str_MenuText", resourceCulture);
            }
        }
        
        internal static string str_NoRelationCard {
            get {
                return ResourceManager.GetString("str_NoRelationCard", resourceCulture);
            }
        }
        
        internal static string str_NotVVCardFile {
            get {
                return ResourceManager.GetString("str_NotVVCardFile", resourceCulture);
            }
        }
        
        internal static string str_Refresh {
            get {
                return ResourceManager.GetString("str_Refresh", resourceCulture);
            }
        }
        
        internal static string str_RegistFile {
            get {
                return ResourceManager.GetString("str_RegistFile", resourceCulture);
            }
        }
        
        internal static string str_RemoveFile {
            get {
                return ResourceManager.GetString("str_RemoveFile", resourceCulture);
            }
        }
        
        internal static string str_RemoveRelation {
            get {
                return ResourceManager.GetString("str_RemoveRelation", resourceCulture);
            }
        }
        
        internal static string str_RemoveRelationMsg {
            get {
                return ResourceManager.GetString("str_RemoveRelationMsg", resourceCulture);
            }
        }
        
        internal static string str_ReplaceData {
            get {
                return ResourceManager.GetString("str_ReplaceData", resourceCulture);
            }
        }
        
        internal static string str_SaveData {
            get {
                return ResourceManager.GetString("str_SaveData", resourceCulture);
            }
        }
        
        internal static string str_Stop {
            get {
                return ResourceManager.GetString("str_Stop", resourceCulture);
            }
        }
        
        internal static string str_TextMode {
            get {
                return ResourceManager.GetString("str_TextMode", resourceCulture);
            }
        }
        
        internal static string str_WrongPswd {
            get {
                return ResourceManager.GetString("str_WrongPswd", resourceCulture);
            }
        }
        
        internal static string str_lst_FullText {
            get {
                return ResourceManager.GetString("str_lst_FullText", resourceCulture);
            }
        }
        
        internal static string str_lst_SQL {
            get {
                return ResourceManager.GetString("str_lst_SQL", resourceCulture);
            }
        }
        
        internal static string str_lst_InputKeyword {
            get {
                return ResourceManager.GetString("str_lst_InputKeyword", resourceCulture);
            }
        }
        
        internal static string str_lst_NewCard {
            get {
                return ResourceManager.GetString("str_lst_NewCard", resourceCulture);
            }
        }
        
        internal static string str_lst_RmvCard {
            get {
                return ResourceManager.GetString("str_lst_RmvCard", resourceCulture);
            }
        }
        
        internal static string str_lst_SearchFilter {
            get {
                return ResourceManager.GetString("str_lst_SearchFilter", resourceCulture);
            }
        }
        
        internal static string str_lst_SearchNotRef {
            get {
                return ResourceManager.GetString("str_lst_SearchNotRef", resourceCulture);
            }
        }
        
        internal static string str_html_AltText {
            get {
                return ResourceManager.GetString("str_html_AltText", resourceCulture);
            }
        }
        
        internal static string str_html_Browse {
            get {
                return ResourceManager.GetString("str_html_Browse", resourceCulture);
            }
        }
        
        internal static string str_html_Close {
            get {
                return ResourceManager.GetString("str_html_Close", resourceCulture);
            }
        }
        
        internal static string str_html_Direction {
            get {
                return ResourceManager.GetString("str_html_Direction", resourceCulture);
            }
        }
        
        internal static string str_html_Down {
            get {
                return ResourceManager.GetString("str_html_Down", resourceCulture);
            }
        }
        
        internal static string str_html_FindNext {
            get {
                return ResourceManager.GetString("str_html_FindNext", resourceCulture);
            }
        }
        
        internal static string str_html_FindWhat {
            get {
                return ResourceManager.GetString("str_html_FindWhat", resourceCulture);
            }
        }
        
        internal static string str_html_ImageFile {
            get {
                return ResourceManager.GetString("str_html_ImageFile", resourceCulture);
            }
        }
        
        internal static string str_html_InsertImage {
            get {
                return ResourceManager.GetString("str_html_InsertImage", resourceCulture);
            }
        }
        
        internal static string str_html_InsertLink {
            get {
                return ResourceManager.GetString("str_html_InsertLink", resourceCulture);
            }
        }
        
        internal static string str_html_MatchCase {
            get {
                return ResourceManager.GetString("str_html_MatchCase", resourceCulture);
            }
        }
        
        internal static string str_html_MatchWord {
            get {
                return ResourceManager.GetString("str_html_MatchWord", resourceCulture);
            }
        }
        
        internal static string str_html_NoImageFile {
            get {
                return ResourceManager.GetString("str_html_NoImageFile", resourceCulture);
            }
        }
        
        internal static string str_html_ReplaceAll {
            get {
                return ResourceManager.GetString("str_html_ReplaceAll", resourceCulture);
            }
        }
        
        internal static string str_html_ReplaceWith {
            get {
                return ResourceManager.GetString("str_html_ReplaceWith", resourceCulture);
            }
        }
        
        internal static string str_html_Up {
            get {
                return ResourceManager.GetString("str_html_Up", resourceCulture);
            }
        }
        
        internal static string str_html_Url {
            get {
                return ResourceManager.GetString("str_html_Url", resourceCulture);
            }
        }
        
        internal static string str_html_WebAddress {
            get {
                return ResourceManager.GetString("str_html_WebAddress", resourceCulture);
            }
        }
    }
}
