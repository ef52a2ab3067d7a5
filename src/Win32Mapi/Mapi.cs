using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Win32Mapi
{
	/// <summary>
	/// Wrapper of Windows' Simple MAPI in MAPI32.DLL: logon, attach, send, logoff.
	/// </summary>
	public class Mapi
	{
		#region Imports:
		[DllImport("MAPI32.DLL", CharSet=CharSet.Ansi)]
		static extern int MAPILogon(IntPtr hwnd, string profile, string password, int flags, int reserved, out IntPtr session);
		[DllImport("MAPI32.DLL", CharSet=CharSet.Ansi)]
		static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);
		[DllImport("MAPI32.DLL")]
		static extern int MAPILogoff(IntPtr session, IntPtr hwnd, int flags, int reserved);

		const int MAPI_LOGON_UI	= 0x00000001;
		const int MAPI_DIALOG	= 0x00000008;
		#endregion

		#region Variables:
		IntPtr		session = IntPtr.Zero;
		int			error = 0;
		ArrayList	attachs = new ArrayList();

		static readonly string[] errors = {
			"OK", "User abort", "General MAPI failure", "MAPI login failure", "Disk full",
			"Insufficient memory", "Access denied", "-reserved-", "Too many sessions", "Too many files were specified",
			"Too many recipients were specified", "A specified attachment was not found", "Attachment open failure", "Attachment write failure", "Unknown recipient",
			"Bad recipient type", "No messages", "Invalid message", "Text too large", "Invalid session",
			"Type not supported", "A recipient was specified ambiguously", "Message in use", "Network failure", "Invalid edit fields",
			"Invalid recipients", "Not supported"
		};
		#endregion

		/// <summary>
		/// Opens a MAPI session; the mail client may ask for its profile.
		/// </summary>
		public bool Logon(IntPtr hwnd)
		{
			error = MAPILogon(hwnd, null, null, MAPI_LOGON_UI, 0, out session);
			return error == 0;
		}

		/// <summary>
		/// Remembers a file to attach to the next mail sent.
		/// </summary>
		public void Attach(string path)
		{
			MailAttach ma = new MailAttach();
			ma.position = -1;
			ma.path = path;
			ma.name = Path.GetFileName(path);
			attachs.Add(ma);
		}

		/// <summary>
		/// Sends a mail with the remembered attachments: opened in the mail client's window,
		/// or at once without it when directSend is true.
		/// </summary>
		public bool Send(string subject, string text, bool directSend)
		{
			MapiMessage msg = new MapiMessage();
			msg.subject = subject;
			msg.noteText = text;
			msg.fileCount = attachs.Count;
			int size = Marshal.SizeOf(typeof(MapiFileDesc));
			msg.files = Marshal.AllocHGlobal(attachs.Count * size);
			for (int i = 0; i < attachs.Count; i++)
			{
				MailAttach ma = (MailAttach)attachs[i];
				MapiFileDesc fd = new MapiFileDesc();
				fd.position = ma.position;
				fd.path = ma.path;
				fd.name = ma.name;
				Marshal.StructureToPtr(fd, (IntPtr)((long)msg.files + i * size), false);
			}
			error = MAPISendMail(session, IntPtr.Zero, msg, MAPI_LOGON_UI | (directSend ? 0 : MAPI_DIALOG), 0);
			for (int i = 0; i < attachs.Count; i++)
				Marshal.DestroyStructure((IntPtr)((long)msg.files + i * size), typeof(MapiFileDesc));
			Marshal.FreeHGlobal(msg.files);
			attachs.Clear();
			return error == 0;
		}

		/// <summary>
		/// Ends the MAPI session.
		/// </summary>
		public void Logoff()
		{
			error = MAPILogoff(session, IntPtr.Zero, 0, 0);
			session = IntPtr.Zero;
		}

		/// <summary>
		/// The last call's result as text followed by " [code]".
		/// </summary>
		public string Error()
		{
			return (error >= 0 && error < errors.Length ? errors[error] : "Unknown error") + " [" + error + "]";
		}
	}

	#region MAPI structures:
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	class MapiMessage
	{
		public int		reserved;
		public string	subject;
		public string	noteText;
		public string	messageType;
		public string	dateReceived;
		public string	conversationID;
		public int		flags;
		public IntPtr	originator;
		public int		recipCount;
		public IntPtr	recips;
		public int		fileCount;
		public IntPtr	files;
	}

	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	class MapiFileDesc
	{
		public int		reserved;
		public int		flags;
		public int		position;
		public string	path;
		public string	name;
		public IntPtr	type;
	}
	#endregion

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
