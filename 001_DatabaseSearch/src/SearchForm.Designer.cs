namespace DatabaseSearch {
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Drawing;
  using EvreRex;
  using EvreRex.SearchBox;
  using EvreRex.TransparentControls;

  public partial class SearchForm {
    #region Fields 

    private EvreRex.SearchBox.SearchBox SearchBox;
    private EvreRex.TouchList TouchList;
    private EvreRex.TImageList tImageList;
    private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
    private System.Windows.Forms.MainMenu mainMenu1;
    private TPanelVista Panel;
    private TVistaButton tvbBack;
    private TVistaButton tvbExit;
    private EvreRex.TImageList tImageListQVGA;

    private IContainer components = null;
    private SizeF m_Resolution = new SizeF(1.0f, 1.0f);

    #endregion

    #region Constructor destructor

    public SearchForm() {
      Row.DefaultNormalRowStyle = (int)RowStyles.Normal;
      Row.DefaultSelectedRowStyle = (int)RowStyles.Selected;
      m_sPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
      InitializeComponent();
      m_Resolution = DetectResolution();
      m_OldIndex = -1;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      SearchBox = new EvreRex.SearchBox.SearchBox();
      TouchList = new EvreRex.TouchList();
      tImageList = new EvreRex.TImageList();
      inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
      mainMenu1 = new System.Windows.Forms.MainMenu();
      Panel = new TPanelVista();
      tvbBack = new TVistaButton();
      tvbExit = new TVistaButton();
      tImageListQVGA = new EvreRex.TImageList();

      EvreRex.RowStyle rowStyle = new EvreRex.RowStyle();
      ItemStyleText itemStyleText = new ItemStyleText();
      ItemStyleImage itemStyleImage = new ItemStyleImage();

      EvreRex.RowStyle rowStyleAlternative = new EvreRex.RowStyle();
      ItemStyleRectangle itemStyleRectangle = new ItemStyleRectangle();
      ItemStyleText itemStyleTextAlternative = new ItemStyleText();
      ItemStyleImage itemStyleImageAlternative = new ItemStyleImage();

      EvreRex.RowStyle rowStyleSelected = new EvreRex.RowStyle();
      ItemStyleText itemStyleTextSelected = new ItemStyleText();
      ItemStyleText itemStyleTextEnglish = new ItemStyleText();
      ItemStyleImage itemStyleImageSelected = new ItemStyleImage();

      TImage tImage1 = new TImage();
      tImage1.ImageFromResx = "DatabaseSearch.Images.Unchecked.png";
      tImage1.Name = "Unchecked";

      TImage tImage2 = new TImage();
      tImage2.ImageFromResx = "DatabaseSearch.Images.Checked.png";
      tImage2.Name = "Checked";

      TImage tImage3 = new TImage();
      tImage3.ImageFromResx = "DatabaseSearch.Images.Unchecked_QVGA.png";
      tImage3.Name = "UncheckedQvga";

      TImage tImage4 = new TImage();
      tImage4.ImageFromResx = "DatabaseSearch.Images.Checked_QVGA.png";
      tImage4.Name = "CheckedQvga";

      this.Panel.SuspendLayout();
      this.SuspendLayout();

      //
      // SearchBox
      //
      SearchBox.BackColor = System.Drawing.Color.White;
      SearchBox.Dock = DockStyle.Top;
      SearchBox.Location = new System.Drawing.Point(0, 0);
      SearchBox.Name = "SearchBox";
      SearchBox.Size = new System.Drawing.Size(240, 36);
      SearchBox.TabIndex = 0;
      SearchBox.TextChanged += new System.EventHandler(this.searchBox1_TextChanged);

      //
      // TouchList
      //

      TouchList.AllRowsCount = 0;
      TouchList.BackColor = System.Drawing.Color.White;
      TouchList.BackgroundEndColor = System.Drawing.Color.FromArgb(174, 183, 193);
      TouchList.BackgroundStartColor = System.Drawing.Color.FromArgb(200, 209, 213);
      TouchList.CursorGradientBackground.Color1 = System.Drawing.Color.FromArgb(168, 174, 176);
      TouchList.CursorGradientBackground.Color2 = System.Drawing.Color.Empty;
      TouchList.CursorGradientBackground.Color3 = System.Drawing.Color.Empty;
      TouchList.CursorGradientBackground.Color4 = System.Drawing.Color.FromArgb(183, 191, 197);
      TouchList.CursorRadius = 0;
      TouchList.Dock = System.Windows.Forms.DockStyle.Fill;
      TouchList.Location = new System.Drawing.Point(0, 36);
      TouchList.Name = "TouchList";

      itemStyleText.Alignment = EvreRex.Alignment.MiddleLeft;
      itemStyleText.BackColor = System.Drawing.Color.Transparent;
      itemStyleText.DataType = RowItemType.RowItemText;
      itemStyleText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
      itemStyleText.Name = "Name";

      //
      // itemStyleImage
      //
      itemStyleImage.Alignment = EvreRex.Alignment.MiddleRight;
      itemStyleImage.BackColor = System.Drawing.Color.Transparent;
      itemStyleImage.DataType = RowItemType.RowItemImage;
      itemStyleImage.MarginBottom = 10;
      itemStyleImage.MarginLeft = 222;
      itemStyleImage.MarginTop = 9;
      itemStyleImage.Name = "Discontinued";

      rowStyle.ItemStyles.Add(itemStyleText);
      rowStyle.ItemStyles.Add(itemStyleImage);
      rowStyle.Name = "Normal";
      rowStyle.RowHeight = 35;

      itemStyleRectangle.Alignment = EvreRex.Alignment.TopLeft;
      itemStyleRectangle.BackColor = System.Drawing.Color.Transparent;
      itemStyleRectangle.BorderColor = System.Drawing.Color.Gainsboro;
      itemStyleRectangle.DataType = RowItemType.RowItemRectangle;
      itemStyleRectangle.FillColor = System.Drawing.Color.Gainsboro;
      itemStyleRectangle.GradientBackground.Color1 = System.Drawing.Color.FromArgb(74, 77, 74);
      itemStyleRectangle.GradientBackground.Color2 = System.Drawing.Color.Empty;
      itemStyleRectangle.GradientBackground.Color3 = System.Drawing.Color.Empty;
      itemStyleRectangle.GradientBackground.Color4 = System.Drawing.Color.FromArgb(33, 33, 33);
      itemStyleRectangle.MarginBottom = 0;
      itemStyleRectangle.MarginLeft = 0;
      itemStyleRectangle.MarginRight = 0;
      itemStyleRectangle.MarginTop = 0;
      itemStyleRectangle.Name = "FilledRectangle";
      itemStyleRectangle.Radius = 0F;

      itemStyleTextAlternative.Alignment = EvreRex.Alignment.MiddleLeft;
      itemStyleTextAlternative.BackColor = System.Drawing.Color.Transparent;
      itemStyleTextAlternative.DataType = RowItemType.RowItemText;
      itemStyleTextAlternative.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
      itemStyleTextAlternative.Name = "Name";

      //
      // itemStyleImageAlternative
      //
      itemStyleImageAlternative.Alignment = EvreRex.Alignment.MiddleRight;
      itemStyleImageAlternative.BackColor = System.Drawing.Color.Transparent;
      itemStyleImageAlternative.DataType = RowItemType.RowItemImage;
      itemStyleImageAlternative.MarginBottom = 10;
      itemStyleImageAlternative.MarginLeft = 222;
      itemStyleImageAlternative.MarginTop = 9;
      itemStyleImageAlternative.Name = "Discontinued";

      rowStyleAlternative.ItemStyles.Add(itemStyleRectangle);
      rowStyleAlternative.ItemStyles.Add(itemStyleTextAlternative);
      rowStyleAlternative.ItemStyles.Add(itemStyleImageAlternative);
      rowStyleAlternative.Name = "Alternative";
      rowStyleAlternative.RowHeight = 35;

      itemStyleTextSelected.Alignment = EvreRex.Alignment.MiddleLeft;
      itemStyleTextSelected.BackColor = System.Drawing.Color.Transparent;
      itemStyleTextSelected.DataType = RowItemType.RowItemText;
      itemStyleTextSelected.Font = new System.Drawing.Font("Tahoma", 8F, FontStyle.Bold);
      itemStyleTextSelected.ForeColor = System.Drawing.Color.White;
      itemStyleTextSelected.MarginBottom = 20;
      itemStyleTextSelected.Name = "Name";

      itemStyleTextEnglish.Alignment = EvreRex.Alignment.MiddleLeft;
      itemStyleTextEnglish.BackColor = System.Drawing.Color.Transparent;
      itemStyleTextEnglish.DataType = RowItemType.RowItemText;
      itemStyleTextEnglish.Font = new System.Drawing.Font("Tahoma", 8F);
      itemStyleTextEnglish.ForeColor = System.Drawing.Color.White;
      itemStyleTextEnglish.MarginTop = 18;
      itemStyleTextEnglish.Name = "EnglishName";

      //
      // itemStyleImageSelected
      //
      itemStyleImageSelected.Alignment = EvreRex.Alignment.MiddleRight;
      itemStyleImageSelected.BackColor = System.Drawing.Color.Transparent;
      itemStyleImageSelected.DataType = RowItemType.RowItemImage;
      itemStyleImageSelected.MarginBottom = 10;
      itemStyleImageSelected.MarginLeft = 222;
      itemStyleImageSelected.MarginTop = 9;
      itemStyleImageSelected.Name = "Discontinued";

      rowStyleSelected.ItemStyles.Add(itemStyleTextSelected);
      rowStyleSelected.ItemStyles.Add(itemStyleTextEnglish);
      rowStyleSelected.ItemStyles.Add(itemStyleImageSelected);
      rowStyleSelected.Name = "Selected";
      rowStyleSelected.RowHeight = 35;
      rowStyleSelected.ShowCursorInDesigner = true;

      TouchList.RowStyles.Add(rowStyle);
      TouchList.RowStyles.Add(rowStyleAlternative);
      TouchList.RowStyles.Add(rowStyleSelected);
      TouchList.ScrollBarValue = 0;
      TouchList.SelectedIndex = 0;
      TouchList.SeparatorEnabled = false;
      TouchList.Size = new System.Drawing.Size(240, 197);
      TouchList.TabIndex = 1;
      TouchList.UseGradientBackground = false;
      TouchList.GatheringItemEvent += new EvreRex.GatheringItemEventHandler(this.touchList1_GatheringItemEvent);

      //
      // tImageList
      //

      this.tImageList.Images.Add(tImage1);
      this.tImageList.Images.Add(tImage2);

      //
      // Panel
      //
      this.Panel.BorderColor = System.Drawing.Color.FromArgb(168, 174, 176);
      this.Panel.Controls.Add(this.tvbBack);
      this.Panel.Controls.Add(this.tvbExit);
      this.Panel.Dock = DockStyle.Bottom;
      this.Panel.GradientBackground.Color1 = System.Drawing.Color.FromArgb(168, 174, 176);
      this.Panel.GradientBackground.Color2 = System.Drawing.Color.Empty;
      this.Panel.GradientBackground.Color3 = System.Drawing.Color.Empty;
      this.Panel.GradientBackground.Color4 = System.Drawing.Color.FromArgb(183, 191, 197);
      this.Panel.Location = new System.Drawing.Point(0, 233);
      this.Panel.Name = "Panel";
      this.Panel.Opacity = ((byte)(255));
      this.Panel.Size = new System.Drawing.Size(240, 35);

      //
      // tvbBack
      //
      this.tvbBack.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      this.tvbBack.BackColor = System.Drawing.Color.Transparent;
      this.tvbBack.BorderColor = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbBack.BorderColorDisabled = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbBack.BorderColorPressed = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbBack.Font = new System.Drawing.Font("Tahoma", 9F, FontStyle.Bold);
      this.tvbBack.ForeColor = System.Drawing.Color.White;
      this.tvbBack.GradientBackground.Color1 = System.Drawing.Color.FromArgb(115, 134, 143);
      this.tvbBack.GradientBackground.Color2 = System.Drawing.Color.FromArgb(65, 92, 120);
      this.tvbBack.GradientBackground.Color3 = System.Drawing.Color.FromArgb(44, 69, 103);
      this.tvbBack.GradientBackground.Color4 = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbBack.GradientBackgroundDisabled.Color1 = System.Drawing.Color.FromArgb(200, 200, 200);
      this.tvbBack.GradientBackgroundDisabled.Color2 = System.Drawing.Color.FromArgb(150, 150, 150);
      this.tvbBack.GradientBackgroundDisabled.Color3 = System.Drawing.Color.FromArgb(100, 100, 100);
      this.tvbBack.GradientBackgroundDisabled.Color4 = System.Drawing.Color.FromArgb(150, 150, 150);
      this.tvbBack.GradientBackgroundFocused.Color1 = System.Drawing.Color.FromArgb(177, 216, 233);
      this.tvbBack.GradientBackgroundFocused.Color2 = System.Drawing.Color.FromArgb(57, 99, 175);
      this.tvbBack.GradientBackgroundFocused.Color3 = System.Drawing.Color.FromArgb(0, 64, 128);
      this.tvbBack.GradientBackgroundFocused.Color4 = System.Drawing.Color.FromArgb(57, 99, 175);
      this.tvbBack.GradientBackgroundPressed.Color1 = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbBack.GradientBackgroundPressed.Color2 = System.Drawing.Color.FromArgb(44, 69, 103);
      this.tvbBack.GradientBackgroundPressed.Color3 = System.Drawing.Color.FromArgb(65, 92, 120);
      this.tvbBack.GradientBackgroundPressed.Color4 = System.Drawing.Color.FromArgb(115, 134, 143);
      this.tvbBack.Location = new System.Drawing.Point(3, 5);
      this.tvbBack.Name = "tvbBack";
      this.tvbBack.Opacity = ((byte)(255));
      this.tvbBack.Radius = 5F;
      this.tvbBack.Size = new System.Drawing.Size(45, 27);
      this.tvbBack.TabIndex = 0;
      this.tvbBack.Text = "Back";
      this.tvbBack.VibratePeriod = 50;

      //
      // tvbExit
      //
      this.tvbExit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
      this.tvbExit.BackColor = System.Drawing.Color.Transparent;
      this.tvbExit.BorderColor = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbExit.BorderColorDisabled = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbExit.BorderColorPressed = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbExit.Font = new System.Drawing.Font("Tahoma", 9F, FontStyle.Bold);
      this.tvbExit.ForeColor = System.Drawing.Color.White;
      this.tvbExit.GradientBackground.Color1 = System.Drawing.Color.FromArgb(115, 134, 143);
      this.tvbExit.GradientBackground.Color2 = System.Drawing.Color.FromArgb(65, 92, 120);
      this.tvbExit.GradientBackground.Color3 = System.Drawing.Color.FromArgb(44, 69, 103);
      this.tvbExit.GradientBackground.Color4 = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbExit.GradientBackgroundDisabled.Color1 = System.Drawing.Color.FromArgb(200, 200, 200);
      this.tvbExit.GradientBackgroundDisabled.Color2 = System.Drawing.Color.FromArgb(150, 150, 150);
      this.tvbExit.GradientBackgroundDisabled.Color3 = System.Drawing.Color.FromArgb(100, 100, 100);
      this.tvbExit.GradientBackgroundDisabled.Color4 = System.Drawing.Color.FromArgb(150, 150, 150);
      this.tvbExit.GradientBackgroundFocused.Color1 = System.Drawing.Color.FromArgb(177, 216, 233);
      this.tvbExit.GradientBackgroundFocused.Color2 = System.Drawing.Color.FromArgb(57, 99, 175);
      this.tvbExit.GradientBackgroundFocused.Color3 = System.Drawing.Color.FromArgb(0, 64, 128);
      this.tvbExit.GradientBackgroundFocused.Color4 = System.Drawing.Color.FromArgb(57, 99, 175);
      this.tvbExit.GradientBackgroundPressed.Color1 = System.Drawing.Color.FromArgb(61, 88, 117);
      this.tvbExit.GradientBackgroundPressed.Color2 = System.Drawing.Color.FromArgb(44, 69, 103);
      this.tvbExit.GradientBackgroundPressed.Color3 = System.Drawing.Color.FromArgb(65, 92, 120);
      this.tvbExit.GradientBackgroundPressed.Color4 = System.Drawing.Color.FromArgb(115, 134, 143);
      this.tvbExit.Location = new System.Drawing.Point(192, 5);
      this.tvbExit.Name = "tvbExit";
      this.tvbExit.Opacity = ((byte)(255));
      this.tvbExit.Radius = 5F;
      this.tvbExit.Size = new System.Drawing.Size(45, 27);
      this.tvbExit.TabIndex = 0;
      this.tvbExit.Text = "Exit";
      this.tvbExit.VibratePeriod = 50;
      this.tvbExit.Click += new System.EventHandler(this.tvbExit_Click);

      //
      // tImageListQVGA
      //
      this.tImageListQVGA.Images.Add(tImage3);
      this.tImageListQVGA.Images.Add(tImage4);

      //
      // SearchForm
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(240, 268);
      this.Controls.Add(TouchList);
      this.Controls.Add(Panel);
      this.Controls.Add(SearchBox);
      this.Menu = this.mainMenu1;
      this.Name = "SearchForm";
      this.Text = "Search...";
      this.Load += new System.EventHandler(this.SearchForm_Load);
      this.Closed += new System.EventHandler(this.SearchForm_Closed);
      this.Panel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
