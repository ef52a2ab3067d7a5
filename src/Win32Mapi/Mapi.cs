using System;
using System.Windows.Forms;

namespace Win32Mapi
{
	#region Structures:
	/// <summary>
	/// Holds one attachment: its position, file path and name.
	/// </summary>
	public class MailAttach
	{
		public int		position;
		public string	path;
		public string	name;
	}

	/// <summary>
	/// A Structure to contain the information about an email envelop:
	/// </summary>
	public class MailEnvelop {
		public string	id;
		public DateTime	date;
		public string	from;
		public string	subject;
		public bool		unread;
		public int		atts;
	}
	#endregion
}
