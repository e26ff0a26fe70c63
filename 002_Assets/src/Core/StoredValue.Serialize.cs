namespace Core
{
	/// <summary>
	/// The save/load half of StoredValue: its key and value.
	/// </summary>
	internal partial class StoredValue
	{
		protected void Serialize(TinyXmlReader reader)
		{
			reader.ReadString("SvK", out this.key);
			reader.ReadString("SvV", out this.value);
		}

		protected void Serialize(TinyXmlWriter writer)
		{
			writer.WriteValue("SvK", this.key);
			writer.WriteValue("SvV", this.value);
		}
	}
}
