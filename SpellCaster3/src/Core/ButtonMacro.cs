/*
 * Holds one macro's editable fields and raises PropertyChanging and PropertyChanged around each
 * real change through Set. Execute sends the macro's two commands to the game client. The macro
 * writes itself in two ways. As XML, it writes elements in a fixed order that ReadXml must read
 * back in the same order. Through ISerializable, it prefixes each name with a counter kept for
 * each SerializationInfo, so several buttons can share one info without clashing; writes and reads
 * must visit the buttons in the same order for the prefixes to match.
 */
namespace SpellCaster3.Core {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Runtime.Serialization;
	using System.Xml;
	using System.Xml.Serialization;

	using Drawing = System.Drawing;

	/// <summary>
	/// One icon's macro: what its icon shows and the commands it sends to the game client.
	/// Equality is by reference, since HomeForm.Icons is keyed by it.
	/// </summary>
	[Serializable]
	public class ButtonMacro : INotifyPropertyChanging, INotifyPropertyChanged, IXmlSerializable, ISerializable {
		/// <summary>
		/// Profile hands every button the same SerializationInfo, so each button takes the next
		/// number of that info for its names, in the same order on write and on read.
		/// </summary>
		private static readonly ConditionalWeakTable<SerializationInfo, StrongBox<Int32>> _InfoCounters =
			new ConditionalWeakTable<SerializationInfo, StrongBox<Int32>>();

		/// <summary>
		/// Text fields start empty rather than null, so a new macro writes empty elements and the
		/// editor shows blank boxes.
		/// </summary>
		private String _Name = String.Empty;
		private String _Alias = String.Empty;
		private String _Command1 = String.Empty;
		private String _Command2 = String.Empty;
		private String _KeyName = String.Empty;
		private String _Description = String.Empty;
		private Drawing::Point _Position;
		private Int32 _GumpIndex;
		/// <summary>
		/// Starts at 1, the no-hue value, which is also the lowest value HuePicker accepts.
		/// </summary>
		private Int32 _HueIndex = 1;

		/// <summary>
		/// Handlers are left out of binary serialization, so a deserialized macro starts with no
		/// subscribers.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangingEventHandler PropertyChanging;

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public ButtonMacro() {
		}

		public String Name { get { return _Name; } set { this.Set(ref _Name, value); } }

		public String Alias { get { return _Alias; } set { this.Set(ref _Alias, value); } }

		public String Command1 { get { return _Command1; } set { this.Set(ref _Command1, value); } }

		public String Command2 { get { return _Command2; } set { this.Set(ref _Command2, value); } }

		public String KeyName { get { return _KeyName; } set { this.Set(ref _KeyName, value); } }

		public String Description { get { return _Description; } set { this.Set(ref _Description, value); } }

		public Drawing::Point Position { get { return _Position; } set { this.Set(ref _Position, value); } }

		public Int32 GumpIndex { get { return _GumpIndex; } set { this.Set(ref _GumpIndex, value); } }

		/// <summary>
		/// 1 means no hue.
		/// </summary>
		public Int32 HueIndex { get { return _HueIndex; } set { this.Set(ref _HueIndex, value); } }

		/// <summary>
		/// Sends Command1, then Command2, to the game client; a blank command is skipped.
		/// </summary>
		public void Execute() {
			if (!String.IsNullOrWhiteSpace(this.Command1)) {
				Ultima.Client.SendText(this.Command1);
			}
			if (!String.IsNullOrWhiteSpace(this.Command2)) {
				Ultima.Client.SendText(this.Command2);
			}
		}

		/// <summary>
		/// An equal value returns early, so no events fire. Otherwise PropertyChanging is raised
		/// while the old value is still in place, and PropertyChanged after the write.
		/// CallerMemberName fills propertyName with the calling property's name, for example Name.
		/// </summary>
		private void Set<T>(ref T field, T value, [CallerMemberName] String propertyName = null) {
			if (EqualityComparer<T>.Default.Equals(field, value)) {
				return;
			}

			// Copying the delegate to a local keeps the null test and the call on the same
			// delegate.
			var propertyChanging = this.PropertyChanging;
			if (propertyChanging != null) {
				propertyChanging(this, new PropertyChangingEventArgs(propertyName));
			}

			field = value;

			var propertyChanged = this.PropertyChanged;
			if (propertyChanged != null) {
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema() {
			// IXmlSerializable implementations return null here.
			return null;
		}

		/// <summary>
		/// Reads the content of the ButtonMacro element; Profile reads the element itself.
		/// </summary>
		public void ReadXml(XmlReader reader) {
			// Each call reads one element with that name and steps past it, so these reads must
			// keep WriteXml's order; a missing or reordered element makes the call throw.
			this.Name = reader.ReadElementContentAsString("Name", String.Empty);
			this.Alias = reader.ReadElementContentAsString("Alias", String.Empty);
			this.Command1 = reader.ReadElementContentAsString("Command1", String.Empty);
			this.Command2 = reader.ReadElementContentAsString("Command2", String.Empty);
			this.KeyName = reader.ReadElementContentAsString("KeyName", String.Empty);
			this.Description = reader.ReadElementContentAsString("Description", String.Empty);

			// Position carries its values as attributes, so the reader is moved onto the element
			// to read X and Y before ReadStartElement consumes it. WriteXml gives the element no
			// content, so there is no end tag to read.
			reader.MoveToContent();
			this.Position = new Drawing::Point(XmlConvert.ToInt32(reader.GetAttribute("X")), XmlConvert.ToInt32(reader.GetAttribute("Y")));
			reader.ReadStartElement("Position");

			this.GumpIndex = reader.ReadElementContentAsInt("GumpIndex", String.Empty);
			this.HueIndex = reader.ReadElementContentAsInt("HueIndex", String.Empty);
		}

		/// <summary>
		/// Writes the content of the ButtonMacro element; Profile writes the element itself.
		/// </summary>
		public void WriteXml(XmlWriter writer) {
			writer.WriteElementString("Name", this.Name);
			writer.WriteElementString("Alias", this.Alias);
			writer.WriteElementString("Command1", this.Command1);
			writer.WriteElementString("Command2", this.Command2);
			writer.WriteElementString("KeyName", this.KeyName);
			writer.WriteElementString("Description", this.Description);

			// A point at 10, 20 is written as <Position X="10" Y="20" />.
			writer.WriteStartElement("Position");
			writer.WriteAttributeString("X", XmlConvert.ToString(this.Position.X));
			writer.WriteAttributeString("Y", XmlConvert.ToString(this.Position.Y));
			writer.WriteEndElement();

			writer.WriteElementString("GumpIndex", XmlConvert.ToString(this.GumpIndex));
			writer.WriteElementString("HueIndex", XmlConvert.ToString(this.HueIndex));
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// GetOrCreateValue gives a new counter at 0 for an info not seen before, and the
		/// post-increment returns the old value. The first button using an info gets ButtonMacro0.,
		/// the second ButtonMacro1., and so on. The table holds the info weakly, so the counter
		/// goes when the info does.
		/// </summary>
		private static String NextPrefix(SerializationInfo info) {
			var counter = _InfoCounters.GetOrCreateValue(info);
			return "ButtonMacro" + (counter.Value++) + ".";
		}

		/// <summary>
		/// Fields are set directly, not through the properties, so no change events are raised
		/// while deserializing.
		/// </summary>
		public ButtonMacro(SerializationInfo info, StreamingContext context) {
			String prefix = NextPrefix(info);

			_Name = info.GetString(prefix + "Name");
			_Alias = info.GetString(prefix + "Alias");
			_Command1 = info.GetString(prefix + "Command1");
			_Command2 = info.GetString(prefix + "Command2");
			_KeyName = info.GetString(prefix + "KeyName");
			_Description = info.GetString(prefix + "Description");
			_Position = (Drawing::Point)info.GetValue(prefix + "Position", typeof(Drawing::Point));
			_GumpIndex = info.GetInt32(prefix + "GumpIndex");
			_HueIndex = info.GetInt32(prefix + "HueIndex");
		}

		/// <summary>
		/// Each value name carries the prefix; the second button written to an info stores
		/// ButtonMacro1.HueIndex, for example.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			String prefix = NextPrefix(info);

			info.AddValue(prefix + "Name", this.Name);
			info.AddValue(prefix + "Alias", this.Alias);
			info.AddValue(prefix + "Command1", this.Command1);
			info.AddValue(prefix + "Command2", this.Command2);
			info.AddValue(prefix + "KeyName", this.KeyName);
			info.AddValue(prefix + "Description", this.Description);
			info.AddValue(prefix + "Position", this.Position);
			info.AddValue(prefix + "GumpIndex", this.GumpIndex);
			info.AddValue(prefix + "HueIndex", this.HueIndex);
		}

		#endregion
	}
}
