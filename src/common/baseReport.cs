/*
 * Turns a print-job JSON object into a DataSet and drives a FastReport Report from it.
 * CreateDataSet makes one table per array. RunReport loads the template named in the setting table
 * and registers every table under its name. It then previews, designs, prints with a dialog or
 * prints silently.
 */
using System;
using System.Data;
using FastReport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace brateRix.common {
	public static class baseReport {
		/// <summary>One table per top-level array of the print job; "setting" holds action, taskid, template and printer.</summary>
		public static DataSet CreateDataSet(string json) {
			DataSet ds = new DataSet();
			foreach (JProperty p in JObject.Parse(json).Properties()) {
				// Top-level properties that are not arrays are dropped. Each array is read into
				// rows by Json.NET.
				if (p.Value.Type == JTokenType.Array) {
					DataTable table = JsonConvert.DeserializeObject<DataTable>(p.Value.ToString());
					table.TableName = p.Name;
					ds.Tables.Add(table);
				}
			}
			return ds;
		}

		/// <summary>Loads the template, registers the data and does the setting's action.</summary>
		public static void RunReport(DataSet ds, EventHandler finish) {
			// Needs a setting table with at least one row and an action column. Only its first row
			// is read.
			DataTable setting = ds.Tables["setting"];
			Report report = new Report();
			if (setting.Columns.Contains("template"))
				report.Load(setting.Rows[0]["template"].ToString());
			foreach (DataTable table in ds.Tables)
				report.RegisterData(table, table.TableName);
			report.FinishReport += finish;
			// An action outside these four cases does nothing after the data is registered.
			switch (setting.Rows[0]["action"].ToString()) {
				case "preview":
					report.Show();
					break;
				case "design":
					report.Design();
					break;
				case "print":
					report.PrintSettings.ShowDialog = true;
					report.Print();
					break;
				case "silentprint":
					report.PrintSettings.ShowDialog = false;
					if (setting.Columns.Contains("printer"))
						report.PrintSettings.Printer = setting.Rows[0]["printer"].ToString();
					report.Print();
					break;
			}
		}
	}
}
