/*
 * Holds display rows parsed from pipe-separated text lines and hands them out, one field at a
 * time, to a list renderer through IGatheringItem. SetLines stores the raw lines and rebuilds rows
 * at once, so rows follows the last lines set; lines that fail to parse are reported in a warning
 * box and skipped, so a row index can differ from its source line index. GatheringItem picks a row
 * by index and, from the style's data type and name, returns a text item filled from Title or
 * Subtitle or an image item filled from ImageIndex or SecondaryImageIndex with the shared
 * imageList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvreRex;

/// <summary>
/// 項目の集合
/// </summary>
internal sealed class TextRowSource : IGatheringItem
{
    /// <summary>
    /// 項目
    /// </summary>
    private string[] lines;
    /// <summary>
    /// TImageList
    /// </summary>
    internal TImageList imageList;
    /// <summary>
    /// 表示する項目内容
    /// </summary>
    internal List<RowData> rows = new List<RowData>();

    public TextRowSource()
    { }

    /// <summary>
    /// 表示する項目内容を取得する
    /// </summary>
    internal string[] GetLines()
    {
        return lines;
    }

    /// <summary>
    /// 表示する項目を設定する
    /// </summary>
    /// <param name="value">表示する項目</param>
    internal void SetLines(string[] value)
    {
        lines = value;
        // Rows are rebuilt here, so they never lag behind the stored lines; a null array makes the
        // loop below throw on lines.Length.
        UpdateRows();
    }

    /// <summary>
    /// 表示する項目のリストを更新する。
    /// </summary>
    private void UpdateRows()
    {
        // Cleared first so repeated SetLines calls do not append to earlier rows.
        rows.Clear();
        for (int i = 0; i < lines.Length; ++i)
        {
            RowData di = ParseRow(lines[i]);
            if (di.IsInvalid)
            {
                // The reported number is the zero-based line index, and one box is shown per bad
                // line, blocking until dismissed.
                MessageBox.Show(Strings.dy(-1156663890) + i.ToString() + Strings.dy(-1156664725),
                    Strings.dy(-1156664793), MessageBoxButtons.OK,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }
            else
            {
                rows.Add(di);
            }
        }
    }

    /// <summary>
    /// 与えられた項目文字列をRowDataに変換する
    /// </summary>
    /// <param name="itemString"></param>
    /// <returns></returns>
    private RowData ParseRow(string itemString)
    {
        // For "1|Inbox|3 new|0" the parts are image 1, title "Inbox", subtitle "3 new" and second
        // image 0; parts past the fourth are ignored.
        string[] spltItem = itemString.Split('|');
        RowData ret = new RowData();

        // Fewer than four parts returns a RowData still marked invalid, with its default -1
        // indexes and empty texts.
        if (spltItem.Length < 4)
        {
            return ret;
        }

        // An image field that is empty, not a number or out of range leaves IsInvalid true, so
        // UpdateRows reports the line and goes on with the next.
        if (!int.TryParse(spltItem[0], out ret.ImageIndex) || !int.TryParse(spltItem[3], out ret.SecondaryImageIndex))
        {
            return ret;
        }
        // Texts are set only after both indexes parsed, and IsInvalid is cleared last, so an
        // invalid row never carries partial text.
        ret.Title = spltItem[1];
        ret.Subtitle = spltItem[2];
        ret.IsInvalid = false;

        return ret;
    }

    #region IGatheringItem メンバ

    /// <summary>
    /// 項目変換処理
    /// </summary>
    /// <param name="item">変換出力先のItem</param>
    /// <param name="index">項目行のインデックス</param>
    /// <param name="style">項目のTplateStyle</param>
    public void GatheringItem(out RowItem item,
        int index, ItemStyle style, bool firstTimeCall)
    {
        // An index past rows.Count gives a base RowItem; an index equal to rows.Count falls
        // through and gives a typed item with its fields at their defaults.
        if (index > rows.Count)
        {
            item = new RowItem();
            return;
        }
        else if (style.DataType == RowItemType.RowItemText)
        {
            RowItemText retutnItem = new RowItemText();
            if (index < rows.Count)
            {
                // The style's name chooses which row field fills the item; unmatched names get
                // empty text.
                if (style.Name.Equals(Strings.dy(-1156663683)))
                {
                    retutnItem.Text = rows[index].Title;
                }
                else if (style.Name.Equals(Strings.dy(-1156663799)))
                {
                    retutnItem.Text = rows[index].Subtitle;
                }
                else
                {
                    retutnItem.Text = string.Empty;
                }
            }
            item = retutnItem;
            return;
        }
        else if (style.DataType == RowItemType.RowItemImage)
        {
            RowItemImage retutnItem = new RowItemImage();
            // Every image item shares this list, and it may be null if imageList was never
            // assigned.
            retutnItem.TImageList = imageList;

            if (index < rows.Count)
            {
                if (style.Name.Equals(Strings.dy(-1156663726)))
                {
                    retutnItem.ImageIndex = rows[index].ImageIndex;
                }
                else if (style.Name.Equals(Strings.dy(-1156663787)))
                {
                    retutnItem.ImageIndex = rows[index].SecondaryImageIndex;
                }
                else
                {
                    // Unmatched image style names fall back to index 0 rather than the -1 that
                    // RowData uses.
                    retutnItem.ImageIndex = 0;
                }
            }
            item = retutnItem;
            return;
        }
        // Data types other than text and image get a plain RowItem.
        item = new RowItem();
    }

    #endregion
}

/// <summary>
/// 表示する項目内容を示す。
/// </summary>
internal sealed class RowData
{
    /// <summary>
    /// 変換が異常に終了したかどうかを示す。
    /// </summary>
    public bool IsInvalid = true;
    /// <summary>
    /// 表示の画像1Indexを示す。
    /// </summary>
    public int ImageIndex = -1;
    /// <summary>
    /// 表示の画像2Indexを示す。
    /// </summary>
    public int SecondaryImageIndex = -1;
    /// <summary>
    /// 表示の文字内容1を示す。
    /// </summary>
    public string Title = string.Empty;
    /// <summary>
    /// 表示の文字内容2を示す。
    /// </summary>
    public string Subtitle = string.Empty;

    /// <summary>
    /// 既定コンストラクタ
    /// </summary>
    public RowData() { }

    /// <summary>
    /// 引数付きコンストラクタ
    /// </summary>
    /// <param name="image1Index">表示の画像1Indexを示す。</param>
    /// <param name="text1">表示の文字内容1を示す。</param>
    /// <param name="text2">表示の文字内容2を示す。</param>
    /// <param name="image2Index">表示の画像2Indexを示す。</param>
    public RowData(int image1Index, string text1,
        string text2, int image2Index)
    {
        // Rows built here skip parsing and are marked valid at once, whatever the index values
        // are.
        this.ImageIndex = image1Index;
        this.Title = text1;
        this.Subtitle = text2;
        this.SecondaryImageIndex = image2Index;
        this.IsInvalid = false;
    }
}
