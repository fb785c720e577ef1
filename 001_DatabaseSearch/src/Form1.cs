/*
 * Shows the Products table of a SQL Server Compact database file, found in the executable's
 * folder, in a scrolling touch list that a search box filters. On load the form opens one
 * connection and keeps it for its lifetime. Each load or search runs two queries: a count that
 * sizes the list, and a sorted query whose reader stays open. The list then asks for each cell
 * through its gathering event, which moves that shared reader one record forward for each new row
 * index, so after each reload rows must be requested in rising order. The selected row style also
 * pulls the English name for a product ID with a separate query.
 */
using EvreRex;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace DatabaseSearch
{
	[DesignerGenerated]
	public class Form1 : Form
	{
		private IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;

		[AccessedThroughProperty("TouchList1")]
		private TouchList _TouchList1;

		[AccessedThroughProperty("SearchBox1")]
		private EvreRex.SearchBox.SearchBox _SearchBox1;

		[AccessedThroughProperty("tImageListQVGA")]
		private TImageList _tImageListQVGA;

		[AccessedThroughProperty("tImageList")]
		private TImageList _tImageList;

		[AccessedThroughProperty("TPanelVista1")]
		private EvreRex.TransparentControls.TPanelVista _TPanelVista1;

		[AccessedThroughProperty("tvbBack")]
		private EvreRex.TransparentControls.TVistaButton _tvbBack;

		[AccessedThroughProperty("tvbExit")]
		private EvreRex.TransparentControls.TVistaButton _tvbExit;

		/// <summary>
		/// Folder of the running assembly, taken from its CodeBase URI; the database file is opened
		/// from there.
		/// </summary>
		private string m_sPath;

		/// <summary>
		/// Opened in Form1_Load and shared by every query the form runs.
		/// </summary>
		private SqlCeConnection m_Connection;

		/// <summary>
		/// Open reader over the current product query; LoadItems replaces it and the gathering
		/// handler reads it forward.
		/// </summary>
		private SqlCeDataReader m_Reader;

		/// <summary>
		/// Highest row index the reader has been moved to; -1 means no record has been read, so the
		/// first request for row 0 triggers the first Read.
		/// </summary>
		private int m_OldIndex;

		/// <summary>
		/// Current DPI divided by 96, e.g. 1.0 at 96 DPI and 2.0 at 192 DPI.
		/// </summary>
		private SizeF m_Resolution;

		public Form1()
		{
			base.Load += this.Form1_Load;
			this.m_sPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
			this.InitializeComponent();
			// Runs after InitializeComponent, which sets the Dpi AutoScaleMode that
			// CurrentAutoScaleDimensions depends on.
			this.m_Resolution = this.DetectResolution();
			this.m_OldIndex = -1;
		}

		public static void Main()
		{
			Application.Run(new Form1());
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The reader is disposed before the connection it was opened on.
			if (disposing && this.m_Connection != null)
			{
				if (this.m_Reader != null)
				{
					this.m_Reader.Dispose();
				}
				this.m_Connection.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The item style names "Name", "Discontinued" and "EnglishName" set here are the keys the
		/// gathering handler switches on; only the Selected row style has EnglishName. In both
		/// image lists Unchecked is added at index 0 and Checked at index 1.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			ItemStyleText itemStyleText = new ItemStyleText();
			ItemStyleImage itemStyleImage = new ItemStyleImage();
			EvreRex.RowStyle rowStyleNormal = new EvreRex.RowStyle();
			ItemStyleRectangle itemStyleRectangle = new ItemStyleRectangle();
			ItemStyleText itemStyleText2 = new ItemStyleText();
			ItemStyleImage itemStyleImage2 = new ItemStyleImage();
			EvreRex.RowStyle rowStyleAlternative = new EvreRex.RowStyle();
			ItemStyleText itemStyleText3 = new ItemStyleText();
			ItemStyleText itemStyleText4 = new ItemStyleText();
			ItemStyleImage itemStyleImage3 = new ItemStyleImage();
			EvreRex.RowStyle rowStyleSelected = new EvreRex.RowStyle();
			EvreRex.TImage imageUncheckedQvga = new EvreRex.TImage();
			EvreRex.TImage imageCheckedQvga = new EvreRex.TImage();
			EvreRex.TImage imageUnchecked = new EvreRex.TImage();
			EvreRex.TImage imageChecked = new EvreRex.TImage();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.TouchList1 = new EvreRex.TouchList();
			this.SearchBox1 = new EvreRex.SearchBox.SearchBox();
			this.tImageListQVGA = new EvreRex.TImageList();
			this.tImageList = new EvreRex.TImageList();
			this.TPanelVista1 = new EvreRex.TransparentControls.TPanelVista();
			this.tvbExit = new EvreRex.TransparentControls.TVistaButton();
			this.tvbBack = new EvreRex.TransparentControls.TVistaButton();
			this.TPanelVista1.SuspendLayout();
			base.SuspendLayout();
			this.TouchList1.AllRowsCount = 0;
			this.TouchList1.BackColor = System.Drawing.Color.White;
			this.TouchList1.BackgroundEndColor = System.Drawing.Color.Gainsboro;
			this.TouchList1.BackgroundStartColor = System.Drawing.Color.FromArgb(218, 215, 194);
			this.TouchList1.CursorGradientBackground.Color1 = System.Drawing.Color.FromArgb(168, 174, 176);
			this.TouchList1.CursorGradientBackground.Color2 = System.Drawing.Color.Empty;
			this.TouchList1.CursorGradientBackground.Color3 = System.Drawing.Color.Empty;
			this.TouchList1.CursorGradientBackground.Color4 = System.Drawing.Color.FromArgb(183, 191, 197);
			this.TouchList1.CursorRadius = 0;
			this.TouchList1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TouchList1.Location = new System.Drawing.Point(0, 0);
			this.TouchList1.Name = "TouchList1";
			itemStyleText.Alignment = EvreRex.Alignment.MiddleLeft;
			itemStyleText.BackColor = System.Drawing.Color.Transparent;
			itemStyleText.DataType = EvreRex.RowItemType.RowItemText;
			itemStyleText.Font = new System.Drawing.Font("Tahoma", 8f);
			itemStyleText.Name = "Name";
			itemStyleImage.Alignment = EvreRex.Alignment.MiddleRight;
			itemStyleImage.BackColor = System.Drawing.Color.Transparent;
			itemStyleImage.DataType = EvreRex.RowItemType.RowItemImage;
			itemStyleImage.MarginBottom = 10;
			itemStyleImage.MarginLeft = 222;
			itemStyleImage.MarginTop = 9;
			itemStyleImage.Name = "Discontinued";
			rowStyleNormal.ItemStyles.Add(itemStyleText);
			rowStyleNormal.ItemStyles.Add(itemStyleImage);
			rowStyleNormal.Name = "Normal";
			rowStyleNormal.RowHeight = 35;
			itemStyleRectangle.Alignment = EvreRex.Alignment.TopLeft;
			itemStyleRectangle.BackColor = System.Drawing.Color.Transparent;
			itemStyleRectangle.BorderColor = System.Drawing.Color.Transparent;
			itemStyleRectangle.DataType = EvreRex.RowItemType.RowItemRectangle;
			itemStyleRectangle.FillColor = System.Drawing.Color.Gainsboro;
			itemStyleRectangle.GradientBackground.Color1 = System.Drawing.Color.FromArgb(74, 77, 74);
			itemStyleRectangle.GradientBackground.Color2 = System.Drawing.Color.Empty;
			itemStyleRectangle.GradientBackground.Color3 = System.Drawing.Color.Empty;
			itemStyleRectangle.GradientBackground.Color4 = System.Drawing.Color.FromArgb(33, 33, 33);
			itemStyleRectangle.MarginBottom = 0;
			itemStyleRectangle.MarginLeft = 0;
			itemStyleRectangle.MarginRight = 0;
			itemStyleRectangle.MarginTop = 0;
			itemStyleRectangle.Radius = 0f;
			itemStyleText2.Alignment = EvreRex.Alignment.MiddleLeft;
			itemStyleText2.BackColor = System.Drawing.Color.Transparent;
			itemStyleText2.DataType = EvreRex.RowItemType.RowItemText;
			itemStyleText2.Font = new System.Drawing.Font("Tahoma", 8f);
			itemStyleText2.Name = "Name";
			itemStyleImage2.Alignment = EvreRex.Alignment.MiddleRight;
			itemStyleImage2.BackColor = System.Drawing.Color.Transparent;
			itemStyleImage2.DataType = EvreRex.RowItemType.RowItemImage;
			itemStyleImage2.MarginBottom = 10;
			itemStyleImage2.MarginLeft = 222;
			itemStyleImage2.MarginTop = 9;
			itemStyleImage2.Name = "Discontinued";
			rowStyleAlternative.ItemStyles.Add(itemStyleRectangle);
			rowStyleAlternative.ItemStyles.Add(itemStyleText2);
			rowStyleAlternative.ItemStyles.Add(itemStyleImage2);
			rowStyleAlternative.Name = "Alternative";
			rowStyleAlternative.RowHeight = 35;
			itemStyleText3.Alignment = EvreRex.Alignment.MiddleLeft;
			itemStyleText3.BackColor = System.Drawing.Color.Transparent;
			itemStyleText3.DataType = EvreRex.RowItemType.RowItemText;
			itemStyleText3.Font = new System.Drawing.Font("Tahoma", 8f, System.Drawing.FontStyle.Bold);
			itemStyleText3.ForeColor = System.Drawing.Color.White;
			itemStyleText3.MarginBottom = 20;
			itemStyleText3.Name = "Name";
			itemStyleText4.Alignment = EvreRex.Alignment.MiddleLeft;
			itemStyleText4.BackColor = System.Drawing.Color.Transparent;
			itemStyleText4.DataType = EvreRex.RowItemType.RowItemText;
			itemStyleText4.Font = new System.Drawing.Font("Tahoma", 8f);
			itemStyleText4.ForeColor = System.Drawing.Color.White;
			itemStyleText4.MarginTop = 18;
			itemStyleText4.Name = "EnglishName";
			itemStyleImage3.Alignment = EvreRex.Alignment.MiddleRight;
			itemStyleImage3.BackColor = System.Drawing.Color.Transparent;
			itemStyleImage3.DataType = EvreRex.RowItemType.RowItemImage;
			itemStyleImage3.MarginBottom = 10;
			itemStyleImage3.MarginLeft = 222;
			itemStyleImage3.MarginTop = 9;
			itemStyleImage3.Name = "Discontinued";
			rowStyleSelected.ItemStyles.Add(itemStyleText3);
			rowStyleSelected.ItemStyles.Add(itemStyleText4);
			rowStyleSelected.ItemStyles.Add(itemStyleImage3);
			rowStyleSelected.Name = "Selected";
			rowStyleSelected.RowHeight = 35;
			rowStyleSelected.ShowCursorInDesigner = true;
			this.TouchList1.RowStyles.Add(rowStyleNormal);
			this.TouchList1.RowStyles.Add(rowStyleAlternative);
			this.TouchList1.RowStyles.Add(rowStyleSelected);
			this.TouchList1.ScrollBarValue = 0;
			this.TouchList1.SelectedIndex = 0;
			this.TouchList1.Size = new System.Drawing.Size(240, 268);
			this.TouchList1.TabIndex = 0;
			this.TouchList1.UseGradientBackground = false;
			this.SearchBox1.BackColor = System.Drawing.Color.White;
			this.SearchBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.SearchBox1.Location = new System.Drawing.Point(0, 0);
			this.SearchBox1.Name = "SearchBox1";
			this.SearchBox1.Size = new System.Drawing.Size(240, 36);
			this.SearchBox1.TabIndex = 1;
			imageUncheckedQvga.ImageFromResx = "DatabaseSearch.Unchecked_QVGA.png";
			imageUncheckedQvga.Name = "UncheckedQvga";
			imageCheckedQvga.ImageFromResx = "DatabaseSearch.Checked_QVGA.png";
			imageCheckedQvga.Name = "CheckedQvga";
			this.tImageListQVGA.Images.Add(imageUncheckedQvga);
			this.tImageListQVGA.Images.Add(imageCheckedQvga);
			imageUnchecked.ImageFromResx = "DatabaseSearch.Unchecked.png";
			imageUnchecked.Name = "Unchecked";
			imageChecked.ImageFromResx = "DatabaseSearch.Checked.png";
			imageChecked.Name = "Checked";
			this.tImageList.Images.Add(imageUnchecked);
			this.tImageList.Images.Add(imageChecked);
			this.TPanelVista1.BorderColor = System.Drawing.Color.FromArgb(168, 174, 176);
			this.TPanelVista1.Controls.Add(this.tvbExit);
			this.TPanelVista1.Controls.Add(this.tvbBack);
			this.TPanelVista1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.TPanelVista1.GradientBackground.Color1 = System.Drawing.Color.FromArgb(168, 174, 176);
			this.TPanelVista1.GradientBackground.Color2 = System.Drawing.Color.Empty;
			this.TPanelVista1.GradientBackground.Color3 = System.Drawing.Color.Empty;
			this.TPanelVista1.GradientBackground.Color4 = System.Drawing.Color.FromArgb(183, 191, 197);
			this.TPanelVista1.Location = new System.Drawing.Point(0, 233);
			this.TPanelVista1.Name = "TPanelVista1";
			this.TPanelVista1.Opacity = 255;
			this.TPanelVista1.Size = new System.Drawing.Size(240, 35);
			this.tvbExit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.tvbExit.BackColor = System.Drawing.Color.Transparent;
			this.tvbExit.BorderColor = System.Drawing.Color.FromArgb(61, 88, 117);
			this.tvbExit.BorderColorDisabled = System.Drawing.Color.FromArgb(61, 88, 117);
			this.tvbExit.BorderColorPressed = System.Drawing.Color.FromArgb(61, 88, 117);
			this.tvbExit.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);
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
			this.tvbExit.Opacity = 255;
			this.tvbExit.Radius = 5f;
			this.tvbExit.Size = new System.Drawing.Size(45, 27);
			this.tvbExit.TabIndex = 2;
			this.tvbExit.Text = "Exit";
			this.tvbExit.VibratePeriod = 50;
			this.tvbBack.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.tvbBack.BackColor = System.Drawing.Color.Transparent;
			this.tvbBack.BorderColor = System.Drawing.Color.FromArgb(61, 88, 117);
			this.tvbBack.BorderColorDisabled = System.Drawing.Color.FromArgb(61, 88, 117);
			this.tvbBack.BorderColorPressed = System.Drawing.Color.FromArgb(61, 88, 117);
			this.tvbBack.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Bold);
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
			this.tvbBack.Location = new System.Drawing.Point(3, 3);
			this.tvbBack.Name = "tvbBack";
			this.tvbBack.Opacity = 255;
			this.tvbBack.Radius = 5f;
			this.tvbBack.Size = new System.Drawing.Size(45, 27);
			this.tvbBack.TabIndex = 1;
			this.tvbBack.Text = "Back";
			this.tvbBack.VibratePeriod = 50;
			base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			base.AutoScroll = true;
			base.ClientSize = new System.Drawing.Size(240, 268);
			base.Controls.Add(this.TouchList1);
			base.Controls.Add(this.TPanelVista1);
			base.Controls.Add(this.SearchBox1);
			base.Menu = this.mainMenu1;
			base.Name = "Form1";
			this.Text = "Form1";
			this.TPanelVista1.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// The setter moves the gathering handler from the old list to the new one, so a replaced
		/// control never keeps the handler.
		/// </summary>
		internal virtual TouchList TouchList1
		{
			[DebuggerNonUserCode]
			get
			{
				return this._TouchList1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				GatheringItemEventHandler handler = this.TouchList1_GatheringItemEvent;
				if (this._TouchList1 != null)
				{
					this._TouchList1.GatheringItemEvent -= handler;
				}
				this._TouchList1 = value;
				if (this._TouchList1 != null)
				{
					this._TouchList1.GatheringItemEvent += handler;
				}
			}
		}

		internal virtual EvreRex.SearchBox.SearchBox SearchBox1
		{
			[DebuggerNonUserCode]
			get
			{
				return this._SearchBox1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = this.SearchBox1_TextChanged;
				if (this._SearchBox1 != null)
				{
					this._SearchBox1.TextChanged -= handler;
				}
				this._SearchBox1 = value;
				if (this._SearchBox1 != null)
				{
					this._SearchBox1.TextChanged += handler;
				}
			}
		}

		private TImageList tImageListQVGA
		{
			[DebuggerNonUserCode]
			get
			{
				return this._tImageListQVGA;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._tImageListQVGA = value;
			}
		}

		private TImageList tImageList
		{
			[DebuggerNonUserCode]
			get
			{
				return this._tImageList;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._tImageList = value;
			}
		}

		internal virtual EvreRex.TransparentControls.TPanelVista TPanelVista1
		{
			[DebuggerNonUserCode]
			get
			{
				return this._TPanelVista1;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._TPanelVista1 = value;
			}
		}

		private EvreRex.TransparentControls.TVistaButton tvbBack
		{
			[DebuggerNonUserCode]
			get
			{
				return this._tvbBack;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._tvbBack = value;
			}
		}

		private EvreRex.TransparentControls.TVistaButton tvbExit
		{
			[DebuggerNonUserCode]
			get
			{
				return this._tvbExit;
			}
			[DebuggerNonUserCode]
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = this.tvbExit_Click;
				if (this._tvbExit != null)
				{
					this._tvbExit.Click -= handler;
				}
				this._tvbExit = value;
				if (this._tvbExit != null)
				{
					this._tvbExit.Click += handler;
				}
			}
		}

		private SizeF DetectResolution()
		{
			SizeF result = default(SizeF);
			// E.g. a 192 DPI screen gives 192 / 96 = 2.0 for both axes.
			result.Width = base.CurrentAutoScaleDimensions.Width / 96f;
			result.Height = base.CurrentAutoScaleDimensions.Height / 96f;
			return result;
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			try
			{
				this.m_Connection = new SqlCeConnection("Data source=" + this.m_sPath + "\\\\Northwind.sdf");
				this.m_Connection.Open();
				string sName = string.Empty;
				// The search box is still empty at load, so this takes the unfiltered queries.
				this.LoadItems(ref sName);
			}
			catch (SqlCeException ex)
			{
				ProjectData.SetProjectError(ex);
				MessageBox.Show(ex.Message);
				// Closed once Load has returned: Mono fails to close a form with a Menu from inside Load.
				base.BeginInvoke(new MethodInvoker(base.Close));
				ProjectData.ClearProjectError();
			}
		}

		private void LoadItems(ref string sName)
		{
			string cmdText;
			string cmdText2;
			// Filtering depends on the box's current text, while the pattern is built from sName;
			// both callers pass that same text.
			bool filtered = this.SearchBox1.Text != string.Empty;
			if (!filtered)
			{
				cmdText = "SELECT [Product ID], [Product Name], Discontinued FROM Products ORDER BY [Product Name] ASC";
				cmdText2 = "SELECT COUNT([Product Name]) FROM Products";
			}
			else
			{
				cmdText = "SELECT [Product ID], [Product Name], Discontinued FROM Products WHERE [Product Name] LIKE @sName ORDER BY [Product Name] ASC";
				cmdText2 = "SELECT COUNT([Product Name]) FROM Products WHERE [Product Name] LIKE @sName";
			}
			SqlCeCommand sqlCeCommand = new SqlCeCommand(cmdText, this.m_Connection);
			SqlCeCommand sqlCeCommand2 = new SqlCeCommand(cmdText2, this.m_Connection);
			if (filtered)
			{
				// The % wrapping makes LIKE match the text anywhere in the name, e.g. "cha"
				// becomes "%cha%".
				sqlCeCommand.Parameters.AddWithValue("@sName", "%" + sName + "%");
				sqlCeCommand2.Parameters.AddWithValue("@sName", "%" + sName + "%");
			}
			this.TouchList1.Rows.Clear();
			// The previous reader is released before a new one replaces it on the shared
			// connection.
			if (this.m_Reader != null)
			{
				this.m_Reader.Dispose();
			}
			this.m_Reader = sqlCeCommand.ExecuteReader();
			// The count query uses the same filter, so AllRowsCount equals the number of records
			// the reader will give.
			this.TouchList1.AllRowsCount = Conversions.ToInteger(sqlCeCommand2.ExecuteScalar());
			sqlCeCommand.Dispose();
			sqlCeCommand2.Dispose();
			// Rows are created empty; their contents arrive later through GatheringItemEvent.
			this.ApplyRowStyles();
			this.TouchList1.SelectedIndex = 0;
			this.TouchList1.JumpToTheTop();
			this.TouchList1.ForceRefresh();
		}

		private void ApplyRowStyles()
		{
			for (int i = 0; i < this.TouchList1.AllRowsCount; i++)
			{
				EvreRex.Row row;
				// Even rows get first argument 0 and odd rows 1, the positions where the Normal
				// and Alternative styles were added; e.g. i = 3 gives Row(1, 2).
				if (i % 2 == 0)
				{
					row = new EvreRex.Row(0, 2);
				}
				else
				{
					row = new EvreRex.Row(1, 2);
				}
				row.RowIndex = i;
				this.TouchList1.Rows.Add(row);
			}
		}

		private void TouchList1_GatheringItemEvent(object sender, GatheringItemEventArgs args)
		{
			// With m_OldIndex = 4, a request for row 5 reads one record and sets m_OldIndex to 5.
			// A later request for row 5 reads nothing and reuses that record.
			if (this.m_OldIndex < args.RowIndex)
			{
				this.m_OldIndex = args.RowIndex;
				this.m_Reader.Read();
			}
			else if (Operators.CompareString(args.RowItemStyle.Name, "EnglishName", TextCompare: false) == 0)
			{
				// The product ID comes from the Tag that the Name branch stored on this row, so
				// this row's Name item must already have been gathered.
				string productId = this.TouchList1.Rows[args.RowIndex].Items["Name"].Tag.ToString();
				string cmdText = "SELECT [English Name] FROM Products WHERE [Product ID]=@ProductID";
				using (SqlCeCommand sqlCeCommand = new SqlCeCommand(cmdText, this.m_Connection))
				{
					sqlCeCommand.Parameters.AddWithValue("@ProductID", Conversions.ToInteger(productId));
					using (SqlCeDataReader sqlCeDataReader = sqlCeCommand.ExecuteReader())
					{
						sqlCeDataReader.Read();
						RowItemText rowItemText = new RowItemText();
						rowItemText.Text = Conversions.ToString(sqlCeDataReader["English Name"]);
						args.Item = rowItemText;
					}
				}
			}
			// Name and Discontinued read whatever record the shared reader is on, which belongs to
			// the highest row requested so far.
			if (Operators.CompareString(args.RowItemStyle.Name, "Name", TextCompare: false) == 0)
			{
				RowItemText rowItemText2 = new RowItemText();
				rowItemText2.Text = Conversions.ToString(this.m_Reader["Product Name"]);
				rowItemText2.Tag = Conversions.ToInteger(this.m_Reader["Product ID"]);
				args.Item = rowItemText2;
			}
			else if (Operators.CompareString(args.RowItemStyle.Name, "Discontinued", TextCompare: false) == 0)
			{
				RowItemImage rowItemImage = new RowItemImage();
				// A width factor below 2, e.g. 1.0 at 96 DPI, selects the smaller QVGA images.
				if (this.m_Resolution.Width < 2f)
				{
					rowItemImage.TImageList = this.tImageListQVGA;
				}
				else
				{
					rowItemImage.TImageList = this.tImageList;
				}
				bool discontinued = Conversions.ToBoolean(this.m_Reader["Discontinued"]);
				// A discontinued product shows image 1 (Checked); any other shows image 0
				// (Unchecked).
				rowItemImage.ImageIndex = Conversions.ToInteger(Interaction.IIf(discontinued, 1, 0));
				args.Item = rowItemImage;
			}
			else if (args.RowItemStyle.GetType() == typeof(ItemStyleRectangle))
			{
				args.Item = new RowItemRectangle();
			}
		}

		private void SearchBox1_TextChanged(object sender, EventArgs e)
		{
			// Reset so the new reader is moved to its first record when row 0 is requested.
			this.m_OldIndex = -1;
			string text = this.SearchBox1.Text;
			this.LoadItems(ref text);
			// Writes back the value passed by reference; LoadItems does not change it.
			this.SearchBox1.Text = text;
		}

		private void tvbExit_Click(object sender, EventArgs e)
		{
			base.Close();
		}
	}
}
