/*
 * Keeps static, process-wide bindings between WinForms Shortcut keys and editor commands, plus a
 * map from encoded mouse gestures to keys. The static constructor loads them from the XML file at
 * FileUtility.ShortcutDefinePath, and any failure to read or parse that file installs the built-in
 * defaults instead. AddShortcut keeps the key-to-command and command-to-key tables in step. A
 * gesture resolves to a Shortcut, and GetShortcutType then turns that key into a command. Every
 * lookup returns a None value when nothing is bound, and ModifyMenu shows the bound key's text on
 * a menu item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using EvreMex.Tool;
using SHDocVw;

namespace EvreMex.Shortcuts
{
    /// <summary>
    /// shortcut相關命令列舉
    /// </summary>
    public enum ShortcutType
    {
        /// <summary>
        /// Member names are what the shortcut file's Command text is parsed against, so renaming
        /// one makes old files' entries for it fail to load; None is also what unbound lookups
        /// return.
        /// </summary>
        None,
        Open,
        Save,
        SaveAs,
        Connect,
        Print,
        New,
        Property,
        Help,
        Undo,
        Redo,
        Cut,
        Copy,
        Paste,
        SelectAll,
        Delete,
        Search,
        Replace,
        LineJump,
        ChangeHtmlMode,
        RemoveFormat,
        Bold,
        Italic,
        Underline,
        Strike,
        Subscript,
        Superscript,
        Outdent,
        Indent,
        OrderedList,
        UnorderedList,
        InsHorizon,
        InsLink,
        InsImage,
        JustifyLeft,
        JustifyRight,
        JustifyCenter,
        JustifyTop,
        JustifyBottom,
        JustifyMiddle,
        JustifyWidth,
        JustifyHeight,
        JustifySize,
        MoveTop,
        SkipPrev,
        MovePrev,
        MoveNext,
        SkipForward,
        MoveLast,
        Jump,
        ApplyCard,
        DeleteCard,
        ResetCard,
        RecordStopMacro,
        PausePlayMacro,
        LoadMacro,
        SaveMacro,
        ShowRuler,
        ShowGrid,
        AdjustGrid,
        /// <summary>
        /// In the default set Extra1 to Extra9 sit on Ctrl+1 to Ctrl+9, and Extra10 sits on Ctrl+0.
        /// </summary>
        Extra1,
        Extra2,
        Extra3,
        Extra4,
        Extra5,
        Extra6,
        Extra7,
        Extra8,
        Extra9,
        Extra10
    }

    /// <summary>
    /// 滑鼠手勢移動方向
    /// </summary>
    public enum MoveDirection
    {
        /// <summary>
        /// The gesture parser never yields None; only "T", "B", "L" and "R" are turned into the
        /// other four members.
        /// </summary>
        None,
        Top,
        Bottom,
        Left,
        Right
    }

    /// <summary>
    /// 處理按鍵綁訂的Class
    /// </summary>
    public class ShortcutExecutor
    {
        /// <summary>
        /// Key to command, read by GetShortcutType; more than one key can point at the same command
        /// here.
        /// </summary>
        static Dictionary<Shortcut, ShortcutType> table_key = new Dictionary<Shortcut, ShortcutType>();
        /// <summary>
        /// Command to its one current key, read by GetShortcutKey(ShortcutType) and ModifyMenu.
        /// </summary>
        static Dictionary<ShortcutType, Shortcut> table_type = new Dictionary<ShortcutType, Shortcut>();
        /// <summary>
        /// Encoded gesture from MouseGesture.CreateFromList to a key, so a gesture reaches its
        /// command only through table_key.
        /// </summary>
        static Dictionary<int, Shortcut> table_gesture = new Dictionary<int, Shortcut>();
        /// <summary>
        /// One shared converter that ConvertToString uses for display text.
        /// </summary>
        static KeysConverter kc = new KeysConverter();

        /// <summary>
        /// 加入一個Shortcut指令
        /// </summary>
        /// <param name="shortcut">按鍵</param>
        /// <param name="type">定義的命令</param>
        public static void AddShortcut(Shortcut shortcut, ShortcutType type)
        {
            // If the key was bound to another command, that command loses it. If the command had
            // another key, that old key still maps here in table_key, so the built-in Del keeps
            // Delete when the shortcut file gives Delete a key of its own.
            ShortcutType oldType;
            if (table_key.TryGetValue(shortcut, out oldType))
                table_type.Remove(oldType);

            // Indexer assignment overwrites instead of throwing. For example, AddShortcut(CtrlZ,
            // Undo) then AddShortcut(CtrlZ, Redo) finds Undo above and removes it, so Undo ends
            // with no key.
            table_key[shortcut] = type;
            table_type[type] = shortcut;
        }

        /// <summary>
        /// 移除一個Shortcut指令
        /// </summary>
        /// <param name="shortcut">按鍵</param>
        public static void RemoveShortcut(Shortcut shortcut)
        {
            // The indexer throws KeyNotFoundException if the key is not bound.
            ShortcutType st = table_key[shortcut];

            table_key.Remove(shortcut);
            table_type.Remove(st);
        }

        /// <summary>
        /// 移除一個Shortcut指令
        /// </summary>
        /// <param name="type">定義的命令</param>
        public static void RemoveShortcut(ShortcutType type)
        {
            // Throws if the command has no key; other keys still pointing at this command in
            // table_key are left in place.
            Shortcut sr = table_type[type];

            table_type.Remove(type);
            table_key.Remove(sr);
        }

        /// <summary>
        /// 讀取Shortcut Data
        /// </summary>
        public static void LoadShortcutData()
        {
            XmlDocument doc = new XmlDocument();

            // A missing file or bad XML lands in the outer catch, which replaces everything with
            // the defaults.
            try
            {
                string contents = File.ReadAllText(FileUtility.ShortcutDefinePath);
                doc.LoadXml(contents);

                //清除初始設定
                table_key.Clear();
                table_type.Clear();
                table_gesture.Clear();

                //以下為系統內建專用，無法被更改
                AddShortcut(Shortcut.Del, ShortcutType.Delete);

                //讀取自定義
                XmlNode root = doc.DocumentElement;
                // Each child of the root is one binding with Command, Keys and an optional Gesture
                // child; the child's own element name is not checked.
                foreach (XmlNode node in root.ChildNodes)
                {
                    XmlNode node_key = node.SelectSingleNode("Command");
                    XmlNode node_value = node.SelectSingleNode("Keys");
                    XmlNode node_gesture = node.SelectSingleNode("Gesture");

                    // Entries lacking Command or Keys are skipped silently.
                    if (node_key != null && node_value != null)
                    {
                        // A bad name in one entry throws here and drops only that entry; entries
                        // already added stay.
                        try
                        {
                            // Enum.Parse is case-sensitive here, so "bold" throws while "Bold"
                            // parses.
                            ShortcutType st = (ShortcutType)Enum.Parse(typeof(ShortcutType), node_key.InnerText);
                            // Keys must be a Shortcut member name such as "CtrlShiftS", not the
                            // "Ctrl+Shift+S" form that ConvertToString shows.
                            Shortcut sr = (Shortcut)Enum.Parse(typeof(Shortcut), node_value.InnerText);

                            List<MoveDirection> md = new List<MoveDirection>();

                            //Gesture
                            if (node_gesture != null)
                            {
                                // Pieces are not trimmed, so "T, R" gives " R", which matches no
                                // case and is dropped; "T,R,B" gives Top, Right, Bottom.
                                string[] dirs = node_gesture.InnerText.Split(',');

                                foreach (string d in dirs)
                                {
                                    switch (d)
                                    {
                                        case "T":
                                            md.Add(MoveDirection.Top);
                                            break;
                                        case "B":
                                            md.Add(MoveDirection.Bottom);
                                            break;
                                        case "L":
                                            md.Add(MoveDirection.Left);
                                            break;
                                        case "R":
                                            md.Add(MoveDirection.Right);
                                            break;
                                    }
                                }
                            }

                            //加入關聯
                            AddShortcut(sr, st);

                            // Add throws on a second entry with the same encoded gesture.
                            // AddShortcut above has already run, so that entry keeps its key but
                            // loses its gesture.
                            if(md.Count>0)
                            {
                                table_gesture.Add(MouseGesture.CreateFromList(md), sr);
                            }
                            
                        }
                        catch(Exception)
                        {

                        }
                    }
                }
            }
            catch (Exception)
            {
                // Reset clears all three tables, discarding anything this load had already added.
                ResetShortcutData();
            }
        }

        /// <summary>
        /// 重設快捷鍵
        /// </summary>
        public static void ResetShortcutData()
        {
            // The defaults bind no gestures, so table_gesture stays empty after a reset.
            table_key.Clear();
            table_type.Clear();
            table_gesture.Clear();

            // Each default pair uses a distinct key and command, so no call in this list replaces
            // an earlier one.
            AddShortcut(Shortcut.CtrlZ, ShortcutType.Undo);
            AddShortcut(Shortcut.CtrlY, ShortcutType.Redo);
            AddShortcut(Shortcut.CtrlX, ShortcutType.Cut);
            AddShortcut(Shortcut.CtrlC, ShortcutType.Copy);
            AddShortcut(Shortcut.CtrlV, ShortcutType.Paste);
            AddShortcut(Shortcut.Del, ShortcutType.Delete);
            AddShortcut(Shortcut.CtrlA, ShortcutType.SelectAll);
            AddShortcut(Shortcut.CtrlF, ShortcutType.Search);
            AddShortcut(Shortcut.CtrlR, ShortcutType.Replace);
            AddShortcut(Shortcut.CtrlO, ShortcutType.Open);
            AddShortcut(Shortcut.CtrlShiftO, ShortcutType.Connect);
            AddShortcut(Shortcut.CtrlS, ShortcutType.Save);
            AddShortcut(Shortcut.CtrlShiftS, ShortcutType.SaveAs);
            AddShortcut(Shortcut.CtrlP, ShortcutType.Print);
            AddShortcut(Shortcut.CtrlN, ShortcutType.New);
            AddShortcut(Shortcut.F1, ShortcutType.Help);
            AddShortcut(Shortcut.F4, ShortcutType.Property);
            AddShortcut(Shortcut.AltUpArrow, ShortcutType.SkipForward);
            AddShortcut(Shortcut.AltDownArrow, ShortcutType.SkipPrev);
            AddShortcut(Shortcut.AltRightArrow, ShortcutType.MoveNext);
            AddShortcut(Shortcut.AltLeftArrow, ShortcutType.MovePrev);
            AddShortcut(Shortcut.Ctrl1, ShortcutType.Extra1);
            AddShortcut(Shortcut.Ctrl2, ShortcutType.Extra2);
            AddShortcut(Shortcut.Ctrl3, ShortcutType.Extra3);
            AddShortcut(Shortcut.Ctrl4, ShortcutType.Extra4);
            AddShortcut(Shortcut.Ctrl5, ShortcutType.Extra5);
            AddShortcut(Shortcut.Ctrl6, ShortcutType.Extra6);
            AddShortcut(Shortcut.Ctrl7, ShortcutType.Extra7);
            AddShortcut(Shortcut.Ctrl8, ShortcutType.Extra8);
            AddShortcut(Shortcut.Ctrl9, ShortcutType.Extra9);
            AddShortcut(Shortcut.Ctrl0, ShortcutType.Extra10);
        }

        /// <summary>
        /// Runs once, before the first use of any static member and after the field initializers,
        /// so the tables exist before loading; file problems fall back to the defaults instead of
        /// failing type initialization.
        /// </summary>
        static ShortcutExecutor()
        {
            ShortcutExecutor.LoadShortcutData();
        }

        /// <summary>
        /// 以指令取得ShortcutType
        /// </summary>
        public static ShortcutType GetShortcutType(Shortcut shortcut)
        {
            // An unbound key yields ShortcutType.None rather than throwing.
            if (table_key.ContainsKey(shortcut))
                return table_key[shortcut];
            else
                return ShortcutType.None;
        }

        /// <summary>
        /// 以ShortcutType取得Shortcut
        /// </summary>
        public static Keys GetShortcutKey(ShortcutType sctype)
        {
            // The cast works because Shortcut values are Keys combinations, and an unbound command
            // gives Keys.None.
            if (table_type.ContainsKey(sctype))
                return (Keys)table_type[sctype];
            else
                return Keys.None;
        }

        /// <summary>
        /// 以MouseGesture取得Shortcut
        /// </summary>
        public static Shortcut GetShortcutKey(MouseGesture gesture)
        {
            // Re-encodes with the same CreateFromList used at load, so equal direction lists give
            // equal table keys.
            int intkey = MouseGesture.CreateFromList(gesture.Data);

            if (table_gesture.ContainsKey(intkey))
                return table_gesture[intkey];
            else
                return Shortcut.None;
        }

        /// <summary>
        /// 以ShortCut反向取回手勢
        /// </summary>
        public static List<MoveDirection> FindGestureFromShortcut(Shortcut sc)
        {
            // A linear scan that returns the first gesture found in enumeration order when a key
            // has more than one.
            foreach (KeyValuePair<int, Shortcut> kvp in table_gesture)
            {
                if (sc == kvp.Value)
                {
                    return MouseGesture.CreateFromInteger(kvp.Key);
                }
            }

            // A new empty list, never null, when the key has no gesture.
            return new List<MoveDirection>();
        }

        /// <summary>
        /// 將Shortcut轉成字串
        /// </summary>
        public static string ConvertToString(Shortcut sc)
        {
            // For example, CtrlS becomes "Ctrl+S".
            return kc.ConvertToString((Keys)sc);
        }


        /// <summary>
        /// 修改ToolStripMenuItem的快捷鍵表示
        /// </summary>
        public static void ModifyMenu(ToolStripMenuItem menu, ShortcutType type)
        {
            // Only the displayed text changes; the item's ShortcutKeys is not set here, so the
            // menu item itself does not respond to the key.
            if (table_type.ContainsKey(type))
            {
                Shortcut sc = table_type[type];
                menu.ShortcutKeyDisplayString = ConvertToString(sc);
            }
            else
            {
                // An empty string clears any text left from an earlier binding.
                menu.ShortcutKeyDisplayString = String.Empty;
            }
        }
    }
}
