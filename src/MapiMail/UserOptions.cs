using System;
using System.IO;
using System.Xml.Serialization;

namespace MapiMail {
	/// <summary>
	/// The user's options, kept as UserOptions.xml in the folder MapiMail
	/// of the user's application data.
	/// </summary>
	public class UserOptions {
		static string ordner = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MapiMail");
		static string datei = Path.Combine(ordner, "UserOptions.xml");
		static UserOptions current;

		/// <summary>
		/// Path of the text modules' XML file.
		/// </summary>
		public string Datenpfad = Path.Combine(ordner, "Textbausteine.xml");

		/// <summary>
		/// The options, loaded once from the options file, or the defaults where there is none.
		/// </summary>
		public static UserOptions Current {
			get {
				if (current == null)
				{
					Directory.CreateDirectory(ordner);
					current = new UserOptions();
					if (File.Exists(datei))
					{
						using (StreamReader sr = new StreamReader(datei))
							current = (UserOptions)new XmlSerializer(typeof(UserOptions)).Deserialize(sr);
					}
				}
				return current;
			}
		}

		public void Save() {
			using (StreamWriter sw = new StreamWriter(datei))
				new XmlSerializer(typeof(UserOptions)).Serialize(sw, this);
		}
	}
}
