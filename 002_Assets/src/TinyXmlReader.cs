/*
 * Reads back text made by TinyXmlWriter. The constructor loads it from a file or a string, undoes
 * TextCodec, and for text marked "[CPR]" also undoes Base64 and compression. Read walks tags
 * forward one at a time, keeping the current tag name, whether it opens or closes, and the trimmed
 * text after an opening tag. The typed readers expect elements in the order they were written. On
 * a name mismatch they return false and, through m_can_read, leave that tag pending so the next
 * call can match it.
 */
using System;
using System.Text;
using System.IO;

using UnityEngine;

using Core;

public class TinyXmlReader
{
	/// <summary>
	/// Index into xml. It becomes -1 once no further '&lt;' exists, after which Read keeps
	/// returning false.
	/// </summary>
	private int m_pos = 0;
	internal bool isStartTag;

	private string xml = string.Empty;
	/// <summary>
	/// When false, the next typed read reuses currentTag instead of advancing, because the previous
	/// call saw a tag it did not match.
	/// </summary>
	private bool m_can_read = true;
	internal string currentTag = string.Empty;
	internal string currentValue = string.Empty;
	
	public TinyXmlReader (string inputString, bool BufferMode)
	{
		this.xml = string.Empty;

		string document = string.Empty;

		if(!BufferMode)
		{
			// Without BufferMode, inputString is a file path, and its lines are joined with the
			// line breaks removed.
			StreamReader reader = new StreamReader(inputString);
	    
			string inputLine = reader.ReadLine();
	    
			while(inputLine != null)
			{
				document += inputLine;
				inputLine = reader.ReadLine();
			}
	 
			reader.Close();
		}
		else
		{
			document = inputString;
		}

		// This undoes TinyXmlWriter.Flush in reverse: first TextCodec, then, if the text is
		// marked, Base64 and decompression.
		document = TextCodec.Decode(document);

		if(document.StartsWith("[CPR]"))
		{
			// Drops the five-character "[CPR]" marker before Base64 decoding.
			document = document.Remove(0, 5);

			byte[] inputBytes = System.Convert.FromBase64String(document);
			inputBytes = Compression.Decompress(inputBytes);
			document = System.Text.Encoding.UTF8.GetString(inputBytes);
		}
		
		this.xml = document;
	}
	
	private int FindCharacter(char findThis, int fromIndex)
	{	    
       	for(int i = fromIndex; i < this.xml.Length; i++)
        {
           if(this.xml[i] == findThis)
           {
           		return i;
           }
		}
		return -1;
	}
	
    /// <summary>
    /// Trace for "&lt;ItHr&gt;5&lt;/ItHr&gt;" starting at 0: m_pos moves to 1, '&gt;' is at 5 with
    /// no earlier space, so currentTag is "ItHr" and m_pos becomes 5. The value is the trimmed text
    /// from 6 up to the next '&lt;' at 7, which is "5". The next call finds "/ItHr", strips the
    /// slash and sets isStartTag false, leaving currentValue unchanged.
    /// </summary>
    protected bool Read()
    {
        if(this.m_pos > -1)
        {
        	this.m_pos = this.xml.IndexOf("<", this.m_pos);
        }
       
        if(this.m_pos == -1)
        {
          currentTag = string.Empty;
          return false;
        }
       
        this.m_pos++;
       
        int finalTagPos = this.FindCharacter('>', this.m_pos);
        // The name ends at a space or at '>', whichever comes first, so anything after a space
        // inside the tag is skipped.
        int attributePos = this.FindCharacter(' ', this.m_pos);
       
        if(attributePos == -1 || finalTagPos < attributePos)
          attributePos = finalTagPos;
       
        if(finalTagPos == -1)
        {
          this.currentTag = string.Empty;
          return false;
        }
       
        currentTag = this.xml.Substring(this.m_pos,  attributePos - this.m_pos);
        this.m_pos = finalTagPos;
       
        if(currentTag.StartsWith("/"))
        {
        	// is a final tag (XML)
	        isStartTag = false;
        	currentTag = currentTag.Remove(0, 1);
        }
        else
        isStartTag = true;
        
        // if it's a start tag (XML) we read the value
        if(this.isStartTag)
        {
	        int nextOpenTagPos = this.xml.IndexOf("<", this.m_pos);
	        
	        // An opening tag with no later '<' returns false, even though currentTag and
	        // isStartTag are already set.
	        if(nextOpenTagPos == -1)
	        {
	        	return false;
	        }
	        
	        this.currentValue = this.xml.Substring(this.m_pos + 1, nextOpenTagPos - this.m_pos - 1);
	        this.currentValue = this.currentValue.Trim();
        }
        
        return true;
    }
    
    /// <summary>
    /// Reads exactly one more tag. It returns false when that tag closes endingTag or when nothing
    /// could be read. The typed readers call it to consume their element's closing tag.
    /// </summary>
    protected bool ReadUntil(string endingTag)
    {       
       bool read = this.Read();

       if(this.currentTag == endingTag)
       {
       	if(!this.isStartTag)
       	{
       		read = false;
       	}
       }
       
       return read;
    }

    
	/// <summary>
	/// Matches an opening container tag without consuming anything after it, so the child reads can
	/// follow. A mismatch leaves the tag pending for the next call.
	/// </summary>
	internal bool ReadElement(string pElementName)
	{
		if (m_can_read)
		{
			Read();
		}
		if (this.currentTag.CompareTo(pElementName) == 0)
		{
			if (isStartTag)
			{
				m_can_read = true;
				return true;
			}
		}
		m_can_read = false;
		return false;
	}
	
    /// <summary>
    /// The value is the trimmed text between the opening tag and the next '&lt;', so text after a
    /// nested child element is not included.
    /// </summary>
    internal bool ReadString(string pElementName, out string value)
    {
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			value = string.Empty;
			return false;
		}
		value = text;
		ReadUntil(pElementName);
		return true;
    }	
	
	/// <summary>
	/// On a mismatch, value is 0 and the tag stays pending. On a match, the closing tag is consumed
	/// before parsing, so a non-numeric value still advances the reader but returns false.
	/// </summary>
	internal bool ReadInt(string pElementName, out int value)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			value = 0;
			return false;
		}
		ReadUntil(pElementName);
		return int.TryParse(text, out value);
	}
	
	internal bool ReadLong(string pElementName, out long value)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			value = 0L;
			return false;
		}
		ReadUntil(pElementName);
		return long.TryParse(text, out value);
	}
	
	internal bool ReadFloat(string pElementName, out float value)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			value = 0f;
			return false;
		}
		ReadUntil(pElementName);
		// Parses with the current culture, the same culture the writer's string concatenation uses
		// to format floats.
		return float.TryParse(text, out value);
	}

	internal bool ReadBool(string pElementName, out bool value)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			value = false;
			return false;
		}
		int bit = 0;
		bool parsed = int.TryParse(text, out bit);
		// Only the integer 1 gives true. "2" parses and returns true with value false, while "yes"
		// returns false.
		value = ((bit == 1) ? true : false);
         ReadUntil(pElementName);
         return parsed;
	}
	
	/// <summary>
	/// Always advances one tag, ignoring m_can_read. It returns true when that tag closes
	/// pElementName or when no tag could be read.
	/// </summary>
	internal bool TryReadUntil(string pElementName)
	{
		return !ReadUntil(pElementName);
	}
	
	internal bool ReadVector3(string pElementName, out Vector3 vector3)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			vector3 = Vector3.zero;
			return false;
		}
		// Children v3x, v3y and v3z are read in that order, and reading stops at the first
		// failure, leaving the later components at zero.
		vector3 = Vector3.zero;
		bool read = ReadFloat("v3x", out vector3.x);
		if (read)
		{
			read = ReadFloat("v3y", out vector3.y);
			if (read)
			{
				read = ReadFloat("v3z", out vector3.z);
			}
		}
		// When all children matched, this consumes the container's closing tag.
		ReadUntil(pElementName);
		return read;
	}

	internal bool ReadVector4(string pElementName, out Vector4 vector4)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			vector4 = Vector4.zero;
			return false;
		}
		vector4 = Vector4.zero;
		bool read = ReadFloat("v4x", out vector4.x);
		if (read)
		{
			read = ReadFloat("v4y", out vector4.y);
			if (read)
			{
				read = ReadFloat("v4z", out vector4.z);
				if (read)
				{
					read = ReadFloat("v4w", out vector4.w);
				}
			}
		}
        ReadUntil(pElementName);
        return read;
	}

	internal bool ReadColor(string pElementName, out Color color)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			color = global::UnityEngine.Color.black;
			return false;
		}
		color = global::UnityEngine.Color.black;
		bool read = ReadFloat("cr", out color.r);
		if (read)
		{
			read = ReadFloat("cg", out color.g);
			if (read)
			{
				read = ReadFloat("cb", out color.b);
				if (read)
				{
					read = ReadFloat("ca", out color.a);
				}
			}
		}
        ReadUntil(pElementName);
        return read;
	}
	
	internal bool ReadQuaternion(string pElementName, out Quaternion quaternion)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			// On a mismatch the quaternion is identity, just as a colour defaults to opaque black
			// and vectors to zero.
			quaternion = Quaternion.identity;
			return false;
		}
		quaternion = Quaternion.identity;
		bool read = ReadFloat("qx", out quaternion.x);
		if (read)
		{
			read = ReadFloat("qy", out quaternion.y);
			if (read)
			{
				read = ReadFloat("qz", out quaternion.z);
				if (read)
				{
					read = ReadFloat("qw", out quaternion.w);
				}
			}
		}
        ReadUntil(pElementName);
        return read;
	}
	
	internal bool ReadDateTime(string pElementName, out DateTime value)
	{
		if (m_can_read)
		{
			Read();
		}
		string text = string.Empty;
		if (this.currentTag.CompareTo(pElementName) == 0 && isStartTag)
		{
			m_can_read = true;
			text += currentValue;
		}
		else
		{
			m_can_read = false;
			// A missing or unparsable date yields the current local time.
			value = DateTime.Now;
			return false;
		}
		long binary = 0L;
		bool parsed = long.TryParse(text, out binary);
		if (parsed)
		{
			// Expects the long produced by DateTime.ToBinary in TinyXmlWriter, which also carries
			// the Kind.
			value = DateTime.FromBinary(binary);
		}
		else
		{
			value = DateTime.Now;
		}
		ReadUntil(pElementName);
		return parsed;
	}
	
}
