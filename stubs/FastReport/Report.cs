// Stand-in for FastReport's Report: FastReport is not served by any registry here, and a report
// renderer is not rebuilt. Only the members the program calls. It reads the .frx template's
// TextObject texts as plain lines, fills [table.column] from the registered data (a DataBand repeats
// its lines for each row of its DataSource) and draws them through System.Drawing.Printing.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FastReport {
	public class PrintSettings {
		public bool ShowDialog = true;
		public string Printer = "";
	}

	public class Report {
		private XDocument template = new XDocument(new XElement("Report"));
		private DataSet data = new DataSet();
		public PrintSettings PrintSettings = new PrintSettings();
		// Mono's printing loses pages printed at the same time, so one prints at a time
		private static readonly object printing = new object();
		public event EventHandler FinishReport;

		public void Load(string fileName) {
			template = XDocument.Load(fileName);
		}

		public void RegisterData(DataTable table, string name) {
			DataTable copy = table.Copy();
			copy.TableName = name;
			data.Tables.Add(copy);
		}

		public void Show() {
			using (PrintPreviewDialog preview = new PrintPreviewDialog { Document = Prepare() })
				preview.ShowDialog();
		}

		public void Design() {
			using (Form designer = new Form { Text = "Design", Width = 640, Height = 480 }) {
				designer.Controls.Add(new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, Text = template.ToString() });
				designer.ShowDialog();
			}
		}

		public void Print() {
			PrintDocument document = Prepare();
			if (PrintSettings.ShowDialog) {
				using (PrintDialog dialog = new PrintDialog { Document = document })
					if (dialog.ShowDialog() != DialogResult.OK)
						return;
			}
			lock (printing)
				document.Print();
		}

		private PrintDocument Prepare() {
			List<string> lines = new List<string>();
			foreach (XElement e in template.Descendants()) {
				if (e.Name == "TextObject" && e.Parent.Name != "DataBand")
					lines.Add(Fill(e, null));
				else if (e.Name == "DataBand")
					foreach (DataRow row in data.Tables[(string)e.Attribute("DataSource")].Rows)
						foreach (XElement text in e.Elements("TextObject"))
							lines.Add(Fill(text, row));
			}
			FinishReport?.Invoke(this, EventArgs.Empty);

			int next = 0;
			PrintDocument document = new PrintDocument { PrintController = new StandardPrintController() };
			if (PrintSettings.Printer != "")
				document.PrinterSettings.PrinterName = PrintSettings.Printer;
			document.BeginPrint += (s, e) => next = 0;
			document.PrintPage += (s, e) => {
				using (Font font = new Font(FontFamily.GenericSansSerif, 10)) {
					float y = e.MarginBounds.Top, height = font.GetHeight(e.Graphics);
					for (; next < lines.Count && y + height <= e.MarginBounds.Bottom; y += height)
						e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
					e.HasMorePages = next < lines.Count;
				}
			};
			return document;
		}

		private string Fill(XElement text, DataRow row) {
			return Regex.Replace((string)text.Attribute("Text") ?? "", @"\[(\w+)\.(\w+)\]", m =>
				(row != null && row.Table.TableName == m.Groups[1].Value ? row : data.Tables[m.Groups[1].Value].Rows[0])[m.Groups[2].Value].ToString());
		}
	}
}
