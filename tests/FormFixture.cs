/*
 * Gives the tests a single PrintForm running its message loop on its own STA thread, shared by
 * every class in the "form" collection. The constructor waits up to a minute for Load. The helpers
 * marshal each call onto that thread through Invoke, reading private fields and calling private
 * handlers by reflection.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace brateRix.Tests {
	/// <summary>Runs the program's PrintForm on its own UI thread, as Program.Main does.</summary>
	public class FormFixture : IDisposable {
		public PrintForm Form;

		public FormFixture() {
			ManualResetEvent loaded = new ManualResetEvent(false);
			Thread ui = new Thread(() => {
				Form = new PrintForm();
				// Subscribed before Application.Run so the constructor cannot miss the Load event.
				Form.Load += (s, e) => loaded.Set();
				Application.Run(Form);
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			Assert.True(loaded.WaitOne(60000));
		}

		public T On<T>(Func<T> f) => (T)Form.Invoke(f);

		public T Field<T>(string name) => On(() => (T)typeof(PrintForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form));

		/// <summary>
		/// Handlers are called directly, with the form as sender and empty args. They run even
		/// while the form is hidden.
		/// </summary>
		public void Click(string handler) => On(() => typeof(PrintForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { Form, EventArgs.Empty }));

		public string Log => On(() => Field<RichTextBox>("rTB_msg").Text);

		/// <summary>
		/// Polls every 100 ms on the calling thread and fails the test once the time is up.
		/// </summary>
		public static void Until(Func<bool> done, int seconds = 30) {
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done()) {
				Assert.True(DateTime.Now < end, "timed out");
				Thread.Sleep(100);
			}
		}

		public void Dispose() {
			Click("tsm_exit_Click");
		}
	}

	[CollectionDefinition("form")]
	public class FormCollection : ICollectionFixture<FormFixture> {
	}
}
