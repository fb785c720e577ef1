/*
 * Shows the Products table of Northwind.sdf, found beside the executable, in a touch list that
 * fills lazily and is filtered by the search box. Load opens the connection and calls LoadItems.
 * LoadItems sets the row count from a COUNT query and leaves a data reader open. The list then
 * raises GatheringItemEvent for each item, and the handler steps that reader forward. Each change
 * to the search text rebuilds the rows and the reader.
 */
namespace DatabaseSearch {
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Data.SqlServerCe;
  using EvreRex;
  using EvreRex.SearchBox;

  public partial class SearchForm : Form {
    /// <summary>
    /// These values are indexes into TouchList.RowStyles, in the order the designer adds those
    /// styles.
    /// </summary>
    private enum RowStyles {
      Normal = 0,
      Alternative = 1,
      Selected = 2
    }

    #region Methods 

    /// <summary>
    /// Gives the scale relative to 96 dpi; for example, 192 dpi gives 2.0. The image set is picked
    /// from this value.
    /// </summary>
    private SizeF DetectResolution() {
      return new SizeF(CurrentAutoScaleDimensions.Width / 96, CurrentAutoScaleDimensions.Height / 96);
    }

    /// <summary>
    /// Releases the reader and the database connection when the form closes.
    /// </summary>
    private void SearchForm_Closed(object sender, EventArgs e) {
      if (m_Reader != null) {
        m_Reader.Dispose();
        m_Reader = null;
      }
      if (m_Connection != null) {
        m_Connection.Close();
        m_Connection.Dispose();
        m_Connection = null;
      }
    }

    private void SearchForm_Load(object sender, EventArgs e) {
      try {
        m_Connection = new SqlCeConnection("Data source=" + m_sPath + "\\Northwind.sdf");
        m_Connection.Open();
        LoadItems(string.Empty);
      } catch (SqlCeException ex) {
        MessageBox.Show(ex.Message);
        // Closed once Load has returned: Mono fails to close a form with a Menu from inside Load.
        BeginInvoke(new MethodInvoker(Close));
        return;
      }
    }

    private void LoadItems(string sName) {
      string sSql, sSql2;

      // The current text of the box decides which query runs; sName only supplies the pattern.
      if (this.SearchBox.Text == string.Empty) {
        sSql = "SELECT [Product ID], [Product Name], Discontinued FROM Products ORDER BY [Product Name] ASC";
        sSql2 = "SELECT COUNT([Product Name]) FROM Products";
      } else {
        sSql = "SELECT [Product ID], [Product Name], Discontinued FROM Products WHERE [Product Name] LIKE @name ORDER BY [Product Name] ASC";
        sSql2 = "SELECT COUNT([Product Name]) FROM Products WHERE [Product Name] LIKE @name";
      }

      var cmd = new SqlCeCommand(sSql, m_Connection);
      var cmd2 = new SqlCeCommand(sSql2, m_Connection);

      if (this.SearchBox.Text != string.Empty) {
        // The pattern is passed as a parameter; for example, "tea" becomes "%tea%", which matches
        // names that contain it anywhere.
        cmd.Parameters.AddWithValue("@name", "%" + sName + "%");
        cmd2.Parameters.AddWithValue("@name", "%" + sName + "%");
      }

      this.TouchList.Rows.Clear();
      if (m_Reader != null) {
        m_Reader.Dispose();
      }
      // The reader stays open after this method returns and is consumed lazily as rows are
      // gathered, so the count and the reader must come from the same filter. It keeps what it
      // needs of its command until it is disposed.
      m_Reader = cmd.ExecuteReader();
      this.TouchList.AllRowsCount = (int)cmd2.ExecuteScalar();
      cmd.Dispose();
      cmd2.Dispose();

      ApplyRowStyles();

      // Selection and scroll go back to the top so that gathering starts again from row 0.
      this.TouchList.SelectedIndex = 0;
      this.TouchList.JumpToTheTop();
      this.TouchList.ForceRefresh();
    }

    private void ApplyRowStyles() {
      Row row;

      // Rows alternate styles by index: 0 and 2 get Normal, 1 gets Alternative. All of them use
      // Selected when selected.
      for (int i = 0; i < this.TouchList.AllRowsCount; i++) {
        if (i % 2 == 0) {
          row = new Row((int)RowStyles.Normal, (int)RowStyles.Selected);
        } else {
          row = new Row((int)RowStyles.Alternative, (int)RowStyles.Selected);
        }

        row.RowIndex = i;
        this.TouchList.Rows.Add(row);
      }
    }

    #endregion

    #region Event handling 

    private void searchBox1_TextChanged(object sender, EventArgs e) {
      // Reset so that the first item request for row 0 moves the new reader onto its first record.
      m_OldIndex = -1;
      LoadItems(this.SearchBox.Text);
    }

    private void touchList1_GatheringItemEvent(object sender, GatheringItemEventArgs args) {
      // The reader moves on once when a higher row index than the last is requested; the other
      // items of that row reuse its current record. For example, starting from -1, row 0's Name
      // item triggers a read, and row 0's Discontinued item does not.
      if (m_OldIndex < args.RowIndex) {
        m_OldIndex = args.RowIndex;
        m_Reader.Read();
      } else {
        // The EnglishName item of the selected style is fetched by its own query, keyed on the
        // product ID stored in the Tag of the row's Name item.
        if (args.RowItemStyle.Name == "EnglishName") {
          object oProductId = TouchList.Rows[args.RowIndex].Items["Name"].Tag;
          string sSql = "SELECT [English Name] FROM Products WHERE [Product ID]=@id";
          using (var cmd = new SqlCeCommand(sSql, m_Connection)) {
            cmd.Parameters.AddWithValue("@id", oProductId);
            using (var reader = cmd.ExecuteReader()) {
              reader.Read();
              var itemText = new RowItemText();
              itemText.Text = (string)reader["English Name"];
              args.Item = itemText;
            }
          }
        }
      }

      if (args.RowItemStyle.Name == "Name") {
        RowItemText item = new RowItemText();
        item.Text = (string)m_Reader["Product Name"];
        item.Tag = (int)m_Reader["Product ID"];
        args.Item = item;
      } else if (args.RowItemStyle.Name == "Discontinued") {
        RowItemImage itemImage = new RowItemImage();

        // A width below 2, that is under 192 dpi, selects the small QVGA checkbox images.
        if (m_Resolution.Width < 2) {
          itemImage.TImageList = tImageListQVGA;
        } else {
          itemImage.TImageList = tImageList;
        }

        // In both lists, image 1 is Checked and image 0 is Unchecked.
        itemImage.ImageIndex = (bool)m_Reader["Discontinued"] ? 1 : 0;
        args.Item = itemImage;
      } else if (args.RowItemStyle is ItemStyleRectangle) {
        args.Item = new RowItemRectangle();
      }
    }

    private void tvbExit_Click(object sender, EventArgs e) {
      Close();
    }
    #endregion
  }
}
