// Stand-in for the Syncfusion WinForms SfComboBox (multi-select), shown as a plain CheckedListBox;
// no code of that library.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Syncfusion.WinForms.ListView
{
    public class SfComboBox : Control
    {
        private readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private object _dataSource;
        private bool _syncing;

        public SfComboBox()
        {
            Controls.Add(_list);
            // Checks in the list and CheckedItems follow each other; _syncing stops the echo.
            _list.ItemCheck += (s, e) => Sync(() =>
            {
                object item = _list.Items[e.Index];
                if (e.NewValue == CheckState.Checked)
                    CheckedItems.Add(item);
                else
                    CheckedItems.Remove(item);
            });
            CheckedItems.CollectionChanged += (s, e) => Sync(() =>
            {
                for (int i = 0; i < _list.Items.Count; i++)
                    _list.SetItemChecked(i, CheckedItems.Contains(_list.Items[i]));
            });
        }

        public ObservableCollection<object> CheckedItems { get; } = new ObservableCollection<object>();

        public string DisplayMember
        {
            get => _list.DisplayMember;
            set => _list.DisplayMember = value;
        }

        public string ValueMember { get; set; }

        /// <summary>
        /// The items of an IList, shown by DisplayMember; those in CheckedItems come checked.
        /// </summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                Sync(() =>
                {
                    _list.Items.Clear();
                    if (value is IList items)
                        foreach (object item in items)
                            _list.Items.Add(item, CheckedItems.Contains(item));
                });
            }
        }

        private void Sync(Action action)
        {
            if (_syncing)
                return;
            _syncing = true;
            action();
            _syncing = false;
        }
    }
}
