/*
 * Lists the text modules stored in an XML file and turns a chosen one into a new mail, opened in
 * the default mail client through Simple MAPI. The constructor loads the file named by the user
 * options into the data set, and refreshTBS copies its rows into the list, so a list position
 * matches a row position. Double-clicking a row copies its subject and text into fields that
 * sendMail passes to the Mapi wrapper, together with the optional attachment from the command
 * line. After a text module is added, changed or deleted, the list is rebuilt, and closing the
 * form saves the user options.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Win32Mapi;

namespace MapiMail {
	/// <summary>
	/// MainForm lists the stored text modules. Double-clicking one
	/// opens a new mail with its subject and text in the default
	/// mail client; the menu offers an empty mail and lets the user
	/// add, change or delete text modules.
	/// </summary>
	public class MainForm :  System.Windows.Forms.Form {
		#region Controls:
		System.Windows.Forms.ListView listViewTextItem;
		private System.Windows.Forms.ColumnHeader columnHeaderID;
		private System.Windows.Forms.ColumnHeader columnHeaderBeschreibung;
		#endregion
		#region Variables:
		/// <summary>
		/// One Mapi instance serves every send, and its Send clears the remembered attachments
		/// after each call.
		/// </summary>
		Win32Mapi.Mapi		ma = new Win32Mapi.Mapi();
		string			message;
		#endregion 

		#region test Argument:
		string			subject;
		#endregion
		
		#region Wichtig:

		private System.ComponentModel.Container components = null;
		#endregion
		string			attach;
		public string databaseFile;
		#region UserOptions:

		#region Textbausteine
		private Textbausteine textbausteine;
		#endregion
		/// <summary>
		/// Creates the form and loads the stored text modules.
		/// <param name="args">Array of CommandLine Arguments</param>
		/// </summary>
		public MainForm(string[] args) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// All three start as empty strings, so sendMail can test attach.Length and can send an
			// empty mail when no text module was chosen.
			attach = subject = message = "";

			// An argument is taken as the file to attach only when there is exactly one; with none
			// or several, no file is attached.
			if( args.Length == 1)
			{
				attach = args[0];
			}
			databaseFile = UserOptions.Current.Datenpfad;
			if (System.IO.File.Exists(databaseFile))
			{
				textbausteine.Clear();
				textbausteine.ReadXml(databaseFile);
				refreshTBS();
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code MainForm
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.listViewTextItem = new System.Windows.Forms.ListView();
			this.columnHeaderID = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderBeschreibung = new System.Windows.Forms.ColumnHeader();
			this.textbausteine = new Textbausteine();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemLeere = new System.Windows.Forms.MenuItem();
			this.menuItemTBS = new System.Windows.Forms.MenuItem();
			this.menuItemTBSanlegen = new System.Windows.Forms.MenuItem();
			this.menuItemTBSaendern = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemTBSloeschen = new System.Windows.Forms.MenuItem();
			this.menuItemInfo = new System.Windows.Forms.MenuItem();
			this.labelInformation = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.textbausteine)).BeginInit();
			this.SuspendLayout();
			// 
			// listViewTextItem
			// 
			this.listViewTextItem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.listViewTextItem.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.columnHeaderID,
																								this.columnHeaderBeschreibung});
			this.listViewTextItem.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.listViewTextItem.FullRowSelect = true;
			this.listViewTextItem.GridLines = true;
			this.listViewTextItem.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewTextItem.HideSelection = false;
			this.listViewTextItem.Location = new System.Drawing.Point(0, 0);
			this.listViewTextItem.MultiSelect = false;
			this.listViewTextItem.Name = "listViewTextItem";
			this.listViewTextItem.Size = new System.Drawing.Size(500, 228);
			this.listViewTextItem.TabIndex = 10;
			this.listViewTextItem.View = System.Windows.Forms.View.Details;
			this.listViewTextItem.DoubleClick += new System.EventHandler(this.listViewTextItem_DoubleClick);
			// 
			// columnHeaderID
			// 
			this.columnHeaderID.Text = "ID";
			this.columnHeaderID.Width = 0;
			// 
			// columnHeaderBeschreibung
			// 
			this.columnHeaderBeschreibung.Text = "Welcher Textbaustein? (Doppelklick zum Anwenden)";
			this.columnHeaderBeschreibung.Width = 480;
			// 
			// textbausteine
			// 
			this.textbausteine.DataSetName = "Textbausteine";
			this.textbausteine.Locale = new System.Globalization.CultureInfo("de-DE");
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItemLeere,
																					 this.menuItemTBS,
																					 this.menuItemInfo});
			// 
			// menuItemLeere
			// 
			this.menuItemLeere.DefaultItem = true;
			this.menuItemLeere.Index = 0;
			this.menuItemLeere.Text = "l&eere Mail";
			this.menuItemLeere.Click += new System.EventHandler(this.menuItemLeere_Click);
			// 
			// menuItemTBS
			// 
			this.menuItemTBS.Index = 1;
			this.menuItemTBS.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemTBSanlegen,
																						this.menuItemTBSaendern,
																						this.menuItem1,
																						this.menuItemTBSloeschen});
			this.menuItemTBS.Text = "Te&xtbaustein";
			// 
			// menuItemTBSanlegen
			// 
			this.menuItemTBSanlegen.Index = 0;
			this.menuItemTBSanlegen.Text = "&anlegen";
			this.menuItemTBSanlegen.Click += new System.EventHandler(this.menuItemTBSanlegen_Click);
			// 
			// menuItemTBSaendern
			// 
			this.menuItemTBSaendern.Index = 1;
			this.menuItemTBSaendern.Text = "ä&ndern";
			this.menuItemTBSaendern.Click += new System.EventHandler(this.menuItemTBSaendern_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// menuItemTBSloeschen
			// 
			this.menuItemTBSloeschen.Index = 3;
			this.menuItemTBSloeschen.Text = "&löschen";
			this.menuItemTBSloeschen.Click += new System.EventHandler(this.menuItemTBSloeschen_Click);
			// 
			// menuItemInfo
			// 
			this.menuItemInfo.Index = 2;
			this.menuItemInfo.Text = "&Info";
			this.menuItemInfo.Click += new System.EventHandler(this.menuItemInfo_Click_1);
			// 
			// labelInformation
			// 
			this.labelInformation.Location = new System.Drawing.Point(0, 228);
			this.labelInformation.Name = "labelInformation";
			this.labelInformation.Size = new System.Drawing.Size(496, 16);
			this.labelInformation.TabIndex = 11;
			this.labelInformation.Text = "zum Anwenden, Textbaustein doppelklicken.";
			this.labelInformation.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(494, 243);
			this.Controls.Add(this.labelInformation);
			this.Controls.Add(this.listViewTextItem);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Menu = this.mainMenu;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MapiMail";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			((System.ComponentModel.ISupportInitialize)(this.textbausteine)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(String[] args) {
			Application.Run(new MainForm(args));
		}
#endregion
#region Buttons:
private void buttonAbbruch_Click(object sender, System.EventArgs e) {
	Close();
}

private void buttonLeer_Click(object sender, System.EventArgs e) {
	sendMail();
	Close();
}
		
#endregion
#region Methods:		
		private void sendMail() {
			// Logon:
			if (!ma.Logon(IntPtr.Zero)) {
				MessageBox.Show("MAPILogon failed! : " + ma.Error(), "Error:");
				return;
			}

			// Attach files:
			if (attach.Length>0)
	{
				ma.Attach(attach);
			}

			// Send:
			if (!ma.Send(subject, message, false)) {
				// Error() renders code 1 as "User abort [1]", so cancelling in the mail client's
				// window shows no message box.
				if ( !ma.Error().Equals("User abort [1]") ) {
					MessageBox.Show("MAPISendMail failed! : " + ma.Error(), "Error:");
				}
				return;
			}

			// Logoff:
			ma.Logoff();
		}
#endregion
#region MenuItems:
private System.Windows.Forms.MenuItem menuItemLeere;
private System.Windows.Forms.MenuItem menuItemTBS;
private System.Windows.Forms.MenuItem menuItemTBSanlegen;
private System.Windows.Forms.MenuItem menuItemTBSaendern;
private System.Windows.Forms.MenuItem menuItemTBSloeschen;
private System.Windows.Forms.MenuItem menuItemInfo;
#endregion

#region MenuItemsMethoden:
private void menuItemLeere_Click(object sender, System.EventArgs e)
{
	sendMail();
	Close();
}

private void menuItemTBSanlegen_Click(object sender, System.EventArgs e)
{
	// Here the second argument is -1, while menuItemTBSaendern passes the selected list index;
	// once the modal dialog closes, the list is reloaded from the file.
	neuTBS dlg = new neuTBS(this, -1);
	dlg.ShowDialog();
	if (System.IO.File.Exists(databaseFile))
	{
		textbausteine.Clear();
		textbausteine.ReadXml(databaseFile);
		refreshTBS();
	}
}
#endregion
#region refreshTBS:
public void refreshTBS()
{
	// Rows in the Deleted state are skipped, so a list index counts only the rows still present.
	System.Data.DataTable dt = textbausteine.Tables["bausteine"];
	listViewTextItem.Items.Clear();
	for (int i=0; i<dt.Rows.Count;i++)
	{
		System.Data.DataRow dr = dt.Rows[i];
		if (dr.RowState != System.Data.DataRowState.Deleted)
		{
			// The ID goes into the first column, whose width is 0, so only the description is
			// visible.
			System.Windows.Forms.ListViewItem lvi = new ListViewItem(dr["ID"].ToString());
			lvi.SubItems.Add(dr["beschreibung"].ToString());
			listViewTextItem.Items.Add(lvi);
		}
}
}
#endregion
private System.Windows.Forms.MainMenu mainMenu;
private System.Windows.Forms.MenuItem menuItem1;

#region Nebenbei:
private System.Windows.Forms.Label labelInformation;
#endregion

#region Events:
private void listViewTextItem_DoubleClick(object sender, System.EventArgs e)
{
	try
	{
		System.Windows.Forms.ListView.SelectedIndexCollection si = listViewTextItem.SelectedIndices;
		// The selected list index is used directly as a row index of the bausteine table; with
		// nothing selected, si[0] throws and the catch shows its message.
		System.Data.DataRow dr = textbausteine.Tables["bausteine"].Rows[si[0]];
		subject = dr["betreff"].ToString();
		message = dr["message"].ToString();
	}
	catch (Exception ex)
{
		MessageBox.Show(ex.Message);
	}
	// The form is TopMost, so it is hidden before the mail client's window opens; if the catch
	// ran, subject and message keep their earlier values.
	Hide();
	sendMail();
	Close();
}
#endregion
#region MenuItemsMethoden:
private void menuItemTBSaendern_Click(object sender, System.EventArgs e)
{
if (listViewTextItem.SelectedIndices.Count > 0)
{
	System.Windows.Forms.ListView.SelectedIndexCollection si = listViewTextItem.SelectedIndices;
	int index = si[0];
	neuTBS dlg = new neuTBS(this, index);
	dlg.ShowDialog();
	if (System.IO.File.Exists(databaseFile))
	{
		textbausteine.Clear();
		textbausteine.ReadXml(databaseFile);
		refreshTBS();
	}
}
}

private void menuItemTBSloeschen_Click(object sender, System.EventArgs e)
{
if (listViewTextItem.SelectedIndices.Count > 0)
{
  System.Windows.Forms.ListView.SelectedIndexCollection si = listViewTextItem.SelectedIndices;
  int index = si[0];

  // The currency manager over the bausteine table removes the row at the list index, and the data
  // set is written back to the file before the list is rebuilt.
  this.BindingContext[textbausteine,"bausteine"].RemoveAt(index);
  textbausteine.WriteXml(databaseFile);
  refreshTBS();
}
}

private void menuItemInfo_Click_1(object sender, System.EventArgs e)
{
 System.Windows.Forms.MessageBox.Show("The risk by using this FREEWARE is by yourself.\n\nWith the starting of the software you accept the agreement\nthat the author is not responsible for any possible spiritual,\nemotional, physical, financial or any other damages by anyone.\nThe software is as it is and shouldn't be changed.\n\n© 2005 by www.MiraVex.de","Info:");
}
#endregion

#region Ereignis MainForm_Closing:
private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
{
	// Persists the user options, which hold the path of the text module file.
	UserOptions.Current.Save();
}
#endregion
}
#endregion
}
