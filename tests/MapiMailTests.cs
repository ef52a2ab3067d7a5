/*
 * Drives MainForm and neuTBS through their private fields and click handlers, reached by
 * reflection, and checks the list view, the modules file, the options file or the outbox. Start
 * points UserOptions.Current.Datenpfad at a per-test file, can seed it with module A (ID 0) and
 * module B (ID 7), and clears the outbox before building the form. Because members are looked up
 * by name, renaming a private field or handler breaks these tests at run time, not at compile
 * time.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MapiMail;
using Win32Mapi;
using Xunit;

// Runs MainForm and neuTBS as the program joins them, with the MAPI stand-in from stubs/
// on LD_LIBRARY_PATH writing each mail to the file that MAPI_OUTBOX names.
public class MapiMailTests {
	/// <summary>
	/// The static constructor must set these variables before UserOptions is first used, because
	/// UserOptions computes its folder once in a static field; XDG_CONFIG_HOME places that folder
	/// under dir.
	/// </summary>
	static string dir = Path.Combine(Path.GetTempPath(), "MapiMailTests" + Guid.NewGuid());
	static string outbox = Path.Combine(dir, "outbox.txt");
	/// <summary>
	/// xUnit creates a new instance for each test, so each test gets its own data file name.
	/// </summary>
	string daten = Path.Combine(dir, Guid.NewGuid() + ".xml");

	static MapiMailTests() {
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
		Environment.SetEnvironmentVariable("MAPI_OUTBOX", outbox);
	}

	/// <summary>
	/// GetField returns null for an unknown name, which then fails here with a
	/// NullReferenceException.
	/// </summary>
	static T Feld<T>(object o, string name) {
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static void Klick(object o, string name) {
		// Calls the handler directly with a null sender and empty arguments, as a click would.
		o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, new object[] { null, EventArgs.Empty });
	}

	MainForm Start(bool mitDatei, params string[] args) {
		if (mitDatei)
			File.WriteAllText(daten, "<Textbausteine><bausteine><ID>0</ID><beschreibung>A</beschreibung><betreff>Betreff A</betreff><message>Text A</message></bausteine>"
				+ "<bausteine><ID>7</ID><beschreibung>B</beschreibung><betreff>Betreff B</betreff><message>Text B</message></bausteine></Textbausteine>");
		// Current is shared by every test, so each Start has to set the path again before the form
		// is built.
		UserOptions.Current.Datenpfad = daten;
		// After this, the outbox holds only mail sent after this Start.
		File.Delete(outbox);
		MainForm form = new MainForm(args);
		form.Show();
		return form;
	}

	static string[] Liste(MainForm form) {
		ListView lv = Feld<ListView>(form, "listViewTextItem");
		string[] s = new string[lv.Items.Count];
		for (int i = 0; i < s.Length; i++)
			s[i] = lv.Items[i].SubItems[1].Text;
		return s;
	}

	static void Waehle(MainForm form, int index) {
		Feld<ListView>(form, "listViewTextItem").Items[index].Selected = true;
	}

	[Fact]
	public void StartListsTheModulesOfDatenpfad() {
		// With no file, the list is empty rather than an error.
		Assert.Equal(new[] { "A", "B" }, Liste(Start(true)));
		File.Delete(daten);
		Assert.Empty(Liste(Start(false)));
	}

	[Fact]
	public void LoeschenRemovesOnlyTheSelectedModule() {
		MainForm form = Start(true);
		// With nothing selected, deleting must keep both modules.
		Klick(form, "menuItemTBSloeschen_Click");
		Assert.Equal(new[] { "A", "B" }, Liste(form));
		Waehle(form, 0);
		Klick(form, "menuItemTBSloeschen_Click");
		Assert.Equal(new[] { "B" }, Liste(form));
		// A fresh form reads the file, showing that the deletion was written.
		Assert.Equal(new[] { "B" }, Liste(Start(false)));
	}

	[Fact]
	public void ClosingWritesTheOptionsFile() {
		string optionen = Path.Combine(dir, "MapiMail/UserOptions.xml");
		File.Delete(optionen);
		Start(true).Close();
		Assert.Contains(daten, File.ReadAllText(optionen));
	}

	[Fact]
	public void DoubleClickMailsTheSelectedModule() {
		MainForm form = Start(true);
		Waehle(form, 1);
		Klick(form, "listViewTextItem_DoubleClick");
		Assert.Equal("Subject: Betreff B\n\nText B\n", File.ReadAllText(outbox));
	}

	[Fact]
	public void LeereMailAttachesTheOnlyArgument() {
		// With exactly one argument, the file is attached and listed by its full path and its file
		// name; with two arguments, nothing is attached.
		Klick(Start(true, daten), "menuItemLeere_Click");
		Assert.Equal("Subject: \nAttachment: " + daten + " (" + Path.GetFileName(daten) + ")\n\n\n", File.ReadAllText(outbox));
		Klick(Start(true, daten, daten), "menuItemLeere_Click");
		Assert.Equal("Subject: \n\n\n", File.ReadAllText(outbox));
	}

	[Fact]
	public void SendReportsMissingAttachmentAndUserAbort() {
		Mapi ma = new Mapi();
		Assert.True(ma.Logon(IntPtr.Zero));
		ma.Attach(Path.Combine(dir, "fehlt.txt"));
		// A missing attachment makes Send return false, with the code [11] at the end of the error
		// text.
		Assert.False(ma.Send("s", "t", false));
		Assert.EndsWith("[11]", ma.Error());
		Environment.SetEnvironmentVariable("MAPI_USER_ABORT", "1");
		try {
			Assert.False(ma.Send("s", "t", false));
			Assert.Equal("User abort [1]", ma.Error());
		} finally {
			// Cleared in finally so that later sends are not aborted, even when an assert fails.
			Environment.SetEnvironmentVariable("MAPI_USER_ABORT", null);
		}
	}

	[Fact]
	public void AnlegenSavesANewModuleWithANewID() {
		foreach (bool mitDatei in new[] { true, false })
		{
			// Deleting the file first makes the false pass start with no file, since the true pass
			// wrote one.
			File.Delete(daten);
			neuTBS dlg = new neuTBS(Start(mitDatei), -1);
			Feld<TextBox>(dlg, "textBoxBeschreibung").Text = "C";
			Klick(dlg, "buttonSpeichern_Click");
			MainForm form = Start(false);
			Assert.Equal(mitDatei ? new[] { "A", "B", "C" } : new[] { "C" }, Liste(form));
			Textbausteine tbs = Feld<Textbausteine>(form, "textbausteine");
			// A new module gets 8, one above the seeded ID 7, or 0 in an empty table.
			Assert.Equal(mitDatei ? "8" : "0", tbs.Tables["bausteine"].Rows[mitDatei ? 2 : 0]["ID"].ToString());
		}
	}

	[Fact]
	public void AendernChangesTheSelectedModule() {
		// Index 1 loads module B into the boxes.
		neuTBS dlg = new neuTBS(Start(true), 1);
		TextBox betreff = Feld<TextBox>(dlg, "textBoxBetreff");
		Assert.Equal("Betreff B", betreff.Text);
		betreff.Text = "neu";
		Klick(dlg, "buttonSpeichern_Click");
		MainForm form = Start(false);
		Waehle(form, 1);
		Klick(form, "listViewTextItem_DoubleClick");
		Assert.Equal("Subject: neu\n\nText B\n", File.ReadAllText(outbox));
	}

	[Fact]
	public void AbbrechenWritesNothing() {
		MainForm form = Start(true);
		string vorher = File.ReadAllText(daten);
		neuTBS dlg = new neuTBS(form, 1);
		Feld<TextBox>(dlg, "textBoxBetreff").Text = "neu";
		Klick(dlg, "buttonAbbrechen_Click");
		// Cancel must leave the file exactly as it was.
		Assert.Equal(vorher, File.ReadAllText(daten));
	}
}
