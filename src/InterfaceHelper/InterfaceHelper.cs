using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DataShared;
using FarPointHelper;

namespace InterfaceHelper
{
    public static class InterfaceHelper
    {
        public static CBData GetSelectedItem(this ComboBox cb)
        {
            return cb.SelectedItem as CBData;
        }

        /// <summary>
        /// Tag → value of the tagged text boxes (Text), combo boxes (selected Value), check boxes
        /// and radio buttons ("1"/"0") and date pickers (Value) under ctr, inside UserControls too;
        /// the UserControls' own values are read by the callers.
        /// </summary>
        public static void ExtractValueBase(Control ctr, ref Dictionary<string, object> dic)
        {
            if (dic == null)
                dic = new Dictionary<string, object>();
            string tag = ctr.Tag?.ToString();
            if (!string.IsNullOrEmpty(tag))
            {
                if (ctr is TextBox || ctr is RichTextBox)
                    dic[tag] = ctr.Text;
                else if (ctr is ComboBox cb)
                    dic[tag] = cb.GetSelectedItem()?.Value;
                else if (ctr is CheckBox chk)
                    dic[tag] = chk.Checked ? "1" : "0";
                else if (ctr is RadioButton rb)
                    dic[tag] = rb.Checked ? "1" : "0";
                else if (ctr is DateTimePicker dtp)
                    dic[tag] = dtp.Value;
            }
            foreach (Control child in ctr.Controls)
                ExtractValueBase(child, ref dic);
        }

        /// <summary>
        /// Puts back the texts that Interface.updateInfo collected; tags not in dic are left alone.
        /// </summary>
        public static void ReloadInfo(this Control ctr, Dictionary<string, string> dic)
        {
            string tag = ctr.Tag?.ToString();
            if (!string.IsNullOrEmpty(tag) && dic.TryGetValue(tag, out string value))
            {
                if (ctr is TextBox || ctr is Label)
                    ctr.Text = value;
                else if (ctr is NumericUpDown nud)
                    nud.Value = decimal.Parse(value);
                else if (ctr is CheckBox chk)
                    chk.Checked = value == "1";
                else if (ctr is RadioButton rb)
                    rb.Checked = value == "1";
                else if (ctr is ComboBox cb)
                {
                    int idx = cb.Items.Cast<object>().ToList().FindIndex(item => (item as CBData)?.Value == value);
                    if (idx != -1)
                        cb.SelectedIndex = idx;
                }
                else if (ctr is DateTimePicker dtp)
                    dtp.Value = DateTime.ParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            foreach (Control child in ctr.Controls)
                child.ReloadInfo(dic);
        }

        /// <summary>
        /// Translates this control's own Text (and a tool strip's items); user data (text, combo and numeric boxes) is kept.
        /// </summary>
        public static void ChangeLanguageCtrBase(this Control ctr, LanguageEnum from, LanguageEnum to)
        {
            if (from == to || ctr is TextBoxBase || ctr is ComboBox || ctr is UpDownBase)
                return;
            if (ctr is ToolStrip ts)
                ChangeLanguageItems(ts.Items, from, to);
            string text = ctr.Text.TranslateTextSpread((int)from, (int)to, false);
            if (text != ctr.Text)
                ctr.Text = text;
        }

        /// <summary>
        /// Translates the form's Text and every control inside it.
        /// </summary>
        public static void ChangeLanguageFormBase(this Form form, LanguageEnum from, LanguageEnum to)
        {
            ChangeLanguageTree(form, from, to);
        }

        /// <summary>
        /// Comma-separated items, trimmed, empty ones dropped; null gives an empty list.
        /// </summary>
        public static List<string> convertStList(this string list)
        {
            if (list == null)
                return new List<string>();
            return list.Split(',').Select(item => item.Trim()).Where(item => item != "").ToList();
        }

        private static void ChangeLanguageTree(Control ctr, LanguageEnum from, LanguageEnum to)
        {
            ctr.ChangeLanguageCtrBase(from, to);
            foreach (Control child in ctr.Controls)
                ChangeLanguageTree(child, from, to);
        }

        private static void ChangeLanguageItems(ToolStripItemCollection items, LanguageEnum from, LanguageEnum to)
        {
            foreach (ToolStripItem item in items)
            {
                if (!(item is ToolStripControlHost))
                    item.Text = item.Text.TranslateTextSpread((int)from, (int)to, false);
                if (item is ToolStripDropDownItem ddi)
                    ChangeLanguageItems(ddi.DropDownItems, from, to);
            }
        }
    }
}
