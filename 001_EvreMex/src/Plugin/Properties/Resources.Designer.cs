namespace EvreMex.Plugin.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvreMex.Plugin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string DefaultMonoFontName {
            get {
                return ResourceManager.GetString("DefaultMonoFontName", resourceCulture);
            }
        }
        
        public static global::System.Drawing.Icon ico_script {
            get {
                object obj = ResourceManager.GetObject("ico_script", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Copy {
            get {
                object obj = ResourceManager.GetObject("img_Copy", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Cut {
            get {
                object obj = ResourceManager.GetObject("img_Cut", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Delete {
            get {
                object obj = ResourceManager.GetObject("img_Delete", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Find {
            get {
                object obj = ResourceManager.GetObject("img_Find", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Form {
            get {
                object obj = ResourceManager.GetObject("img_Form", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_List {
            get {
                object obj = ResourceManager.GetObject("img_List", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Open {
            get {
                object obj = ResourceManager.GetObject("img_Open", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Paste {
            get {
                object obj = ResourceManager.GetObject("img_Paste", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Property {
            get {
                object obj = ResourceManager.GetObject("img_Property", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Redo {
            get {
                object obj = ResourceManager.GetObject("img_Redo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Replace {
            get {
                object obj = ResourceManager.GetObject("img_Replace", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Save {
            get {
                object obj = ResourceManager.GetObject("img_Save", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap img_Undo {
            get {
                object obj = ResourceManager.GetObject("img_Undo", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string str_AllFilesFilter {
            get {
                return ResourceManager.GetString("str_AllFilesFilter", resourceCulture);
            }
        }
        
        public static string str_AlreadyExist {
            get {
                return ResourceManager.GetString("str_AlreadyExist", resourceCulture);
            }
        }
        
        public static string str_AttrCategory {
            get {
                return ResourceManager.GetString("str_AttrCategory", resourceCulture);
            }
        }
        
        public static string str_AttrMain {
            get {
                return ResourceManager.GetString("str_AttrMain", resourceCulture);
            }
        }
        
        public static string str_AttrTitle {
            get {
                return ResourceManager.GetString("str_AttrTitle", resourceCulture);
            }
        }
        
        public static string str_Cancel {
            get {
                return ResourceManager.GetString("str_Cancel", resourceCulture);
            }
        }
        
        public static string str_Confirm {
            get {
                return ResourceManager.GetString("str_Confirm", resourceCulture);
            }
        }
        
        public static string str_Copy {
            get {
                return ResourceManager.GetString("str_Copy", resourceCulture);
            }
        }
        
        public static string str_Cut {
            get {
                return ResourceManager.GetString("str_Cut", resourceCulture);
            }
        }
        
        public static string str_DBError {
            get {
                return ResourceManager.GetString("str_DBError", resourceCulture);
            }
        }
        
        public static string str_DBErrorMsg {
            get {
                return ResourceManager.GetString("str_DBErrorMsg", resourceCulture);
            }
        }
        
        public static string str_DBForm {
            get {
                return ResourceManager.GetString("str_DBForm", resourceCulture);
            }
        }
        
        public static string str_Delete {
            get {
                return ResourceManager.GetString("str_Delete", resourceCulture);
            }
        }
        
        public static string str_Error {
            get {
                return ResourceManager.GetString("str_Error", resourceCulture);
            }
        }
        
        public static string str_Find {
            get {
                return ResourceManager.GetString("str_Find", resourceCulture);
            }
        }
        
        public static string str_ForeignKeyErr {
            get {
                return ResourceManager.GetString("str_ForeignKeyErr", resourceCulture);
            }
        }
        
        public static string str_ForeignKeyErr2 {
            get {
                return ResourceManager.GetString("str_ForeignKeyErr2", resourceCulture);
            }
        }
        
        public static string str_HttpError {
            get {
                return ResourceManager.GetString("str_HttpError", resourceCulture);
            }
        }
        
        public static string str_Information {
            get {
                return ResourceManager.GetString("str_Information", resourceCulture);
            }
        }
        
        public static string str_JSFilter {
            get {
                return ResourceManager.GetString("str_JSFilter", resourceCulture);
            }
        }
        
        public static string str_List {
            get {
                return ResourceManager.GetString("str_List", resourceCulture);
            }
        }
        
        public static string str_NotUse {
            get {
                return ResourceManager.GetString("str_NotUse", resourceCulture);
            }
        }
        
        public static string str_OK {
            get {
                return ResourceManager.GetString("str_OK", resourceCulture);
            }
        }
        
        public static string str_Paste {
            get {
                return ResourceManager.GetString("str_Paste", resourceCulture);
            }
        }
        
        public static string str_Redo {
            get {
                return ResourceManager.GetString("str_Redo", resourceCulture);
            }
        }
        
        public static string str_Replace {
            get {
                return ResourceManager.GetString("str_Replace", resourceCulture);
            }
        }
        
        public static string str_SelectAll {
            get {
                return ResourceManager.GetString("str_SelectAll", resourceCulture);
            }
        }
        
        public static string str_TPartsFilter {
            get {
                return ResourceManager.GetString("str_TPartsFilter", resourceCulture);
            }
        }
        
        public static string str_TemplateFilter {
            get {
                return ResourceManager.GetString("str_TemplateFilter", resourceCulture);
            }
        }
        
        public static string str_Undo {
            get {
                return ResourceManager.GetString("str_Undo", resourceCulture);
            }
        }
        
        public static string str_Warning {
            get {
                return ResourceManager.GetString("str_Warning", resourceCulture);
            }
        }
        
        public static string str_WebImageFilter {
            get {
                return ResourceManager.GetString("str_WebImageFilter", resourceCulture);
            }
        }
    }
}
