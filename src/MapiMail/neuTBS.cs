/*
 * Edits one text module in a dialog. The constructor reads every module from the main form's
 * databaseFile into its own Textbausteine copy and, for an index other than -1, fills the three
 * boxes from that row. Saving copies the boxes back into that row, or into a newly appended row
 * when the index is -1, then rewrites the whole file and closes. Cancel closes without writing.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace MapiMail {
	/// <summary>
	/// neuTBS adds a new text module (index -1) or changes the module at the given
	/// list position, and writes all modules to the main form's databaseFile.
	/// </summary>
	public class neuTBS : System.Windows.Forms.Form {
		#region Controls:
		private System.Windows.Forms.Label labelBeschreibung;
		private System.Windows.Forms.Label labelBetreff;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.TextBox textBoxBeschreibung;
		private System.Windows.Forms.TextBox textBoxBetreff;
		private System.Windows.Forms.TextBox textBoxMessage;
		private System.Windows.Forms.Button buttonSpeichern;
		private System.Windows.Forms.Button buttonAbbrechen;
		#endregion
		#region Variables:
		MainForm		mainForm;
		/// <summary>
		/// Row position in the table read by the constructor, or -1 for a new module; the save
		/// handler uses it on that same table.
		/// </summary>
		int				index;
		Textbausteine	textbausteine = new Textbausteine();
		#endregion

		public neuTBS(MainForm mainForm, int index) {
			InitializeComponent();
			this.mainForm = mainForm;
			this.index = index;
			if (System.IO.File.Exists(mainForm.databaseFile))
			{
				textbausteine.ReadXml(mainForm.databaseFile);
			}
			// Any index other than -1 must be a valid row position in the file just read; with no
			// file the table is empty and only -1 works.
			if (index != -1)
			{
				DataRow dr = textbausteine.Tables["bausteine"].Rows[index];
				textBoxBeschreibung.Text = dr["beschreibung"].ToString();
				textBoxBetreff.Text = dr["betreff"].ToString();
				textBoxMessage.Text = dr["message"].ToString();
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this.labelBeschreibung = new System.Windows.Forms.Label();
			this.labelBetreff = new System.Windows.Forms.Label();
			this.labelMessage = new System.Windows.Forms.Label();
			this.textBoxBeschreibung = new System.Windows.Forms.TextBox();
			this.textBoxBetreff = new System.Windows.Forms.TextBox();
			this.textBoxMessage = new System.Windows.Forms.TextBox();
			this.buttonSpeichern = new System.Windows.Forms.Button();
			this.buttonAbbrechen = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelBeschreibung
			// 
			this.labelBeschreibung.Location = new System.Drawing.Point(8, 11);
			this.labelBeschreibung.Size = new System.Drawing.Size(80, 16);
			this.labelBeschreibung.Text = "Beschreibung:";
			// 
			// labelBetreff
			// 
			this.labelBetreff.Location = new System.Drawing.Point(8, 35);
			this.labelBetreff.Size = new System.Drawing.Size(80, 16);
			this.labelBetreff.Text = "Betreff:";
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(8, 59);
			this.labelMessage.Size = new System.Drawing.Size(80, 16);
			this.labelMessage.Text = "Text:";
			// 
			// textBoxBeschreibung
			// 
			this.textBoxBeschreibung.Location = new System.Drawing.Point(88, 8);
			this.textBoxBeschreibung.Size = new System.Drawing.Size(400, 20);
			this.textBoxBeschreibung.TabIndex = 0;
			// 
			// textBoxBetreff
			// 
			this.textBoxBetreff.Location = new System.Drawing.Point(88, 32);
			this.textBoxBetreff.Size = new System.Drawing.Size(400, 20);
			this.textBoxBetreff.TabIndex = 1;
			// 
			// textBoxMessage
			// 
			this.textBoxMessage.Location = new System.Drawing.Point(88, 56);
			this.textBoxMessage.Multiline = true;
			this.textBoxMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxMessage.Size = new System.Drawing.Size(400, 160);
			this.textBoxMessage.TabIndex = 2;
			// 
			// buttonSpeichern
			// 
			this.buttonSpeichern.Location = new System.Drawing.Point(328, 224);
			this.buttonSpeichern.Size = new System.Drawing.Size(75, 23);
			this.buttonSpeichern.TabIndex = 3;
			this.buttonSpeichern.Text = "&speichern";
			this.buttonSpeichern.Click += new System.EventHandler(this.buttonSpeichern_Click);
			// 
			// buttonAbbrechen
			// 
			this.buttonAbbrechen.Location = new System.Drawing.Point(413, 224);
			this.buttonAbbrechen.Size = new System.Drawing.Size(75, 23);
			this.buttonAbbrechen.TabIndex = 4;
			this.buttonAbbrechen.Text = "&Abbrechen";
			this.buttonAbbrechen.Click += new System.EventHandler(this.buttonAbbrechen_Click);
			// 
			// neuTBS
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonAbbrechen;
			this.ClientSize = new System.Drawing.Size(496, 255);
			this.Controls.Add(this.buttonAbbrechen);
			this.Controls.Add(this.buttonSpeichern);
			this.Controls.Add(this.textBoxMessage);
			this.Controls.Add(this.textBoxBetreff);
			this.Controls.Add(this.textBoxBeschreibung);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.labelBetreff);
			this.Controls.Add(this.labelBeschreibung);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "neuTBS";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Textbaustein";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Buttons:
		private void buttonSpeichern_Click(object sender, System.EventArgs e) {
			DataTable dt = textbausteine.Tables["bausteine"];
			// A new row takes its ID from the AutoIncrement column, which continues above the
			// highest ID read: with IDs 0 and 7 in the file, the new row gets 8.
			DataRow dr = (index == -1) ? dt.NewRow() : dt.Rows[index];
			dr["beschreibung"] = textBoxBeschreibung.Text;
			dr["betreff"] = textBoxBetreff.Text;
			dr["message"] = textBoxMessage.Text;
			if (index == -1)
			{
				dt.Rows.Add(dr);
			}
			// WriteXml writes every row, so the file is replaced in full; this dialog passes
			// nothing back to mainForm.
			textbausteine.WriteXml(mainForm.databaseFile);
			Close();
		}

		/// <summary>
		/// Edits exist only in the text boxes, so closing here leaves the file unchanged.
		/// </summary>
		private void buttonAbbrechen_Click(object sender, System.EventArgs e) {
			Close();
		}
		#endregion
	}
}
