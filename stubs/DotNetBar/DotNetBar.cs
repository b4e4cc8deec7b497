// Stand-in for DevComponents.DotNetBar (no package registry serves it): only the members that
// Sistema_PostVenta calls, built on plain Windows Forms controls.
using System;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>The ribbon window: a plain Form here.</summary>
    public class RibbonForm : Form
    {
    }

    /// <summary>One tab of a SuperTabControl; hiding it takes its page out of the strip.</summary>
    public class SuperTabItem
    {
        internal SuperTabControl Owner;
        internal readonly TabPage Page = new TabPage();
        private bool _visible = true;

        public string Text
        {
            get { return Page.Text; }
            set { Page.Text = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                Owner?.Refresh(this);
            }
        }

        /// <summary>The page's panel, where the tab's controls go.</summary>
        public Control AttachedControl => Page;
    }

    /// <summary>A TabControl whose items can be hidden and shown again.</summary>
    public class SuperTabControl : TabControl
    {
        private readonly System.Collections.Generic.List<SuperTabItem> _items = new System.Collections.Generic.List<SuperTabItem>();

        public void AddTab(SuperTabItem item)
        {
            item.Owner = this;
            _items.Add(item);
            Refresh(item);
        }

        internal void Refresh(SuperTabItem item)
        {
            if (item.Visible && !TabPages.Contains(item.Page))
            {
                // Keeps the order in which the items were added.
                int index = 0;
                foreach (SuperTabItem other in _items)
                {
                    if (other == item) break;
                    if (other.Visible) index++;
                }
                TabPages.Insert(index, item.Page);
            }
            else if (!item.Visible && TabPages.Contains(item.Page))
            {
                // Moves off the page first: removing the selected page fails under Mono.
                if (base.SelectedTab == item.Page && TabPages.Count > 1)
                    base.SelectedIndex = TabPages.IndexOf(item.Page) == 0 ? 1 : 0;
                TabPages.Remove(item.Page);
            }
        }

        public new SuperTabItem SelectedTab
        {
            get { return _items.Find(i => i.Page == base.SelectedTab); }
            set { base.SelectedTab = value?.Page; }
        }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public enum eCheckBoxStyle
    {
        CheckBox,
        RadioButton
    }

    public class ComboBoxEx : ComboBox
    {
    }

    /// <summary>A CheckBox that, in the radio style, unchecks the radio-style boxes beside it.</summary>
    public class CheckBoxX : CheckBox
    {
        public eCheckBoxStyle CheckBoxStyle { get; set; }

        protected override void OnClick(EventArgs e)
        {
            if (CheckBoxStyle == eCheckBoxStyle.RadioButton)
            {
                Checked = true;
                return;
            }
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && CheckBoxStyle == eCheckBoxStyle.RadioButton && Parent != null)
            {
                foreach (Control other in Parent.Controls)
                {
                    CheckBoxX box = other as CheckBoxX;
                    if (box != null && box != this && box.CheckBoxStyle == eCheckBoxStyle.RadioButton)
                        box.Checked = false;
                }
            }
            base.OnCheckedChanged(e);
        }
    }

    /// <summary>A TextBox with a custom button at its right that raises ButtonCustomClick.</summary>
    public class TextBoxX : TextBox
    {
        private readonly Button _button = new Button { Text = "...", Dock = DockStyle.Right, Width = 22, Visible = false, Cursor = Cursors.Default };

        public event EventHandler ButtonCustomClick;

        public TextBoxX()
        {
            _button.Click += (s, e) => PerformButtonCustomClick();
            Controls.Add(_button);
        }

        public bool ButtonCustomVisible
        {
            get { return _button.Visible; }
            set { _button.Visible = value; }
        }

        public void PerformButtonCustomClick()
        {
            ButtonCustomClick?.Invoke(this, EventArgs.Empty);
        }
    }
}
