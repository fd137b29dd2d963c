using UnityEngine;
using System;

/// <summary>
/// Reads values back in the order they were written. seak is the read cursor, and each getter
/// advances it by the size it consumed.
/// </summary>
public class StreamInputBuffer {
		private byte [] streamData;
		private byte [] tempStreamData;
	    public  string  streamString;
		private int seak;
		public StreamInputBuffer () {

		}

		///<summary>
		///setInputStreamBufferData method used to set the stream data
		/// for example when we want to decompress the stream that comes 
		/// from the server
		///</summary>
		///<param name="hexaStr">the stream</param> 
		public void  setInputStreamBufferData (string hexaStr) {
				streamString = hexaStr;
				// Two hex characters make one byte, so "0A" gives 10. An odd trailing character is
				// ignored, and a non-hex pair throws FormatException.
				tempStreamData = new byte[hexaStr.Length / 2];
				for (int i = 0; i < hexaStr.Length / 2; i++) { 
						tempStreamData[i]= byte.Parse(hexaStr.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber); 	     
				}
		}
		///<summary>
		///hasData method used to check if there is any stream in the input buffer
		/// </summary>
	public bool hasData () {
				// This is true once any data has been set, even an empty string. flush does not
				// clear it.
				return tempStreamData != null;
		}
		///<summary>
		///start method used to start decompressing the bytes
		/// </summary>
		public void start () {
				// Getters only see data after start. Calling it again rewinds to byte 0.
				streamData = tempStreamData;
				seak = 0;
		}
		/// <summary>
		/// flush method used to clear the stream data
		/// </summary>
		public void flush () {
				streamData = null;
				seak = 0;
		}
		/// <summary>
		/// getVectro3 method used to retrieve 3d vecotre from the stream
		/// </summary>
	    public Vector3 getVectro3 () {
				// Floats are decoded in machine byte order, and reading past the end throws.
				Vector3 data = new Vector3 (BitConverter.ToSingle (streamData, seak), BitConverter.ToSingle (streamData, seak+4), BitConverter.ToSingle (streamData, seak+8));
				seak = seak + 12;
				return data;
		}

		/// <summary>
		/// getVectro2 method used to retrieve 2d vector from the stream
		/// </summary>
		public Vector2 getVectro2 () {
				Vector2 data = new Vector2 (BitConverter.ToSingle (streamData, seak), BitConverter.ToSingle (streamData, seak+4));
				seak = seak + 8;
				return data;
		}
	
		/// <summary>
		/// getFloat method used to retrieve float value from the stream
		/// </summary>
		public float getFloat () {
				float data = BitConverter.ToSingle (streamData, seak);
				seak = seak + 4;
				return data;
		}

		/// <summary>
		/// getShort method used to retrieve short value from the stream
		/// </summary>
		public short getShort () {
				short data = BitConverter.ToInt16 (streamData, seak);
				seak = seak + 2;
				return data;
		}
		
		/// <summary>
		/// getByte method used to retrieve byte value from the stream
		/// </summary>
		public byte getByte () {
				// Reading past the end throws IndexOutOfRangeException.
				byte data = streamData [seak];
				seak ++;
				return data;
		}
	
		/// <summary>
		/// getString method used to retrieve string from the stream
		/// </summary>
		public string getString () {
				string data = string.Empty;
				byte temp;
				// Each byte becomes one char up to a zero terminator, which is then skipped.
				// Without a terminator the read runs off the end and throws.
				while ((temp = streamData [seak]) != 0x00) {
						data = data + (char)temp;
						seak ++;
				} 
				seak++;
				return data;
		}
	
		/// <summary>
		/// getStreamData method used to retrieve the full stream at once
		/// </summary>	
	    public byte [] getStreamData () {
				return streamData;
		}
}
