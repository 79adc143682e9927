/*
 * Wraps ColorSelectorControl in a drop-down attached to a ToolStripDropDownButton. The constructor
 * sets itself as the button's DropDown and hosts the control. When the control reports a pick,
 * OnSelected copies the colour into SelectColor and closes the drop-down.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EvreMex.Tool {
    public class ColorSelector : ToolStripDropDown {
        ColorSelectorControl control;
        ToolStripDropDownButton button;
        public ToolStripDropDownButton DropDownButton {
            get { return button; }
            set { button = value; }
        }

        /// <summary>
        /// Stays Transparent until a colour is picked.
        /// </summary>
        Color selectcolor = Color.Transparent;
        public Color SelectColor {
            get { return selectcolor; }
            set { selectcolor = value; }
        }

        /// <summary>
        /// Passes straight through to the hosted control, which shows this name as the tooltip for
        /// the SystemColors.WindowText box.
        /// </summary>
        public string ExtraColorName {
            get { return control.ExtraColorName; }
            set { control.ExtraColorName = value; }
        }

        public ColorSelector(ToolStripDropDownButton owner) {
            this.DropDownButton = owner;
            owner.DropDown = this;

            control = new ColorSelectorControl();
            this.Items.Add(new ToolStripControlHost(control));
            control.ItemSelected += new EventHandler(OnSelected);
        }

        void OnSelected(object sender, EventArgs e) {
            selectcolor = control.SelectedColor;
            this.Close(ToolStripDropDownCloseReason.ItemClicked);
        }
    }
}
