/*
 * Builds an XML-like text in memory, one element per line, for saving. The typed WriteValue
 * overloads mirror TinyXmlReader's typed readers, and composite values nest one child element per
 * component. Flush optionally compresses the text and then applies TextCodec. Outside BufferMode
 * it writes the result to the file opened at construction; in BufferMode the caller takes it from
 * Buffer.
 */
using System;
using System.Text;
using System.IO;

using UnityEngine;

using Core;

public class TinyXmlWriter
{
	private TextWriter outFS;
	
	private string toWrite = string.Empty;
	
	/// <summary>
	/// Outside BufferMode the file is opened here, before anything is written.
	/// </summary>
	public TinyXmlWriter (string filename, bool BufferMode)
	{
		if(!BufferMode)
			outFS = new StreamWriter(filename);

		this.toWrite = string.Empty;
	}

	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>
	/// The string.
	/// </returns>
	internal string Buffer
	{
		get
		{
			// Before Flush this holds the plain text; after Flush it holds the encoded form.
			return this.toWrite;
		}
	}
	
	internal void OpenTag(string element)
	{
		this.toWrite += "<" + element + ">\n";
	}
	
	internal void CloseTag(string element)
	{
		this.toWrite += "</" + element + ">\n";
	}
	
	internal void WriteValue(string element, float value)
	{
		this.toWrite += "<" + element + ">" + value + "</" + element + ">\n";
	}
	
	internal void WriteValue(string element, long value)
	{
		this.toWrite += "<" + element + ">" + value + "</" + element + ">\n";
	}
	
	internal void WriteValue(string element, int value)
	{
		this.toWrite += "<" + element + ">" + value + "</" + element + ">\n";
	}
	
	internal void WriteValue(string element, string value)
	{
		this.toWrite +="<" + element + ">" + value + "</" + element + ">\n";
	}
	
	internal void WriteValue(string element, bool value)
	{
		// Bools are written as 1 or 0, the form ReadBool expects.
		this.toWrite += "<" + element + ">" + ((!value) ? 0 : 1) + "</" + element + ">\n";
	}
	
	internal void WriteValue(string element, Vector3 vector3)
	{
		// No newline follows the opening tag, because each child line adds its own.
		this.toWrite += "<" + element + ">";
		this.WriteValue("v3x", vector3.x);
		this.WriteValue("v3y", vector3.y);
		this.WriteValue("v3z", vector3.z);
		this.toWrite += "</" + element + ">\n";
	}

	internal void WriteValue(string element, Vector4 vector4)
	{
		this.toWrite += "<" + element + ">";
		this.WriteValue("v4x", vector4.x);
		this.WriteValue("v4y", vector4.y);
		this.WriteValue("v4z", vector4.z);
		this.WriteValue("v4w", vector4.w);
		this.toWrite += "</" + element + ">\n";
	}

	internal void WriteValue(string element, Color color)
	{
		this.toWrite += "<" + element + ">";
		this.WriteValue("cr", color.r);
		this.WriteValue("cg", color.g);
		this.WriteValue("cb", color.b);
		this.WriteValue("ca", color.a);
		this.toWrite += "</" + element + ">\n";
	}
	
	internal void WriteValue(string element, Quaternion quaternion)
	{
		this.toWrite += "<" + element + ">";
		this.WriteValue("qx", quaternion.x);
		this.WriteValue("qy", quaternion.y);
		this.WriteValue("qz", quaternion.z);
		this.WriteValue("qw", quaternion.w);
		this.toWrite += "</" + element + ">\n";
	}
	
	internal void WriteValue(string element, DateTime value)
	{
		this.toWrite += "<" + element + ">" + value.ToBinary() + "</" + element + ">\n";
	}
	
	internal void Flush(bool a_bShouldCompress)
	{
		if(a_bShouldCompress)
		{
			// Compressed text is marked with "[CPR]" so the reader knows to Base64-decode and
			// decompress it.
			this.toWrite = "[CPR]" + System.Convert.ToBase64String(Compression.Compress(System.Text.Encoding.UTF8.GetBytes(this.toWrite)));
		}
		
		// Flush replaces the buffer with its encoded form, so a second call would encode it twice.
		this.toWrite = TextCodec.Encode(this.toWrite);
		
		if(this.outFS != null)
		{
			this.outFS.Write(this.toWrite);
			// The stream is closed here, so a writer can flush to its file only once.
			this.outFS.Close();
		}
	}
}
