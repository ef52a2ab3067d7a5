using System;
using System.Data;

namespace MapiMail {
	/// <summary>
	/// DataSet of the text modules: table bausteine with the columns ID,
	/// beschreibung (shown in the list), betreff and message.
	/// </summary>
	public class Textbausteine : DataSet {
		public Textbausteine() : base("Textbausteine") {
			DataTable dt = Tables.Add("bausteine");
			dt.Columns.Add("ID", typeof(int)).AutoIncrement = true;
			dt.Columns.Add("beschreibung");
			dt.Columns.Add("betreff");
			dt.Columns.Add("message");
		}
	}
}
