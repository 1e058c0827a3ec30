namespace SpellCaster3.Core {
	using System;
	using System.Linq;
	using System.Xml;
	using System.Xml.Serialization;

	using System.Runtime.Serialization;

	using Drawing = System.Drawing;

	using IO = System.IO;

	using SpellCaster3.Properties;

	using Expand;
	using Expand.ComponentModel;

	[Serializable]
	public class Profile : IXmlSerializable, ISerializable {
		/// <summary>
		/// The actual version of the '*.cha.sw.xml' file specification.
		/// </summary>
		public static readonly Version Version = new Version(1,0,2,3);

		internal static Version FoundVersion {
			get;
			private set;
		}

		/// <summary>
		/// The collection of buttons macros
		/// </summary>
		private TrackableList<ButtonMacro> _ButtonsMacro = new TrackableList<ButtonMacro>();

		public Profile() {
		}

		/// <summary>
		/// Gets or sets the collection of buttons macros.
		/// </summary>
		/// <value>The buttons macro.</value>
		/// <exception cref="ArgumentNullException">value</exception>
		public TrackableList<ButtonMacro> ButtonsMacro { 
			get { return _ButtonsMacro; } 
			set { 
				if (value == null) {
					throw new ArgumentNullException("value", "ButtonMacro collection must not be null");
				}
				_ButtonsMacro = value; 
			} 
		}

		#region IXmlSerializable Members

		/// <summary>
		/// Just returns null
		/// </summary>
		/// <returns></returns>
		public System.Xml.Schema.XmlSchema GetSchema() {
			return null;
		}

		/// <summary>
		/// Reads Xml.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void ReadXml(XmlReader reader) {
			// Cleared first so reading into an existing profile replaces its buttons instead of
			// appending to them.
			this.ButtonsMacro.Clear();

			ButtonMacro buttonMacro;

			// The Version attribute must be read while the reader is still on the start tag,
			// because ReadStartElement moves past the attributes. A missing attribute makes
			// Version.Parse throw.
			// This is static, so it holds the version of the last profile read by any instance.
			FoundVersion = Version.Parse(reader.GetAttribute("Version"));

			// Detect an empty file and exit the deserializing method.
			if (reader.IsEmptyElement) {
				return;
			}

			reader.ReadStartElement(this.GetType().Name);

			// Element names come from the ButtonMacro type name, so renaming that class changes
			// the file format. The loop stops at the first node with another name.
			while (reader.NodeType == XmlNodeType.Element && reader.LocalName == this.ButtonsMacro.GetType().GetGenericArguments()[0].Name) {
				reader.ReadStartElement(this.ButtonsMacro.GetType().GetGenericArguments()[0].Name);

				buttonMacro = new ButtonMacro();

				buttonMacro.ReadXml(reader);

				reader.ReadEndElement();

				this.ButtonsMacro.Add(buttonMacro);
			}

			reader.ReadEndElement();
		}

		/// <summary>
		/// Writes the xml.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void WriteXml(XmlWriter writer) {
			// Always writes the current Version, not FoundVersion, so saving an older file stamps
			// it with the current version.
			writer.WriteAttributeString("Version", Version.ToString());

			foreach (ButtonMacro buttonMacro in this.ButtonsMacro) {
				writer.WriteStartElement(buttonMacro.GetType().Name);

				buttonMacro.WriteXml(writer);

				writer.WriteEndElement();
			}
		}

		#endregion

		#region ISerializable Members

		public Profile(SerializationInfo info, StreamingContext context)
			: this() {
			FoundVersion = info.GetValue("Version", typeof(Version)) as Version;

			// The count is written before the items, and each ButtonMacro reads its own values
			// from the same info. Read and write order must match GetObjectData.
			int count = info.GetInt32("ButtonsMacro.Count");

			for (int i = 0; i < count; i++) {
				_ButtonsMacro.Add(new ButtonMacro(info, context));
			}
		}

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue("Version", Version);
			
			info.AddValue("ButtonsMacro.Count", this.ButtonsMacro.Count);

			foreach (ButtonMacro buttonMacro in this.ButtonsMacro) {
				buttonMacro.GetObjectData(info, context);
			}
		}

		#endregion
	}
}
