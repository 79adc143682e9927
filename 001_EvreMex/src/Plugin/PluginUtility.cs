/*
 * Sets up MEF plugin discovery and exposes application helpers to plugins.
 * PluginUtility.Initialize builds one container from exports in the running executable and in any
 * DLLs in a plugins folder beside it; EnumPlugins reads from that container, so Initialize must
 * run first. VVUtility implements IVVUtility through a shared static instance. It mostly forwards
 * to FormUtility, FileUtility, GraphicUtility and the dialog classes, turns shortcut type names
 * into menu shortcuts, and wraps InputBox so that a caller can prefill the text and read it back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;

using EvreMex.Database;
using EvreMex.Tool;

namespace EvreMex.Plugin
{
    public class PluginUtility
    {
        static CompositionContainer plugins;

        public static void Initialize()
        {
            AggregateCatalog catalog = new AggregateCatalog();

            string path = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
            string name = System.IO.Path.GetFileName(Application.ExecutablePath);

            // The file-name filter limits this catalog to the executable itself, so exports in the
            // main program are found alongside those in plugins.
            catalog.Catalogs.Add(new DirectoryCatalog(path, name));

            path += System.IO.Path.DirectorySeparatorChar + "plugins\\";
            // When there is no plugins folder it is skipped, which leaves only the executable's
            // exports.
            if (System.IO.Directory.Exists(path)) catalog.Catalogs.Add(new DirectoryCatalog(path, "*.dll"));

            plugins = new CompositionContainer(catalog);
        }

        public static IEnumerable<T> EnumPlugins<T>()
        {
            return plugins.GetExportedValues<T>();
        }
    }

    public class VVUtility : IVVUtility
    {
        /// <summary>
        /// One shared instance; the class keeps no state of its own, so a single instance can serve
        /// every caller.
        /// </summary>
        public static VVUtility util = new VVUtility();

        #region "STATIC UTILITIES"
        public string GetShortcutTypeName(Shortcut sc)
        {
            return Shortcuts.ShortcutExecutor.GetShortcutType(sc).ToString();
        }

        public Shortcut GetShortcutFromName(string name)
        {
            try
            {
                // The name is matched to a ShortcutType ignoring case; an unknown or null name
                // makes Enum.Parse throw, and the catch turns that into Shortcut.None.
                Shortcuts.ShortcutType st = (Shortcuts.ShortcutType)Enum.Parse(typeof(Shortcuts.ShortcutType), name, true);
                return (Shortcut)Shortcuts.ShortcutExecutor.GetShortcutKey(st);
            }
            catch(Exception)
            {
                return Shortcut.None;
            }
        }

        public void ModifyShortcutToMenu(ToolStripMenuItem item, string shortcuttype)
        {
            try
            {
                // An unknown or null name makes Enum.Parse throw, and the menu item is then
                // modified with ShortcutType.None instead.
                Shortcuts.ShortcutType st = (Shortcuts.ShortcutType)Enum.Parse(typeof(Shortcuts.ShortcutType), shortcuttype, true);
                Shortcuts.ShortcutExecutor.ModifyMenu(item, st);
            }
            catch (Exception)
            {
                Shortcuts.ShortcutExecutor.ModifyMenu(item, Shortcuts.ShortcutType.None);
            }
        }

        public Form MainForm { get { return FormUtility.MainForm; } }
        public T[] EnumTarget<T>(TreeNode basenode, bool currenttableonly) { return FormUtility.EnumTarget<T>(basenode, currenttableonly); }
        /// <summary>
        /// The interface table is cast to FirebirdTable, so any other IFirebirdTable implementation
        /// throws InvalidCastException.
        /// </summary>
        public IVVForm AppendNewPluginForm(IFirebirdTable table, TreeNode tablenode, IVVCardFormPlugin fp) { return FormUtility.AppendNewPluginForm((FirebirdTable)table, tablenode, fp); }

        public string ToRelativePath(string basefolder, string targetpath) { return FileUtility.ToRelativePath(basefolder, targetpath); }
        public string ToAbsolutePath(string basepath, string targetpath) { return FileUtility.ToAbsolutePath(basepath, targetpath); }

        public string ConfigDir { get { return FileUtility.ConfigDir; } }

        public System.Drawing.Size GetThumbnailSize (System.Drawing.Size bound, System.Drawing.Size imagesize) { return GraphicUtility.GetThumbnailSize(bound, imagesize); }
        public System.Drawing.Rectangle GetThumbnailRect(System.Drawing.Rectangle bound, System.Drawing.Size imagesize) { return GraphicUtility.GetThumbnailRect(bound, imagesize); }
        public System.Drawing.Rectangle GetPictureRect(System.Drawing.Rectangle bound, System.Drawing.Size imagesize) { return GraphicUtility.GetPictureRect(bound, imagesize); }
        public System.Drawing.Image CreateThumbnail(string path, System.Drawing.Size size, bool usesystem, bool prio_quality) { return GraphicUtility.CreateThumbnail(path, size, usesystem, prio_quality); }
        public System.Drawing.Image CreateThumbnail(string path, System.Drawing.Size size, bool usesystem) { return GraphicUtility.CreateThumbnail(path, size); }
        public System.Drawing.Image CreateThumbnail(string path, System.Drawing.Size size) { return GraphicUtility.CreateThumbnail(path, size); }
        public System.Drawing.Image CreateThumbnail(System.IO.Stream stream, System.Drawing.Size size) { return GraphicUtility.CreateThumbnail(stream, size); }
        public System.Drawing.Image ExtractImage(string path, System.Drawing.Size size) { return GraphicUtility.ExtractImage(path, size); }

        public IEnumerable<T> EnumPlugins<T>() { return PluginUtility.EnumPlugins<T>(); }

        public DialogResult ShowInputDialog(Control parent, string title, string description, ref string restext)
        {
            Component.InputBox input = new EvreMex.Component.InputBox(title, description);
            // Prefilling with restext lets the caller supply a default. On Cancel, restext is set
            // to empty, and otherwise to the edited text; the DialogResult is still returned so
            // that callers can tell a cancel from empty input.
            input.InputText = restext;
            DialogResult result = input.ShowDialog(parent);
            if (result == DialogResult.Cancel) restext = string.Empty;
            else restext = input.InputText;
            return result;
        }

        public int ShowSelectDialog(Control parent, string title, string description, object[] items)
        {
            return Component.SelectBox.ShowSelectBox(parent, description, items, title);
        }

        public bool ShowInformationDialog(Control parent, string title, string description)
        {
            // The result is true only when the box was closed with OK while its do-not-show check
            // box was ticked.
            return InfoBox.ShowInfoBox(parent, title, description);
        }
        #endregion
    }

}
