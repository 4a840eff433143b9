/*
 * Lets the user view, add and delete the item names stored per type, 支出 or 収入, through
 * DataService. Selecting a type reloads the list box from DataService.LoadItems, and add and
 * delete write through DataService and then reload the same way. When neither type has any stored
 * item, a built-in set of defaults is written first.
 */
using System.Collections.Generic;
using System.Windows;

namespace VelviVex
{
    public partial class ItemSettingsWindow : Window
    {
        public ItemSettingsWindow()
        {
            InitializeComponent();

            cmbType.Items.Add("支出");
            cmbType.Items.Add("収入");

            // Defaults are added before a type is selected, so the first list load already
            // includes them. They are added only while no item of either type is stored, so a
            // deleted default does not come back on the next open.
            CreateDefaultItems();

            // This sets the initial type; the list is then loaded through
            // cmbType_SelectionChanged.
            cmbType.SelectedItem = "支出";
        }
        private void CreateDefaultItems()
        {
            // Defaults are written only when both types are empty. A single stored item of either
            // type skips all of them.
            if (DataService.LoadItems("支出").Count > 0
                || DataService.LoadItems("収入").Count > 0)
            {
                return;
            }

            string[] expenseItems =
            {
                "食費",
                "交通費",
                "通信費",
                "水道光熱費",
                "消耗品",
                "雑費"
            };

            string[] incomeItems =
            {
                "売上",
                "給与",
                "雑収入",
                "返金"
            };

            foreach (var item in expenseItems)
            {
                DataService.AddItem("支出", item);
            }

            foreach (var item in incomeItems)
            {
                DataService.AddItem("収入", item);
            }
        }

        private void cmbType_SelectionChanged(
            object sender,
            System.Windows.Controls.SelectionChangedEventArgs e)
        {
            LoadItems();
        }

        private void LoadItems()
        {
            if (cmbType.SelectedItem == null)
                return;

            string type = cmbType.SelectedItem.ToString()!;

            List<string> items =
                DataService.LoadItems(type);

            // ItemsSource is reset to null first so the list box drops its old items and rebuilds
            // from the new list.
            lstItems.ItemsSource = null;
            lstItems.ItemsSource = items;
        }

        private void btnAdd_Click(
            object sender,
            RoutedEventArgs e)
        {
            if (cmbType.SelectedItem == null)
                return;

            // The name is trimmed, and blank or whitespace-only input is rejected with a message;
            // nothing is stored in that case.
            string newItem =
                txtNewItem.Text.Trim();

            if (string.IsNullOrWhiteSpace(newItem))
            {
                MessageBox.Show("追加する項目名を入力してください。");
                return;
            }

            string type =
                cmbType.SelectedItem.ToString()!;

            DataService.AddItem(type, newItem);

            // The input box is cleared and the list reloaded so the new name appears.
            txtNewItem.Clear();

            LoadItems();
        }

        private void btnDelete_Click(
            object sender,
            RoutedEventArgs e)
        {
            // Both a type and a list entry must be selected; otherwise the click is ignored
            // without a message.
            if (cmbType.SelectedItem == null
                || lstItems.SelectedItem == null)
            {
                return;
            }

            string type =
                cmbType.SelectedItem.ToString()!;

            string item =
                lstItems.SelectedItem.ToString()!;

            var result =
                MessageBox.Show(
                    $"「{item}」を削除しますか？",
                    "確認",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // This deletes the name only under the currently selected type.
            DataService.DeleteItem(type, item);

            LoadItems();
        }

        private void Close_Click(
            object sender,
            RoutedEventArgs e)
        {
            Close();
        }
        
    }
}
