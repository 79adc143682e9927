/*
 * Holds one shortcut's type, its keyboard key and a list of gesture move directions.
 */
using System.Windows.Forms;
using System.Collections.Generic;

namespace EvreMex
{
    using EvreMex.Shortcuts;
    public class ShortcutData
    {
        public ShortcutType type;
        public Keys key;
        public List<MoveDirection> gesture;
    }
}
