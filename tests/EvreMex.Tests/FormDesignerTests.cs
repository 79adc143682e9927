/*
 * Tests for the form editor, built on Design, which returns an EditorForm holding four parts. The
 * first test saves that form, opens it again and compares the parts through Names, then checks
 * that an undo followed by a new part marks the form as changed. The second serializes the parts
 * into a memory stream and publishes them into a Firebird table. The third aligns two selected
 * parts and walks undo and redo. Part names are expected to come out as Parts, Parts2, Parts3 and
 * Parts4 in the order they were added.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using EvreMex.Database;
using EvreMex.DBForm;
using EvreMex.FormEditor;
using EvreMex.Plugin;
using EvreMex.PartsState;
using EvreMex.Shortcuts;
using Xunit;

namespace EvreMex.Tests
{
    public class FormDesignerTests
    {
        /// <summary>
        /// Design adds these parts in this order, so index i in this array is also the position in
        /// the offsets below and the order of the Parts… names checked later.
        /// </summary>
        static readonly PartsType[] Designed = { PartsType.SimpleText, PartsType.ComboBox, PartsType.CheckBox, PartsType.Label };

        /// <summary>テキスト、コンボ、チェック、ラベルを縦に置いたフォーム</summary>
        static EditorForm Design()
        {
            EditorForm editor = new EditorForm();
            for (int i = 0; i < Designed.Length; i++)
                editor.partslist.AppendParts(Designed[i], new Rectangle(20 + 10 * i, 20 + 40 * i, 120, 20));
            return editor;
        }

        static List<string> Names(IEnumerable<PartsBase> list)
        {
            List<string> names = new List<string>();
            // The form part is skipped. Type, name and rectangle are joined into one string, so a
            // failing Assert.Equal shows the first part that differs in any of the three.
            foreach (PartsBase p in list) if (p.Type != PartsType.Form) names.Add(p.Type + ":" + p.Name + ":" + p.partsrect);
            return names;
        }

        [Fact]
        public void DesignIsSavedAndOpenedAgain()
        {
            using (TestDatabase files = new TestDatabase())
            using (EditorForm editor = Design())
            {
                ((CodeEditorParts)editor.partslist.AppendParts(PartsType.CodeEditor, new Rectangle(20, 180, 120, 60))).HighlightLine = true;
                // The reopen below reads this same path, so the save has to write here.
                editor.LastSavePath = files.PathOf("card.vvtmp");
                editor.OnClickSave(false);

                using (EditorForm opened = EditorForm.Open(files.PathOf("card.vvtmp"), null))
                {
                    // Both lists are compared part by part in enumeration order, so a reordering
                    // on save fails here just as a changed name or rectangle would.
                    Assert.Equal(Names(EnumParts(editor.partslist)), Names(EnumParts(opened.partslist)));
                    Assert.True(((CodeEditorParts)new List<PartsBase>(EnumParts(opened.partslist)).Find(p => p is CodeEditorParts)).HighlightLine);
                    // No size was set for the form part, so this is the size expected when the
                    // form is reopened.
                    Assert.Equal(new Size(400, 300), opened.partslist.FormParts.partsrect.Size);
                }

                // 保存の後に 1 つ取り消して別の変更をすると、保存した形とは違うので変更あり (*) になる
                Assert.False(editor.Text.EndsWith(" *"));
                // Undo after the save leaves the editor unchanged only until a different edit is
                // made, and the Label added next makes the state differ from the saved one.
                editor.Execute(ShortcutType.Undo);
                editor.partslist.AppendParts(PartsType.Label, new Rectangle(20, 200, 120, 20));
                Assert.EndsWith(" *", editor.Text);
            }
        }

        /// <summary>
        /// This wraps the PartsList enumeration as an IEnumerable&lt;PartsBase&gt;, so it can be
        /// passed to Names and to the List constructor.
        /// </summary>
        static IEnumerable<PartsBase> EnumParts(PartsList list)
        {
            foreach (PartsBase p in list) yield return p;
        }

        [Fact]
        public void PublishedTableHoldsTheDesignedPartsAndAttributes()
        {
            using (TestDatabase files = new TestDatabase())
            using (EditorForm editor = Design())
            {
                // The title is set to the first part's name, and the Title attribute of the
                // published table is checked against it below.
                editor.partslist.FormParts.TitleAttr = "Parts";
                Firebird db = files.Open("cards.vv");
                MemoryStream define = new MemoryStream();
                editor.partslist.SerializeBinary(define, null);
                // SerializeBinary leaves the stream positioned at its end. Rewinding it is needed,
                // or Publish would read from the end and find nothing.
                define.Position = 0;
                EditorForm.Publish(db, "cards", define);

                // The table is published as "cards" but checked as "CARDS", so the name is
                // expected in upper case.
                Assert.True(db.ExistTable("CARDS"));
                DBFormData data = new DBFormData(new FirebirdTable(db, "CARDS"));
                List<string> names = new List<string>();
                foreach (DBPartsOnForm p in data.EnumAllParts()) names.Add(p.Name);
                Assert.Equal(new[] { "Parts", "Parts2", "Parts3", "Parts4" }, names);
                Assert.Equal("Parts", data.Attributes[DBAttrType.Title]);
                db.Dispose();
            }
        }

        [Fact]
        public void AlignmentAndSameSizeFollowTheFirstSelectedPartAndUndoRedo()
        {
            using (EditorForm editor = Design())
            {
                PartsList list = editor.partslist;
                PartsBase text = list.FindParts("Parts"), combo = list.FindParts("Parts2");
                // Combo is widened and selected before text, which makes it the reference that the
                // alignment and width commands copy.
                combo.partsrect.Width = 200;
                list.AddSelection(combo);
                list.AddSelection(text);

                Assert.True(editor.Execute(ShortcutType.JustifyLeft));
                Assert.True(editor.Execute(ShortcutType.JustifyWidth));
                // JustifyLeft moves text's x from 20 to combo's 30, and JustifyWidth changes its
                // width from 120 to 200. Its y of 20 and height of 20 stay the same.
                Assert.Equal(new Rectangle(30, 20, 200, 20), list.FindParts("Parts").partsrect);
                Assert.Equal(new Rectangle(30, 60, 200, 20), list.FindParts("Parts2").partsrect);

                // 続けた変更は一つの取り消しにまとまり、部品の追加は一つずつ取り消されます
                editor.Execute(ShortcutType.Undo);
                // A single undo reverts both commands, which puts text back at its original (20,
                // 20, 120, 20).
                Assert.Equal(new Rectangle(20, 20, 120, 20), list.FindParts("Parts").partsrect);
                editor.Execute(ShortcutType.Undo);
                // The second undo removes only the last part added in Design, which is the Label
                // named Parts4.
                Assert.Null(list.FindParts("Parts4"));
                editor.Execute(ShortcutType.Redo);
                editor.Execute(ShortcutType.Redo);
                Assert.NotNull(list.FindParts("Parts4"));
                Assert.Equal(new Rectangle(30, 20, 200, 20), list.FindParts("Parts").partsrect);
                // Two redos replay the part addition and the merged alignment step, and that
                // empties the redo list.
                Assert.False(list.CanRedo);
            }
        }
    }
}
