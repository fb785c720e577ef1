using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvreRex;
using Mono.Data.Sqlite;
using Xunit;
using static DatabaseSearch.Tests.WindowMessages;

namespace DatabaseSearch.Tests
{
	/// <summary>
	/// The program's jobs, started the way a user starts them: its entry point (Program.Main, or
	/// Form1.Main) runs the window's message loop, and a timer inside that loop types, taps and
	/// drags by window messages, one step per tick; Main returns once the window has closed.
	/// </summary>
	public class ProgramTests
	{
		const int RowHeight = 35;

		static readonly MethodInfo ProgramMain = typeof(SearchForm).Assembly.EntryPoint;
		static readonly MethodInfo Form1Main = typeof(Form1).GetMethod("Main");
		// Beside the program, where it looks for it.
		static readonly string Database = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SearchForm).Assembly.CodeBase).LocalPath), "Northwind.sdf");

		// Each step runs in a tick of its own once the window shows; the last step must close it.
		static void Run(MethodInfo main, params Action<Form>[] steps)
		{
			int next = 0, idle = 0, shown = 0;
			Exception failure = null;
			Timer timer = new Timer();
			timer.Interval = 150;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				// The window gets a few ticks to paint before the first step.
				if (form == null || shown++ < 2)
				{
					return;
				}
				try
				{
					if (next < steps.Length)
					{
						form.Update();
						steps[next++](form);
					}
					else if (++idle > 20)
					{
						throw new Exception("the window is still open");
					}
				}
				catch (Exception e)
				{
					failure = failure ?? e;
					next = steps.Length;
					form.Close();
				}
			};
			timer.Start();
			main.Invoke(null, null);
			timer.Dispose();
			if (failure != null)
			{
				throw new Exception("step " + next + " failed", failure);
			}
		}

		static T Member<T>(object owner, string name)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = owner.GetType().GetField(name, all);
			return (T)(field != null ? field.GetValue(owner) : owner.GetType().GetProperty(name, all).GetValue(owner, null));
		}

		static void Tap(Control control, int x, int y)
		{
			Send(control, WM_LBUTTONDOWN, 1, x, y);
			Send(control, WM_LBUTTONUP, 0, x, y);
		}

		// The list's own window, which paints the rows and takes the taps and drags.
		static Control Rows(TouchList list)
		{
			return list.Controls[0];
		}

		static Bitmap LastFrame(TouchList list)
		{
			return Member<Bitmap>(Rows(list), "backBuffer");
		}

		static string Text(Row row, string item)
		{
			RowItemText text = row.Items.ContainsKey(item) ? row.Items[item] as RowItemText : null;
			return text == null ? null : text.Text;
		}

		// Name and Discontinued of every product, read from the database file, sorted by name the
		// way SQL Server Compact sorts (case-insensitive, by culture).
		static List<KeyValuePair<string, bool>> Products(string part)
		{
			List<KeyValuePair<string, bool>> products = new List<KeyValuePair<string, bool>>();
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + Database + ";FailIfMissing=True"))
			{
				connection.Open();
				SqliteDataReader reader = new SqliteCommand("SELECT [Product Name], Discontinued FROM Products", connection).ExecuteReader();
				while (reader.Read())
				{
					if (reader.GetString(0).IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						products.Add(new KeyValuePair<string, bool>(reader.GetString(0), reader.GetBoolean(1)));
					}
				}
			}
			return products.OrderBy(p => p.Key, StringComparer.InvariantCultureIgnoreCase).ToList();
		}

		// Every row the list has gathered shows its own product: its name, in order, and its
		// Discontinued image.
		static void AssertRowsShow(TouchList list, List<KeyValuePair<string, bool>> products)
		{
			Assert.Equal(products.Count, list.AllRowsCount);
			int gathered = 0;
			for (int i = 0; i < list.Rows.Count; i++)
			{
				string name = Text(list.Rows[i], "Name");
				if (name != null)
				{
					gathered++;
					Assert.Equal(products[i].Key, name);
					Assert.Equal(products[i].Value ? 1 : 0, ((RowItemImage)list.Rows[i].Items["Discontinued"]).ImageIndex);
				}
			}
			Assert.True(gathered >= Math.Min(5, products.Count), "rows gathered: " + gathered);
		}

		[Fact]
		public void StartShowsTheProductsSortedInBandedRowsWithTheirImagesAndTheBar()
		{
			Run(ProgramMain, form =>
			{
				TouchList list = Member<TouchList>(form, "TouchList");
				Assert.Equal("Search...", form.Text);
				AssertRowsShow(list, Products(""));
				Assert.Equal("Alice Mutton", Text(list.Rows[0], "Name"));
				// Row 1 is banded (the Alternative style's Gainsboro band) with its blank image,
				// row 2 is plain.
				Bitmap frame = LastFrame(list);
				Assert.Equal(Color.Gainsboro.ToArgb(), frame.GetPixel(150, RowHeight + 30).ToArgb());
				Assert.Equal(Color.White.ToArgb(), frame.GetPixel(230, RowHeight + 17).ToArgb());
				Assert.Equal(Color.White.ToArgb(), frame.GetPixel(150, 2 * RowHeight + 30).ToArgb());
				Control bar = Member<Control>(form, "Panel");
				Assert.Equal(new[] { "Back", "Exit" }, bar.Controls.Cast<Control>().Select(c => c.Text).ToArray());
				Assert.Equal(form.ClientSize.Height, bar.Bottom);
				Assert.Equal(36, list.Top);
				Assert.Equal(bar.Top, list.Bottom);
				form.Close();
			});
		}

		[Fact]
		public void TypingFiltersByNameInAnyCaseAndClearingListsAllAgain()
		{
			Run(ProgramMain,
				form => Type(Member<Control>(form, "SearchBox").Controls[0], "ch"),
				form =>
				{
					TouchList list = Member<TouchList>(form, "TouchList");
					AssertRowsShow(list, Products("ch"));
					Assert.Equal("Chai", Text(list.Rows[0], "Name"));
					Member<Control>(form, "SearchBox").Controls[0].Text = "zzz";
				},
				form =>
				{
					Assert.Equal(0, Member<TouchList>(form, "TouchList").AllRowsCount);
					Member<Control>(form, "SearchBox").Controls[0].Text = "";
				},
				form =>
				{
					AssertRowsShow(Member<TouchList>(form, "TouchList"), Products(""));
					form.Close();
				});
		}

		[Fact]
		public void TappingARowSelectsItWithItsEnglishNameOnTheCursor()
		{
			Run(ProgramMain,
				form => Tap(Rows(Member<TouchList>(form, "TouchList")), 100, 3 * RowHeight + 10),
				form =>
				{
					TouchList list = Member<TouchList>(form, "TouchList");
					Assert.Equal(3, list.SelectedIndex);
					Assert.Equal("Camembert Pierrot", Text(list.Rows[3], "Name"));
					Assert.Equal("Pierrot Camembert", Text(list.Rows[3], "EnglishName"));
					// The cursor is under row 3, which shows white text (the Selected style); row 0
					// is back on the list's white.
					Bitmap frame = LastFrame(list);
					Assert.Equal(Color.White.ToArgb(), frame.GetPixel(150, 30).ToArgb());
					Assert.True(frame.GetPixel(150, 3 * RowHeight + 30).GetBrightness() < 0.8f);
					Assert.True(Enumerable.Range(0, 100).Any(x => Enumerable.Range(3 * RowHeight, RowHeight).Any(y => frame.GetPixel(x, y).GetBrightness() > 0.97f)));
					form.Close();
				});
		}

		[Fact]
		public void DraggingFarAfterASearchKeepsEveryRowOnItsOwnProduct()
		{
			Run(ProgramMain,
				form => Type(Member<Control>(form, "SearchBox").Controls[0], "a"),
				form =>
				{
					// One long move, farther than the list is high, then a quick release.
					Control rows = Rows(Member<TouchList>(form, "TouchList"));
					Send(rows, WM_LBUTTONDOWN, 1, 100, 150);
					Send(rows, WM_MOUSEMOVE, 1, 100, 140);
					Send(rows, WM_MOUSEMOVE, 1, 100, -500);
					Send(rows, WM_LBUTTONUP, 0, 100, -520);
				},
				form => { },
				form => { },
				form =>
				{
					TouchList list = Member<TouchList>(form, "TouchList");
					Assert.True(list.ScrollBarValue > 12, "first visible row: " + list.ScrollBarValue);
					AssertRowsShow(list, Products("a"));
					form.Close();
				});
		}

		[Fact]
		public void ExitClosesTheWindowAndTheConnection()
		{
			Form searchForm = null;
			Run(ProgramMain, form =>
			{
				searchForm = form;
				Assert.NotNull(Member<object>(form, "m_Connection"));
				Tap(Member<Control>(form, "tvbExit"), 10, 10);
			});
			Assert.True(searchForm.IsDisposed);
			Assert.Null(Member<object>(searchForm, "m_Connection"));
		}

		[Fact]
		public void WithoutTheDatabaseTheErrorIsShownAndTheWindowCloses()
		{
			string message = null;
			File.Move(Database, Database + ".away");
			try
			{
				Run(ProgramMain, box =>
				{
					message = Member<string>(box, "msgbox_text");
					box.Close();
				});
			}
			finally
			{
				File.Move(Database + ".away", Database);
			}
			Assert.Contains("Northwind.sdf", message);
			Assert.Empty(Application.OpenForms.Cast<Form>());
		}

		[Fact]
		public void Form1MainOpensTheSameScreenThatSearchesSelectsAndExits()
		{
			Run(Form1Main,
				form =>
				{
					TouchList list = Member<TouchList>(form, "TouchList1");
					AssertRowsShow(list, Products(""));
					Assert.Equal(36, list.Top);
					Type(Member<Control>(form, "SearchBox1").Controls[0], "ch");
				},
				form =>
				{
					TouchList list = Member<TouchList>(form, "TouchList1");
					AssertRowsShow(list, Products("ch"));
					Tap(Rows(list), 100, RowHeight + 10);
				},
				form =>
				{
					TouchList list = Member<TouchList>(form, "TouchList1");
					Assert.Equal("Tibetan Barley Beer", Text(list.Rows[1], "EnglishName"));
					Tap(Member<Control>(form, "tvbExit"), 10, 10);
				});
		}
	}
}
