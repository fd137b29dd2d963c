using UnityEngine;
using System;

/// <summary>
/// Builds a hex string. The order of addData calls defines the layout that StreamInputBuffer must
/// read back in the same order.
/// </summary>
public class StreamOutputBuffer {
		private string streamData;
		private string tempStreamData;
		public StreamOutputBuffer () {
				
		}
		
		/// <summary>
		/// flush method used to clear the internal variable
		/// that holds a stream data
		/// </summary>
		public void flush () {
				streamData = string.Empty;
		}

		public void flushTempData () {
				tempStreamData = string.Empty;
		}
	
		/// <summary>
		/// addData method used to add data to the stream
		/// the parameter may be a struct, primitve data type or vecotr3
		/// </summary>
		public void addData (System.Object v) {
				// streamData starts null. Concatenating onto null yields just the new text, so no
				// flush is needed first.
				streamData = streamData + MathHelper.convertToHex (v);
		}

		public void addDataToTempData (System.Object v) {
				tempStreamData = tempStreamData + MathHelper.convertToHex (v);
		}

		public void writeTempData () {
				// This replaces everything added to the main stream so far.
				streamData = tempStreamData;
		}
		/// <summary>
		/// getStreamData method used to retrieve the stream data
		/// </summary>
		public string getStreamData () {
				return streamData;
		}
}
